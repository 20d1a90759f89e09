namespace bbtPublic
{
    /// <summary>Writes values into an ini file (the layout of <see cref="IniFiles"/>).</summary>
    public class INIHelper
    {
        private string path;

        public INIHelper(string path)
        {
            this.path = path;
        }

        public void IniWriteValue(string section, string key, string value)
        {
            new IniFiles(path).WriteString(section, key, value);
        }
    }
}
