using System.Collections.Generic;
using System.Text;

namespace CryptoTRBOApp
{
    /// <summary>
    /// The small JSON value MessageParserBase reads its stored settings with and quotes its values
    /// with. A parsed object or array has its items in list (in text order, repeats kept); an object
    /// also has keys, one per item (an item written without "key": gets the key ""). A string has
    /// its text in str, a bare number/true/false/null its literal text; both have list null. So does
    /// an empty text. The reader is lenient in the ways the writers in MessageParserBase need: a
    /// trailing comma ({"k":"v",} or ["x",]) and brace-wrapped lists without keys ({"a","b"}) read as
    /// written. Strings use JSON's backslash escapes; CreateStringObject(x).ToString() read back
    /// gives x again, and leaves the \u sequences of ReplaceToJSON for ReplaceToText to undo.
    /// </summary>
    public class JSONObject
    {
        public List<JSONObject> list;
        public List<string> keys;
        public string str;

        bool _object;
        bool _string;

        JSONObject()
        {
        }

        /// <summary>
        /// Parses text. maxDepth (the code passes -6) is taken for the callers' signature only:
        /// nesting is not limited.
        /// </summary>
        public JSONObject(string text, int maxDepth = -1)
        {
            int pos = 0;
            Read(text ?? string.Empty, ref pos, this);
        }

        public JSONObject this[int index]
        {
            get
            {
                return list[index];
            }
        }

        public static JSONObject CreateStringObject(string val)
        {
            return new JSONObject { str = val, _string = true };
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            Write(builder);
            return builder.ToString();
        }

        void Write(StringBuilder builder)
        {
            if (_string)
            {
                builder.Append('"');
                foreach (char c in str ?? string.Empty)
                {
                    switch (c)
                    {
                        case '"': builder.Append("\\\""); break;
                        case '\\': builder.Append("\\\\"); break;
                        case '\n': builder.Append("\\n"); break;
                        case '\r': builder.Append("\\r"); break;
                        case '\t': builder.Append("\\t"); break;
                        case '\b': builder.Append("\\b"); break;
                        case '\f': builder.Append("\\f"); break;
                        default:
                            if (c < ' ')
                                builder.Append("\\u").Append(((int)c).ToString("x4"));
                            else
                                builder.Append(c);
                            break;
                    }
                }
                builder.Append('"');
            }
            else if (list != null)
            {
                builder.Append(_object ? '{' : '[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                        builder.Append(',');
                    if (_object && !string.IsNullOrEmpty(keys[i]))
                    {
                        CreateStringObject(keys[i]).Write(builder);
                        builder.Append(':');
                    }
                    list[i].Write(builder);
                }
                builder.Append(_object ? '}' : ']');
            }
            else
            {
                builder.Append(str ?? "null");
            }
        }

        static void SkipSpace(string text, ref int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }

        /// <summary>
        /// Reads one value at pos into node and moves pos past it.
        /// </summary>
        static void Read(string text, ref int pos, JSONObject node)
        {
            SkipSpace(text, ref pos);
            if (pos >= text.Length)
                return;

            char c = text[pos];
            if (c == '{' || c == '[')
            {
                char close = c == '{' ? '}' : ']';
                node._object = c == '{';
                node.list = new List<JSONObject>();
                if (node._object)
                    node.keys = new List<string>();
                pos++;
                while (true)
                {
                    SkipSpace(text, ref pos);
                    if (pos >= text.Length)
                        return;
                    if (text[pos] == close)
                    {
                        pos++;
                        return;
                    }
                    if (text[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    int start = pos;
                    var item = new JSONObject();
                    Read(text, ref pos, item);
                    string key = string.Empty;
                    SkipSpace(text, ref pos);
                    if (node._object && item._string && pos < text.Length && text[pos] == ':')
                    {
                        pos++;
                        key = item.str;
                        item = new JSONObject();
                        Read(text, ref pos, item);
                    }
                    if (pos == start)
                    {
                        // A stray character (such as ':' or the other closing bracket) is skipped.
                        pos++;
                        continue;
                    }
                    node.list.Add(item);
                    if (node._object)
                        node.keys.Add(key);
                }
            }
            if (c == '"')
            {
                node._string = true;
                node.str = ReadString(text, ref pos);
                return;
            }
            int begin = pos;
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && ",:]}".IndexOf(text[pos]) == -1)
                pos++;
            if (pos > begin)
                node.str = text.Substring(begin, pos - begin);
        }

        static string ReadString(string text, ref int pos)
        {
            var builder = new StringBuilder();
            pos++;
            while (pos < text.Length)
            {
                char c = text[pos++];
                if (c == '"')
                    break;
                if (c != '\\' || pos >= text.Length)
                {
                    builder.Append(c);
                    continue;
                }
                char e = text[pos++];
                switch (e)
                {
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'u':
                        if (pos + 4 <= text.Length && int.TryParse(text.Substring(pos, 4), System.Globalization.NumberStyles.HexNumber, null, out int code))
                        {
                            builder.Append((char)code);
                            pos += 4;
                        }
                        else
                        {
                            builder.Append('\\').Append(e);
                        }
                        break;
                    default:
                        // \" \\ \/ give the character; an unknown escape keeps it as written.
                        if (e == '"' || e == '\\' || e == '/')
                            builder.Append(e);
                        else
                            builder.Append('\\').Append(e);
                        break;
                }
            }
            return builder.ToString();
        }
    }
}
