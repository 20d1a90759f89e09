using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;

namespace bbtPublic
{
    /// <summary>
    /// Reads and writes an ini file (users.ini, lockusers.ini, config.ini) in the layout of the Win32
    /// profile functions: "[section]" lines followed by "key=value" lines; names match ignoring case.
    /// Managed code, UTF-8 text, CRLF line ends.
    /// </summary>
    public class IniFiles
    {
        private string fileName;

        public IniFiles(string fileName)
        {
            this.fileName = fileName;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            List<string> lines = Lines();
            int start = Find(lines, section);
            int i = start < 0 ? -1 : FindKey(lines, start, key);
            return i < 0 ? defaultValue : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        /// <summary>Reads a value written in a non-ASCII encoding (user names); the file is UTF-8 throughout, as ReadString.</summary>
        public string ReadString2(string section, string key, string defaultValue)
        {
            return ReadString(section, key, defaultValue);
        }

        public void WriteString(string section, string key, string value)
        {
            List<string> lines = Lines();
            int start = Find(lines, section);
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int i = FindKey(lines, start, key);
                if (i >= 0)
                {
                    lines[i] = key + "=" + value;
                }
                else
                {
                    int end = End(lines, start);
                    while (end > start + 1 && lines[end - 1].Trim() == "")
                    {
                        end--;
                    }
                    lines.Insert(end, key + "=" + value);
                }
            }
            Save(lines);
        }

        /// <summary>Adds the names of all sections to the list.</summary>
        public void ReadSections(StringCollection sectionList)
        {
            foreach (string line in Lines().Select(l => l.Trim()).Where(l => l.StartsWith("[") && l.EndsWith("]")))
            {
                sectionList.Add(line.Substring(1, line.Length - 2));
            }
        }

        public void EraseSection(string section)
        {
            List<string> lines = Lines();
            int start = Find(lines, section);
            if (start >= 0)
            {
                lines.RemoveRange(start, End(lines, start) - start);
                Save(lines);
            }
        }

        private void Save(List<string> lines)
        {
            File.WriteAllText(fileName, string.Concat(lines.Select(l => l + "\r\n")), new UTF8Encoding(false));
        }

        private List<string> Lines()
        {
            return File.Exists(fileName) ? File.ReadAllLines(fileName, Encoding.UTF8).ToList() : new List<string>();
        }

        /// <summary>Line of "[section]", or -1.</summary>
        private static int Find(List<string> lines, string section)
        {
            return lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The line after the last line of the section that starts at start.</summary>
        private static int End(List<string> lines, int start)
        {
            int end = lines.FindIndex(start + 1, l => l.TrimStart().StartsWith("["));
            return end < 0 ? lines.Count : end;
        }

        /// <summary>Line of "key=..." inside the section that starts at start, or -1.</summary>
        private static int FindKey(List<string> lines, int start, string key)
        {
            for (int i = start + 1; i < End(lines, start); i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
