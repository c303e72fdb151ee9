// Stand-in for the NSpeex voice codec: no Speex here; samples are kept losslessly as runs of equal
// 16-bit values (count, value), which keeps recorded silence small.
namespace NSpeex {
    public enum BandMode { Narrow, Wide, UltraWide }

    public class SpeexEncoder {
        public SpeexEncoder(BandMode mode) { }

        // Returns the number of bytes written; stops at a run that would not fit.
        public int Encode(short[] inData, int inOffset, int inCount, byte[] outData, int outOffset, int outCount) {
            int o = outOffset, end = inOffset + inCount;
            for (int i = inOffset; i < end;) {
                int run = 1;
                while (i + run < end && run < ushort.MaxValue && inData[i + run] == inData[i]) run++;
                if (o + 4 > outOffset + outCount) break;
                outData[o++] = (byte) run;
                outData[o++] = (byte) (run >> 8);
                outData[o++] = (byte) inData[i];
                outData[o++] = (byte) (inData[i] >> 8);
                i += run;
            }
            return o - outOffset;
        }
    }

    public class SpeexDecoder {
        public SpeexDecoder(BandMode mode, bool enhanced) { }

        // Returns the number of samples written.
        public int Decode(byte[] inData, int inOffset, int inCount, short[] outData, int outOffset, bool lostFrame) {
            int o = outOffset;
            for (int i = inOffset; i + 3 < inOffset + inCount; i += 4) {
                int run = inData[i] | inData[i + 1] << 8;
                var value = (short) (inData[i + 2] | inData[i + 3] << 8);
                for (int k = 0; k < run && o < outData.Length; k++) outData[o++] = value;
            }
            return o - outOffset;
        }
    }
}
