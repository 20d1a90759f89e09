using System;

namespace bbtPublic
{
    public static class ZipHelper
    {
        /// <summary>Packs a folder into a zip file.</summary>
        public static void ZipDirectory(string folderName, string zipFileName)
        {
            throw new NotImplementedException();
        }
    }
}
