// Stand-in for the Weldarix.JSON library (JSONArray): an ordered list of JSON values.
using System.Collections;
using System.Collections.Generic;

namespace Weldarix.JSON
{
    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> values = new List<JSONValue>();

        public int Length
        {
            get { return values.Count; }
        }

        public JSONValue this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public void Add(JSONValue value)
        {
            values.Add(value ?? new JSONValue(JSONValueType.Null));
        }

        public IEnumerator<JSONValue> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Compact JSON text, e.g. [1,"a",true].</summary>
        public override string ToString()
        {
            return "[" + string.Join(",", values) + "]";
        }
    }
}
