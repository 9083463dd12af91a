// Stand-in for the Weldarix.JSON library (JSONObject): a JSON object with typed getters, a parser and a
// compact writer. A getter for a missing key gives the type's default (null, 0, false).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Weldarix.JSON
{
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

        public JSONValue this[string key]
        {
            get { return GetValue(key); }
            set { Add(key, value); }
        }

        /// <summary>Sets the key, keeping its first place when it is already there.</summary>
        public void Add(string key, JSONValue value)
        {
            if (!values.ContainsKey(key))
            {
                keys.Add(key);
            }
            values[key] = value ?? new JSONValue(JSONValueType.Null);
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public JSONValue GetValue(string key)
        {
            JSONValue value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key)
        {
            JSONValue value = GetValue(key);
            return value == null ? null : value.Str;
        }

        public double GetNumber(string key)
        {
            JSONValue value = GetValue(key);
            return value == null ? 0 : value.Number;
        }

        public bool GetBoolean(string key)
        {
            JSONValue value = GetValue(key);
            return value != null && value.Boolean;
        }

        public JSONObject GetObject(string key)
        {
            JSONValue value = GetValue(key);
            return value == null ? null : value.Obj;
        }

        public JSONArray GetArray(string key)
        {
            JSONValue value = GetValue(key);
            return value == null ? null : value.Array;
        }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
        {
            foreach (string key in keys)
            {
                yield return new KeyValuePair<string, JSONValue>(key, values[key]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Compact JSON text, keys in the order they were added.</summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder("{");
            foreach (string key in keys)
            {
                if (text.Length > 1)
                {
                    text.Append(',');
                }
                text.Append(JSONValue.Quote(key)).Append(':').Append(values[key].ToString());
            }
            return text.Append('}').ToString();
        }

        /// <summary>The object that the text holds, or null when the text is not a JSON object.</summary>
        public static JSONObject Parse(string text)
        {
            if (text == null)
            {
                return null;
            }
            Parser parser = new Parser(text);
            try
            {
                parser.SkipSpace();
                JSONObject result = parser.ReadObject();
                parser.SkipSpace();
                return parser.AtEnd ? result : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private class Parser
        {
            private readonly string text;
            private int at;

            public Parser(string text)
            {
                this.text = text;
            }

            public bool AtEnd
            {
                get { return at >= text.Length; }
            }

            public void SkipSpace()
            {
                while (at < text.Length && char.IsWhiteSpace(text[at]))
                {
                    at++;
                }
            }

            private char Next()
            {
                if (at >= text.Length)
                {
                    throw new FormatException("unexpected end");
                }
                return text[at++];
            }

            private void Expect(char c)
            {
                SkipSpace();
                if (Next() != c)
                {
                    throw new FormatException("expected " + c);
                }
            }

            private bool TryTake(char c)
            {
                SkipSpace();
                if (at < text.Length && text[at] == c)
                {
                    at++;
                    return true;
                }
                return false;
            }

            public JSONObject ReadObject()
            {
                JSONObject obj = new JSONObject();
                Expect('{');
                if (TryTake('}'))
                {
                    return obj;
                }
                do
                {
                    Expect('"');
                    string key = ReadStringBody();
                    Expect(':');
                    obj.Add(key, ReadValue());
                }
                while (TryTake(','));
                Expect('}');
                return obj;
            }

            private JSONArray ReadArray()
            {
                JSONArray array = new JSONArray();
                Expect('[');
                if (TryTake(']'))
                {
                    return array;
                }
                do
                {
                    array.Add(ReadValue());
                }
                while (TryTake(','));
                Expect(']');
                return array;
            }

            private JSONValue ReadValue()
            {
                SkipSpace();
                if (at >= text.Length)
                {
                    throw new FormatException("unexpected end");
                }
                char c = text[at];
                switch (c)
                {
                    case '{':
                        return ReadObject();
                    case '[':
                        return ReadArray();
                    case '"':
                        at++;
                        return ReadStringBody();
                }
                if (TakeWord("true"))
                {
                    return true;
                }
                if (TakeWord("false"))
                {
                    return false;
                }
                if (TakeWord("null"))
                {
                    return new JSONValue(JSONValueType.Null);
                }
                return ReadNumber();
            }

            private bool TakeWord(string word)
            {
                if (string.CompareOrdinal(text, at, word, 0, word.Length) != 0)
                {
                    return false;
                }
                at += word.Length;
                return true;
            }

            private JSONValue ReadNumber()
            {
                int start = at;
                while (at < text.Length && "+-0123456789.eE".IndexOf(text[at]) >= 0)
                {
                    at++;
                }
                double number;
                if (!double.TryParse(text.AsSpan(start, at - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    throw new FormatException("bad number at " + start);
                }
                return number;
            }

            /// <summary>Reads the rest of a string whose opening quote was taken.</summary>
            private string ReadStringBody()
            {
                StringBuilder str = new StringBuilder();
                while (true)
                {
                    char c = Next();
                    if (c == '"')
                    {
                        return str.ToString();
                    }
                    if (c != '\\')
                    {
                        str.Append(c);
                        continue;
                    }
                    c = Next();
                    switch (c)
                    {
                        case '"': case '\\': case '/': str.Append(c); break;
                        case 'n': str.Append('\n'); break;
                        case 'r': str.Append('\r'); break;
                        case 't': str.Append('\t'); break;
                        case 'b': str.Append('\b'); break;
                        case 'f': str.Append('\f'); break;
                        case 'u':
                            if (at + 4 > text.Length)
                            {
                                throw new FormatException("bad escape");
                            }
                            int code;
                            if (!int.TryParse(text.AsSpan(at, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            {
                                throw new FormatException("bad escape");
                            }
                            str.Append((char)code);
                            at += 4;
                            break;
                        default:
                            throw new FormatException("bad escape");
                    }
                }
            }
        }
    }
}
