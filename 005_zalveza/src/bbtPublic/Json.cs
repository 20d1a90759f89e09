using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace bbtPublic
{
    /// <summary>
    /// Builds a JSON object from key/value pairs (string, number or nested Json) and gives its text.
    /// </summary>
    public class Json
    {
        private readonly JObject obj = new JObject();

        /// <summary>Adds a pair; a key added again takes the new value.</summary>
        public void Add(string key, object value)
        {
            Json json = value as Json;
            obj[key] = json != null ? json.obj : value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        /// <summary>Sets the value of a key (as Add).</summary>
        public string this[string key]
        {
            set { Add(key, value); }
        }

        /// <summary>The JSON text of the pairs added so far.</summary>
        public string Value
        {
            get { return obj.ToString(Formatting.None); }
        }
    }
}
