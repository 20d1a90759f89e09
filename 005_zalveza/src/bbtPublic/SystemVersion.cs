using System;
using Microsoft.Win32;

namespace bbtPublic
{
    /// <summary>Windows and Office versions of this machine (Office from the registry, newest first).</summary>
    public static class SystemVersion
    {
        private static readonly string[] versions = { "16.0", "15.0", "14.0", "12.0", "11.0" };
        private static readonly string[] names = { "Office2016", "Office2013", "Office2010", "Office2007", "Office2003" };

        public static bool IsWindowsXP
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5; }
        }

        /// <summary>Office version name, or "未安装Office" when Office is not installed.</summary>
        public static string OfficeVersion()
        {
            int i = Installed();
            return i < 0 ? "未安装Office" : names[i];
        }

        /// <summary>Install folder of Office (ends with a backslash), or "未安装Office".</summary>
        public static string getOfficeVersion()
        {
            int i = Installed();
            return i < 0 ? "未安装Office" : InstallRoot(versions[i]).TrimEnd('\\') + "\\";
        }

        /// <summary>"WPS" when WPS (which opens the wps/dps/et files) is installed, "" when none.</summary>
        public static string GetOffice()
        {
            return BBTPublic.WpsPath == "" ? "" : "WPS";
        }

        /// <summary>Index of the newest installed Office in versions, or -1.</summary>
        private static int Installed()
        {
            return Array.FindIndex(versions, v => InstallRoot(v) != "");
        }

        /// <summary>The "Path" of Office's InstallRoot key of that version (64- or 32-bit view); "" when absent.</summary>
        private static string InstallRoot(string version)
        {
            foreach (string node in new[] { @"SOFTWARE\", @"SOFTWARE\Wow6432Node\" })
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(node + @"Microsoft\Office\" + version + @"\Common\InstallRoot"))
                {
                    object path = key == null ? null : key.GetValue("Path");
                    if (path != null && path.ToString() != "")
                    {
                        return path.ToString();
                    }
                }
            }
            return "";
        }
    }
}
