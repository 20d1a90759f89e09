using System;
using System.IO;

namespace zalveza.Utils
{
    public static class FileUtils
    {
        /// <summary>Creates the user's local folder (users\&lt;account&gt;\ under the application folder).</summary>
        public static void InitUserFolders(string userAccount)
        {
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users", userAccount));
        }
    }
}
