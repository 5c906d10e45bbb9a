// Stand-in for the SimpleJSON plug-in (its old API: JSONNode, JSONClass, JSONArray, JSONData), written from the
// game's calls. Leaves keep their text; ToString prints compact JSON with every leaf as a quoted string.
// A missing key gives a "lazy" node that equals null and attaches itself to its parent when assigned to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public virtual JSONNode this[string aKey] { get { return new JSONLazy(this, aKey); } set { } }
        public virtual JSONNode this[int aIndex] { get { return new JSONLazy(this, null); } set { } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return ""; } set { } }

        public virtual int AsInt
        {
            // A text that is not a whole number, such as "2.7", falls back to AsDouble here and
            // gives 2, whereas the old library's AsInt returned 0 when int.TryParse failed.
            get { int i; if (int.TryParse(Value, NumberStyles.Integer, Inv, out i)) return i; return (int)AsDouble; }
            set { Value = value.ToString(Inv); }
        }
        public virtual long AsLong
        {
            get { long l; if (long.TryParse(Value, NumberStyles.Integer, Inv, out l)) return l; return (long)AsDouble; }
            set { Value = value.ToString(Inv); }
        }
        public virtual double AsDouble
        {
            get { double d; return double.TryParse(Value, NumberStyles.Float, Inv, out d) ? d : 0.0; }
            set { Value = value.ToString("R", Inv); }
        }
        public virtual float AsFloat { get { return (float)AsDouble; } set { AsDouble = value; } }
        public virtual bool AsBool
        {
            get { bool b; if (bool.TryParse(Value, out b)) return b; return !string.IsNullOrEmpty(Value); }
            set { Value = value ? "true" : "false"; }
        }
        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        internal virtual void Write(StringBuilder sb) { }
        public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

        // True for a missing key (lazy node), a JSON null and a null reference.
        static bool IsNullish(JSONNode n)
        {
            return ReferenceEquals(n, null) || n is JSONLazy && ((JSONLazy)n).Made is null || (n is JSONData && ((JSONData)n).Data == null);
        }

        /// <summary>
        /// Comparing with a string compares Value, so node == "abc" can be true here, while the old
        /// library's operator checked references only (besides a lazy node equalling null), so that
        /// comparison was false there.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (b == null || b is JSONNode && IsNullish((JSONNode)b)) return IsNullish(a);
            if (b is string) return !IsNullish(a) && a.Value == (string)b;
            return false;
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode d) { return IsNullish(d) ? null : d.Value; }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // Parsed with System.Text.Json. Empty text gives null (as the old library did); malformed text throws.
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null || aJSON.Trim().Length == 0) return null;
            using (JsonDocument doc = JsonDocument.Parse(aJSON)) return From(doc.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass o = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement v in e.EnumerateArray()) a.Add(From(v));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Null: return new JSONData(null);
                default: return new JSONData(e.GetRawText()); // numbers, true and false keep their text
            }
        }
    }

    // A leaf: string, number, true/false (kept as text); Data == null is JSON null.
    public class JSONData : JSONNode
    {
        internal string Data;
        public JSONData(string aData) { Data = aData; }
        public override string Value { get { return Data ?? ""; } set { Data = value; } }
        internal override void Write(StringBuilder sb) { if (Data == null) sb.Append("null"); else WriteString(sb, Data); }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get { JSONNode n; return m_Dict.TryGetValue(aKey, out n) ? n : new JSONLazy(this, aKey); }
            set { m_Dict[aKey] = ReferenceEquals(value, null) ? new JSONData(null) : value; }
        }
        public override JSONNode this[int aIndex]
        {
            get
            {
                // An out-of-range index gives a lazy node that equals null, whereas the old
                // library's JSONClass returned a null reference.
                if (aIndex < 0 || aIndex >= m_Dict.Count) return new JSONLazy(this, null);
                foreach (JSONNode n in m_Dict.Values) if (aIndex-- == 0) return n;
                return null;
            }
            set
            {
                string key = null;
                if (aIndex >= 0 && aIndex < m_Dict.Count) foreach (string k in m_Dict.Keys) if (aIndex-- == 0) { key = k; break; }
                this[key ?? Guid.NewGuid().ToString()] = value;
            }
        }
        public override int Count { get { return m_Dict.Count; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> kv in m_Dict)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public void Add(JSONNode aItem) { m_List.Add(ReferenceEquals(aItem, null) ? new JSONData(null) : aItem); }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_List.Count ? new JSONLazy(this, null) : m_List[aIndex]; }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count) Add(value);
                else m_List[aIndex] = ReferenceEquals(value, null) ? new JSONData(null) : value;
            }
        }
        public override JSONNode this[string aKey] { get { return new JSONLazy(this, null); } set { Add(value); } }
        public override int Count { get { return m_List.Count; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(',');
                m_List[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    // What a missing key or index returns: equals null; assigning into it puts a real node in its parent
    // (key == null: appended). AsArray/AsObject attach an empty container, as the old library did.
    class JSONLazy : JSONNode
    {
        readonly JSONNode m_Parent;
        readonly string m_Key;
        JSONNode m_Made;
        internal JSONNode Made { get { return m_Made; } }

        public JSONLazy(JSONNode aParent, string aKey) { m_Parent = aParent; m_Key = aKey; }

        T Attach<T>(T node) where T : JSONNode
        {
            if (m_Key == null) m_Parent[-1] = node; else m_Parent[m_Key] = node;
            m_Made = node;
            return node;
        }

        public override JSONNode this[string aKey]
        {
            get { return m_Made is object ? m_Made[aKey] : new JSONLazy(this, aKey); }
            set { (m_Made ?? Attach(new JSONClass()))[aKey] = value; }
        }
        public override JSONNode this[int aIndex]
        {
            get { return m_Made is object ? m_Made[aIndex] : new JSONLazy(this, null); }
            set { (m_Made ?? Attach(new JSONArray()))[aIndex] = value; }
        }
        public override string Value
        {
            get { return m_Made is object ? m_Made.Value : ""; }
            set { if (m_Made is object) m_Made.Value = value; else Attach(new JSONData(value)); }
        }
        public override int Count { get { return m_Made is object ? m_Made.Count : 0; } }
        public override JSONArray AsArray { get { return m_Made is object ? m_Made.AsArray : Attach(new JSONArray()); } }
        public override JSONClass AsObject { get { return m_Made is object ? m_Made.AsObject : Attach(new JSONClass()); } }
        internal override void Write(StringBuilder sb) { if (m_Made is object) m_Made.Write(sb); }
    }
}
