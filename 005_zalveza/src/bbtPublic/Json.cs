using System;

namespace bbtPublic
{
    /// <summary>
    /// Builds a JSON object from key/value pairs (string, number or nested Json) and gives its text.
    /// </summary>
    public class Json
    {
        public void Add(string key, object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>Sets the value of a key (as Add).</summary>
        public string this[string key]
        {
            set { throw new NotImplementedException(); }
        }

        /// <summary>The JSON text of the pairs added so far.</summary>
        public string Value
        {
            get { throw new NotImplementedException(); }
        }
    }
}
