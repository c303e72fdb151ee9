/*
 * Implements the wire encoding used by the message classes. Unsigned integers become base-128
 * varints with the lowest bits first, and signed ones are zigzag-mapped before that. Strings, byte
 * arrays, buffers and lists carry a varint count ahead of their contents, and doubles travel as
 * invariant-culture text. PackAuxiliary appends to a MemoryStream, and UnPackAuxiliary consumes
 * from its current position with matching overloads, so reads must mirror the write order of the
 * same message. The varint and length-prefixed readers throw EndOfStreamException when bytes run
 * out or a count exceeds what remains.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text;

namespace NetWorkMsg
{
    public static class PackAuxiliary
    {
        /// <summary>
        /// true becomes varint 1 and false becomes 0, one byte each.
        /// </summary>
        public static void Write(MemoryStream stream, bool value)
        {
            Write(stream, value ? (uint)1 : 0);
        }
        /// <summary>
        /// Emits 7 bits per byte, lowest first, and sets bit 7 while more bits remain. For example,
        /// 300 becomes 0xAC 0x02; a value below 128 takes one byte and a full uint takes five.
        /// </summary>
        public static void Write(MemoryStream stream, uint value)
        {
            int i = 128;
            while (value >= i)
            {
                // The byte cast keeps the low 7 bits plus the continuation bit.
                byte result = (byte)(value | i);
                stream.WriteByte(result);
                value = value >> 7;
            }

            stream.WriteByte((byte)value);

        }
        public static void Write(MemoryStream stream, List<uint> value)
        {
            uint lenght = (uint)value.Count;
            Write(stream, lenght);

            for (int i = 0; i < lenght; i++)
            {
                Write(stream, value[i]);
            }

        }


        /// <summary>
        /// Stores the 32 bits as a uint, so a negative Data costs five bytes.
        /// </summary>
        public static void Write(MemoryStream stream, BitVector32 value)
        {
            uint temp = (uint)value.Data;
            Write(stream, temp);
        }


        /// <summary>
        /// Zigzag maps small magnitudes to small codes (0→0, -1→1, 1→2, -2→3), so negatives stay
        /// short as varints.
        /// </summary>
        static uint ZigzagEncode32(int value)
        {
            return (uint)(value << 1 ^ (value >> 31));
        }
        static void Write(MemoryStream stream, int value)
        {
            Write(stream, ZigzagEncode32(value));
        }

        public static void Write(MemoryStream stream, List<int> value)
        {
            uint count = (uint)value.Count;
            Write(stream, count);
            for (int i = 0; i < count; i++)
            {
                Write(stream, value[i]);
            }
        }
        /// <summary>
        /// Produces the 64-bit varint layout that Read(ulong) decodes. Values under 2^32 reuse the
        /// uint path. Otherwise, four continued bytes carry bits 0–27, a fifth carries bits 28–34,
        /// and bits 35 and up follow as a uint varint.
        /// </summary>
        public static void Write(MemoryStream stream, ulong value)
        {
            uint i1 = (uint)(value >> 32);
            uint i2 = (uint)(value);
            if (i1 == 0)
            {
                Write(stream, i2);
                return;
            }

            int i = 128;
            byte b1 = (byte)(i2 | i);
            byte b2 = (byte)(i2 >> 7 | i);
            byte b3 = (byte)(i2 >> 14 | i);
            byte b4 = (byte)(i2 >> 21 | i);
            stream.WriteByte(b1);
            stream.WriteByte(b2);
            stream.WriteByte(b3);
            stream.WriteByte(b4);
            // When the high word is below 8, its bits fit in the fifth byte with no continuation;
            // for example, 2^32 gives 0x80 0x80 0x80 0x80 0x10.
            if (i1 < 8)
            {
                byte b5 = (byte)(i1 << 4 | i2 >> 28);
                stream.WriteByte(b5);
                return;
            }
            else
            {
                // Bits 0–2 of the high word go into bits 4–6 with the continuation bit set, and
                // the remaining high bits are shifted by 3 and written as a varint.
                byte b5 = (byte)((i1 & 0x7u) << 4 | i2 >> 28 | i);
                stream.WriteByte(b5);
                i1 = i1 >> 3;
                Write(stream, i1);
            }

        }

        public static void Write(MemoryStream stream, List<ulong> value)
        {
            uint count = (uint)value.Count;
            Write(stream, count);
            for (int i = 0; i < count; i++)
            {
                Write(stream, value[i]);
            }
        }
        static ulong ZigzagEncode64(long value)
        {
            return (ulong)(value << 1 ^ (value >> 63));
        }
        static void Write(MemoryStream stream, long value)
        {
            Write(stream, ZigzagEncode64(value));
        }


        public static void Write(MemoryStream stream, List<long> value)
        {
            uint count = (uint)value.Count;
            Write(stream, count);
            for (int i = 0; i < count; i++)
            {
                Write(stream, value[i]);
            }
        }

        /// <summary>
        /// Formats with one to six decimals in invariant culture, so 2 becomes "2.0" and 3.14159265
        /// becomes "3.141593"; digits beyond six decimals are lost.
        /// </summary>
        public static void Write(MemoryStream stream, double value)
        {
            string s = value.ToString("0.0#####", CultureInfo.InvariantCulture);
            Write(stream, s);
        }

        /// <summary>
        /// The length prefix counts UTF-8 bytes, not characters.
        /// </summary>
        public static void Write(MemoryStream stream, string value)
        {
            byte[] temp = Encoding.UTF8.GetBytes(value);
            Write(stream, temp);
        }


        public static void Write(MemoryStream stream, List<string> value)
        {
            uint count = (uint)value.Count;
            Write(stream, count);

            for (int i = 0; i < count; i++)
            {

                Write(stream, value[i]);

            }

        }

        /// <summary>
        /// A varint length, then the raw bytes; an empty array writes the single byte 0.
        /// </summary>
        public static void Write(MemoryStream stream, byte[] value)
        {
            Write(stream, (uint)value.Length);
            stream.Write(value, 0, value.Length);
        }
        /// <summary>
        /// Sends only the Used bytes starting at Offset, so the receiver gets a compact copy with
        /// no offset.
        /// </summary>
        public static void Write(MemoryStream stream, NetMsgBuffer value)
        {
            Write(stream, (uint)value.Used);
            stream.Write(value.Data, value.Offset, value.Used);
        }


        /// <summary>
        /// Adds no id or length of its own, so the reader must already know the nested type.
        /// </summary>
        public static void Write(MemoryStream stream, IPackable value)
        {
            value.Pack(stream);
        }

        /// <summary>
        /// The foreach casts each element to IPackable; an element of another type throws
        /// InvalidCastException after the count has already been written.
        /// </summary>
        public static void Write(MemoryStream stream, IList value)
        {
            uint count = (uint)value.Count;
            Write(stream, count);

            foreach (IPackable v in value)
            {
                Write(stream, v);
            }
        }
    }

    public static class UnPackAuxiliary
    {
        /// <summary>
        /// Only 1 maps to true; 0 and any other value give false.
        /// </summary>
        public static void Read(MemoryStream stream, out bool value)
        {
            Read(stream, out uint r);
            value = r == 1;
        }
        /// <summary>
        /// Accumulates 7 bits per byte at increasing shifts until it reads a byte without bit 7;
        /// for example, 0xAC 0x02 yields 44 + (2 &lt;&lt; 7) = 300.
        /// </summary>
        public static void Read(MemoryStream stream, out uint value)
        {
            value = 0;
            int num2 = 0;
            int num;
            do
            {
                num = stream.ReadByte();
                if (num < 0)
                {
                    // ReadByte returns -1 at the end, and throwing here keeps a truncated varint
                    // from being taken as complete.
                    throw new EndOfStreamException();
                }
                value = value | (uint)((num & 0x7f) << (num2));
                num2 += 7;
            } while ((num & 128) != 0);

        }
        /// <summary>
        /// Each element takes at least one byte, so a count larger than the remaining bytes cannot
        /// be valid. Checking first also keeps a corrupt count from sizing a huge list or
        /// overflowing the int capacity cast.
        /// </summary>
        static void CheckCount(MemoryStream stream, uint count)
        {
            if (count > stream.Length - stream.Position)
            {
                throw new EndOfStreamException();
            }
        }
        public static void Read(MemoryStream stream, out List<uint> value)
        {
            Read(stream, out uint count);
            CheckCount(stream, count);

            value = new List<uint>((int)count);

            for (int i = 0; i < count; i++)
            {
                Read(stream, out uint v);
                value.Add(v);
            }
        }
        public static void Read(MemoryStream stream, out BitVector32 value)
        {

            Read(stream, out uint v);

            // The uint is reinterpreted as int, restoring the original bits.
            value = new BitVector32((int)v);



        }
        /// <summary>
        /// Inverse zigzag: 3 gives 1 ^ -1 = -2, and 2 gives 1.
        /// </summary>
        static int ZigzagDecode32(uint value)
        {
            return (int)((value >> 1) ^ -(int)((value & 1)));
        }
        public static void Read(MemoryStream stream, out int value)
        {
            Read(stream, out uint v);
            value = ZigzagDecode32(v);
        }
        public static void Read(MemoryStream stream, out List<int> value)
        {

            Read(stream, out uint count);
            CheckCount(stream, count);

            value = new List<int>((int)count);

            for (int i = 0; i < count; i++)
            {
                Read(stream, out int v);
                value.Add(v);
            }
        }
        /// <summary>
        /// Same loop with 64-bit accumulation, so it also decodes values written by Write(uint).
        /// </summary>
        public  static void Read(MemoryStream stream, out ulong value)
        {
            value = 0;
            ulong value2;
            int to = 0;
            do
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }
                value2 = (ulong)b;

                value = value | (value2 & 0x7f) << to;
                to += 7;
            }
            while ((value2 & 0x80) != 0);

        }

        public static void Read(MemoryStream stream, out List<ulong> value)
        {

            Read(stream, out uint count);
            CheckCount(stream, count);

            value = new List<ulong>((int)count);

            for (int i = 0; i < count; i++)
            {
                Read(stream, out ulong v);
                value.Add(v);
            }
        }


        static long ZigzagDecode64(ulong value)
        {
            return (long)((value >> 1) ^ (ulong)-(long)(value & 1));
        }
        static void Read(MemoryStream stream, out long value)
        {
            Read(stream, out ulong v);
            value = ZigzagDecode64(v);
        }
        public static void Read(MemoryStream stream, out List<long> value)
        {

            Read(stream, out uint count);
            CheckCount(stream, count);

            value = new List<long>((int)count);

            for (int i = 0; i < count; i++)
            {
                Read(stream, out long v);
                value.Add(v);
            }
        }

        public static void Read(MemoryStream stream, out double value)
        {

            Read(stream, out string v);

            // Parses with the invariant culture to match the writer; text that is not a number
            // throws FormatException.
            value = double.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void Read(MemoryStream stream, out string value)
        {


            Read(stream, out byte[] v);

            value = Encoding.UTF8.GetString(v);
        }


        public static void Read(MemoryStream stream, out List<string> value)
        {

            Read(stream, out uint count);
            CheckCount(stream, count);

            value = new List<string>((int)count);

            for (int i = 0; i < count; i++)
            {
                Read(stream, out string v);
                value.Add(v);
            }
        }

        public static void Read(MemoryStream stream, out byte[] value)
        {
            Read(stream, out uint cc);
            CheckCount(stream, cc);
            byte[] temp = new byte[cc];
            // CheckCount guarantees that cc bytes remain, so this single MemoryStream read fills
            // the array.
            stream.Read(temp, 0, (int)cc);
            value = temp;
        }


        public static void Read(MemoryStream stream, out NetMsgBuffer value)
        {

            Read(stream, out byte[] msg);
            // Offset stays 0, and Used covers the whole new array.
            value = new NetMsgBuffer { Data = msg, Used = msg.Length };
        }

        /// <summary>
        /// Reads two bytes as a big-endian value with the first byte high; for example, 0x01 0x2C
        /// gives 300.
        /// </summary>
        public static int ReadHead(MemoryStream stream)
        {
            int r = stream.ReadByte();

            int head = r << 8 | stream.ReadByte();
            return head;
        }
        /// <summary>
        /// Reads the leading varint id that the Pack methods write first.
        /// </summary>
        public static uint ReadId(MemoryStream stream)
        {
            Read(stream, out uint id);
            return id;
        }
    }
}
