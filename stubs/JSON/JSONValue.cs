// Stand-in for the Weldarix.JSON library (JSONValue, JSONValueType): one JSON value of any kind.
using System.Globalization;

namespace Weldarix.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null,
    }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JSONObject Obj { get; private set; }
        public JSONArray Array { get; private set; }
        public bool Boolean { get; private set; }

        /// <summary>A value of the given type, holding that type's default (null for JSONValueType.Null).</summary>
        public JSONValue(JSONValueType type)
        {
            Type = type;
            if (type == JSONValueType.Object)
            {
                Obj = new JSONObject();
            }
            else if (type == JSONValueType.Array)
            {
                Array = new JSONArray();
            }
            else if (type == JSONValueType.String)
            {
                Str = string.Empty;
            }
        }

        public JSONValue(string str)
        {
            Type = str == null ? JSONValueType.Null : JSONValueType.String;
            Str = str;
        }

        public JSONValue(double number)
        {
            Type = JSONValueType.Number;
            Number = number;
        }

        public JSONValue(bool boolean)
        {
            Type = JSONValueType.Boolean;
            Boolean = boolean;
        }

        public JSONValue(JSONObject obj)
        {
            Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
            Obj = obj;
        }

        public JSONValue(JSONArray array)
        {
            Type = array == null ? JSONValueType.Null : JSONValueType.Array;
            Array = array;
        }

        public static implicit operator JSONValue(string str)
        {
            return new JSONValue(str);
        }

        public static implicit operator JSONValue(double number)
        {
            return new JSONValue(number);
        }

        public static implicit operator JSONValue(int number)
        {
            return new JSONValue(number);
        }

        public static implicit operator JSONValue(bool boolean)
        {
            return new JSONValue(boolean);
        }

        public static implicit operator JSONValue(JSONObject obj)
        {
            return new JSONValue(obj);
        }

        public static implicit operator JSONValue(JSONArray array)
        {
            return new JSONValue(array);
        }

        /// <summary>Compact JSON text of the value.</summary>
        public override string ToString()
        {
            switch (Type)
            {
                case JSONValueType.String:
                    return Quote(Str);
                case JSONValueType.Number:
                    return double.IsFinite(Number) ? Number.ToString("R", CultureInfo.InvariantCulture) : "null";
                case JSONValueType.Object:
                    return Obj.ToString();
                case JSONValueType.Array:
                    return Array.ToString();
                case JSONValueType.Boolean:
                    return Boolean ? "true" : "false";
                default:
                    return "null";
            }
        }

        internal static string Quote(string str)
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder(str.Length + 2);
            text.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"': text.Append("\\\""); break;
                    case '\\': text.Append("\\\\"); break;
                    case '\n': text.Append("\\n"); break;
                    case '\r': text.Append("\\r"); break;
                    case '\t': text.Append("\\t"); break;
                    case '\b': text.Append("\\b"); break;
                    case '\f': text.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            text.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            text.Append(c);
                        }
                        break;
                }
            }
            return text.Append('"').ToString();
        }
    }
}
