// Stand-in for the SimpleJSON add-on (namespace SimpleJSON), with the members the store bridges
// (KTInAppManager.cs, InApp_SKT.cs) call: JSON.Parse, JSONNode[key] get/set, a string as a node, and
// ToString as JSON text. The parsing and writing are Newtonsoft.Json's.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>The parsed node, or null when the text is not JSON.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null) return null;
            try { return new JSONNode(JToken.Parse(aJSON)); }
            catch (JsonException) { return null; }
        }
    }

    /// <summary>A JSON value: an object, an array or a plain value. Children are live views of their parent.</summary>
    public class JSONNode
    {
        private JToken m_Token;

        internal JSONNode(JToken token) { m_Token = token; }

        /// <summary>The member of an object (null when it has none); setting adds or replaces it.</summary>
        public JSONNode this[string aKey]
        {
            get
            {
                var obj = m_Token as JObject;
                JToken child;
                return obj != null && obj.TryGetValue(aKey, out child) ? new JSONNode(child) : null;
            }
            set
            {
                var obj = m_Token as JObject;
                if (obj == null) return;
                JToken token = value == null ? JValue.CreateNull() : value.m_Token;
                if (token.Parent != null) token = token.DeepClone();
                obj[aKey] = token;
            }
        }

        public static implicit operator JSONNode(string s) { return new JSONNode(s == null ? JValue.CreateNull() : new JValue(s)); }

        public override string ToString() { return m_Token.ToString(Formatting.None); }
    }
}
