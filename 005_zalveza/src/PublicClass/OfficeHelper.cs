using System;

namespace zalveza.PublicClass
{
    /// <summary>
    /// Office/WPS helpers for the files opened from BeikeMain and the embedded viewers.
    /// </summary>
    public static class OfficeHelper
    {
        /// <summary>
        /// MD5 of the file at path; "" while the file is locked (still open in Office/WPS).
        /// </summary>
        public static string GetFileMD5(string path)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Window of the Office/WPS program (chosen by ext) that shows the file fileName;
        /// IntPtr.Zero while there is none.
        /// </summary>
        public static IntPtr GetOfficeHwnd(string ext, string fileName)
        {
            throw new NotImplementedException();
        }
    }
}
