using System;
using System.Collections.Specialized;

namespace bbtPublic
{
    /// <summary>Reads and writes an ini file (users.ini, lockusers.ini, config.ini).</summary>
    public class IniFiles
    {
        private string fileName;

        public IniFiles(string fileName)
        {
            this.fileName = fileName;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>Reads a value written in a non-ASCII encoding (user names).</summary>
        public string ReadString2(string section, string key, string defaultValue)
        {
            throw new NotImplementedException();
        }

        public void WriteString(string section, string key, string value)
        {
            throw new NotImplementedException();
        }

        /// <summary>Adds the names of all sections to the list.</summary>
        public void ReadSections(StringCollection sectionList)
        {
            throw new NotImplementedException();
        }

        public void EraseSection(string section)
        {
            throw new NotImplementedException();
        }
    }
}
