/*
 * A pair of cursors over a space-delimited text format: StringOutputStream appends values to a
 * StringBuilder, and StringIntputStream reads them back from a string in the same order. Numbers
 * end with one space. Strings are a length word followed by exactly that many characters with no
 * separator. Lists end with one extra space. A reader is reused by calling Reset with each new
 * string; it walks the string with a position index and reuses one StringBuilder for each token.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using StringMsg;

namespace StringMsg
{
    public class StringOutputStream
    {
        private readonly StringBuilder _builder;

        public StringOutputStream()
        {
            _builder = new StringBuilder();
        }

        /// <summary>
        /// Setting Length to 0 empties the builder but keeps its capacity, so one stream can serve
        /// many messages.
        /// </summary>
        public void Clear()
        {
            _builder.Length = 0;
        }

        /// <summary>
        /// Booleans are written as the ints 1 and 0.
        /// </summary>
        public void Write(bool value)
        {
            Write(value ? 1 : 0);
        }
        public void Write(int value)
        {
            _builder.Append(value);
            _builder.Append(' ');
        }

        /// <summary>
        /// Writes a length prefix and then the raw text, so "abc" becomes "3 abc". The text may
        /// contain spaces because the reader counts characters instead of scanning for a separator.
        /// </summary>
        public void Write(string value)
        {
            Write(value.Length);
            _builder.Append(value);
        }

        /// <summary>
        /// Keeps at least one and at most six decimals with a '.' separator, so 3 becomes "3.0" and
        /// 1.23456789 becomes "1.234568".
        /// </summary>
        public void Write(double value)
        {
            string str = value.ToString("0.0#####", CultureInfo.InvariantCulture);
            _builder.Append(str);
            _builder.Append(' ');
        }

        /// <summary>
        /// Writes the element words and then the terminating space that CheckArrayEnd looks for; an
        /// empty list is just " ".
        /// </summary>
        public void Write(List<int> value)
        {
            for (int i = 0; i < value.Count; i++)
            {
                Write(value[i]);
            }

            _builder.Append(' ');
        }


        public void Write(List<string> value)
        {
            for (int i = 0; i < value.Count; i++)
            {
                Write(value[i]);
            }

            _builder.Append(' ');
        }

        public void Write(List<double> value)
        {
            for (int i = 0; i < value.Count; i++)
            {
                Write(value[i]);
            }

            _builder.Append(' ');
        }

        public void Write(IPackable value)
        {
            value.Pack(this);
        }

        /// <summary>
        /// Writes the terminator for lists of records that were written one by one through
        /// Write(IPackable).
        /// </summary>
        public void WriteEnd()
        {
            _builder.Append(' ');
        }

        public override string ToString()
        {
            return _builder.ToString();
        }
    }

    public class StringIntputStream
    {
        private int _pos;
        private string _str;
        private readonly StringBuilder _builder;

        public StringIntputStream()
        {
            _pos = 0;
            _str = "";
            _builder = new StringBuilder();
        }

        /// <summary>
        /// Must be called before reading each new message; it resets the position and the token
        /// buffer.
        /// </summary>
        public void Reset(string str)
        {
            _pos = 0;
            _str = str;
            _builder.Length = 0;
        }

        public int ReadId()
        {
            int tmp;
            Read(out tmp);
            return tmp;
        }

        /// <summary>
        /// int.Parse throws FormatException if the word is not a number, for example when the
        /// reader is out of step with the writer's field order.
        /// </summary>
        public void Read(out int value)
        {
            ReadOneWord();
            value = int.Parse(_builder.ToString());
        }

        /// <summary>
        /// Reads the length word, then copies exactly that many characters. A length of 0 yields an
        /// empty string and consumes nothing more.
        /// </summary>
        public void Read(out string value)
        {
            int length;
            Read(out length);
            _builder.Length = 0;
            for (; length != 0; --length)
            {
                _builder.Append(_str[_pos]);
                ++_pos;
            }

            value = _builder.ToString();
        }
        public void Read(out double value)
        {
            ReadOneWord();
            value = double.Parse(_builder.ToString(), CultureInfo.InvariantCulture);
        }

        public void Read(out List<int> value)
        {
            value = new List<int>();
            while (CheckArrayEnd())
            {
                int tmp;
                Read(out tmp);
                value.Add(tmp);
            }
        }

        public void Read(out List<double> value)
        {
            value = new List<double>();
            while (CheckArrayEnd())
            {
                double tmp;
                Read(out tmp);
                value.Add(tmp);
            }
        }

        public void Read(out List<string> value)
        {
            value = new List<string>();
            while (CheckArrayEnd())
            {
                string tmp;
                Read(out tmp);
                value.Add(tmp);
            }
        }

        /// <summary>
        /// Collects characters up to the next space and consumes that space. If no space comes
        /// before the end of the string, indexing past the end throws IndexOutOfRangeException.
        /// </summary>
        private void ReadOneWord()
        {
            _builder.Length = 0;
            while (true)
            {
                char ch = _str[_pos];
                ++_pos;
                if (ch == ' ')
                {
                    break;
                }
                _builder.Append(ch);
            }
        }

        /// <summary>
        /// Returns true when another element follows, consuming nothing. At the terminating space
        /// it consumes the space and returns false, so callers loop while it returns true.
        /// </summary>
        public bool CheckArrayEnd()
        {
            char ch = _str[_pos];
            if (ch != ' ')
            {
                return true;
            }
            ++_pos;

            return false;
        }
    }
}
