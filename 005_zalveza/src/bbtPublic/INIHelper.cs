using System;

namespace bbtPublic
{
    /// <summary>Writes values into an ini file.</summary>
    public class INIHelper
    {
        private string path;

        public INIHelper(string path)
        {
            this.path = path;
        }

        public void IniWriteValue(string section, string key, string value)
        {
            throw new NotImplementedException();
        }
    }
}
