using System;

namespace zalveza.Utils
{
    public static class FileUtils
    {
        /// <summary>Creates the user's local folders.</summary>
        public static void InitUserFolders(string userAccount)
        {
            throw new NotImplementedException();
        }
    }
}
