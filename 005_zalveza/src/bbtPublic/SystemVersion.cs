using System;

namespace bbtPublic
{
    /// <summary>Windows and Office versions of this machine.</summary>
    public static class SystemVersion
    {
        public static bool IsWindowsXP
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>Office version name, or "未安装Office" when Office is not installed.</summary>
        public static string OfficeVersion()
        {
            throw new NotImplementedException();
        }

        /// <summary>Install folder of Office (ends with a backslash), or "未安装Office".</summary>
        public static string getOfficeVersion()
        {
            throw new NotImplementedException();
        }

        /// <summary>Installed Office version, or "" when none.</summary>
        public static string GetOffice()
        {
            throw new NotImplementedException();
        }
    }
}
