using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace zalveza.PublicClass
{
    /// <summary>
    /// Office/WPS helpers for the files opened from BeikeMain and the embedded viewers.
    /// </summary>
    public static class OfficeHelper
    {
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// MD5 of the file at path; "" while the file is locked (still open in Office/WPS).
        /// </summary>
        public static string GetFileMD5(string path)
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (MD5 md5 = MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
            catch (IOException)
            {
                return "";
            }
        }

        /// <summary>
        /// Window of the Office/WPS program (chosen by ext) that shows the file fileName;
        /// IntPtr.Zero while there is none.
        /// </summary>
        public static IntPtr GetOfficeHwnd(string ext, string fileName)
        {
            ext = ext.ToLower();
            string[] programs = ext.StartsWith("ppt") || ext == "dps" ? new[] { "powerpnt", "wpp", "wps" }
                : ext.StartsWith("doc") || ext == "wps" ? new[] { "winword", "wps" } : new[] { "excel", "et", "wps" };
            // The title may show the name without its extension (Explorer setting).
            string name = Path.GetFileNameWithoutExtension(fileName);
            IntPtr found = IntPtr.Zero;
            EnumWindows(delegate (IntPtr hWnd, IntPtr lParam)
            {
                StringBuilder title = new StringBuilder(512);
                GetWindowText(hWnd, title, title.Capacity);
                int processId;
                GetWindowThreadProcessId(hWnd, out processId);
                if (IsWindowVisible(hWnd) && title.ToString().Contains(name)
                    && (processId == Process.GetCurrentProcess().Id // the Office stand-ins' windows (stubs/)
                        || programs.Contains(Process.GetProcessById(processId).ProcessName.ToLower())))
                {
                    found = hWnd;
                    return false;
                }
                return true;
            }, IntPtr.Zero);
            return found;
        }
    }
}
