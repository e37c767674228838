// Part of the replacement for the host program's utility library: PHP's serialize() format.
using System;
using System.Collections;
using System.Text;

namespace Cylatra.PHP
{
    /// <summary>
    /// Arrays as Hashtable, strings (length in bytes of the encoding), integers and null.
    /// </summary>
    public static class PHPSerializer
    {
        public static byte[] Serialize(object value, Encoding encoding)
        {
            var sb = new StringBuilder();
            Write(sb, value, encoding);
            return encoding.GetBytes(sb.ToString());
        }

        static void Write(StringBuilder sb, object value, Encoding encoding)
        {
            if (value == null)
                sb.Append("N;");
            else if (value is int || value is long)
                sb.Append("i:").Append(value).Append(';');
            else if (value is string s)
                sb.Append("s:").Append(encoding.GetByteCount(s)).Append(":\"").Append(s).Append("\";");
            else if (value is IDictionary dict)
            {
                sb.Append("a:").Append(dict.Count).Append(":{");
                foreach (DictionaryEntry entry in dict)
                {
                    Write(sb, entry.Key, encoding);
                    Write(sb, entry.Value, encoding);
                }
                sb.Append('}');
            }
            else
                throw new ArgumentException("Cannot serialize " + value.GetType());
        }

        /// <summary>Throws FormatException when the data is not one serialized value.</summary>
        public static object UnSerialize(byte[] data, Encoding encoding)
        {
            int pos = 0;
            object value = Read(data, ref pos, encoding);
            if (pos != data.Length)
                throw new FormatException("Unexpected data at " + pos);
            return value;
        }

        static object Read(byte[] data, ref int pos, Encoding encoding)
        {
            if (pos >= data.Length)
                throw new FormatException("Unexpected end of data");
            char type = (char)data[pos];
            if (type == 'N')
            {
                Expect(data, ref pos, "N;");
                return null;
            }
            Expect(data, ref pos, type + ":");
            string number = ReadTo(data, ref pos, type == 'i' ? ';' : ':');
            switch (type)
            {
                case 'i':
                    return long.Parse(number);
                case 's':
                    int length = int.Parse(number);
                    Expect(data, ref pos, "\"");
                    if (length < 0 || pos + length > data.Length)
                        throw new FormatException("String length out of range");
                    string text = encoding.GetString(data, pos, length);
                    pos += length;
                    Expect(data, ref pos, "\";");
                    return text;
                case 'a':
                    int count = int.Parse(number);
                    Expect(data, ref pos, "{");
                    var table = new Hashtable();
                    for (int i = 0; i < count; i++)
                    {
                        object key = Read(data, ref pos, encoding);
                        table[key] = Read(data, ref pos, encoding);
                    }
                    Expect(data, ref pos, "}");
                    return table;
                default:
                    throw new FormatException("Unknown type '" + type + "' at " + pos);
            }
        }

        static string ReadTo(byte[] data, ref int pos, char end)
        {
            int start = pos;
            while (pos < data.Length && data[pos] != end)
                pos++;
            if (pos >= data.Length)
                throw new FormatException("Missing '" + end + "'");
            return Encoding.ASCII.GetString(data, start, pos++ - start);
        }

        static void Expect(byte[] data, ref int pos, string text)
        {
            foreach (char c in text)
            {
                if (pos >= data.Length || data[pos] != c)
                    throw new FormatException("Expected '" + text + "' at " + pos);
                pos++;
            }
        }
    }
}
