using System.IO;
using System.IO.Compression;

namespace bbtPublic
{
    public static class ZipHelper
    {
        /// <summary>Packs a folder into a zip file, replacing an existing one.</summary>
        public static void ZipDirectory(string folderName, string zipFileName)
        {
            File.Delete(zipFileName);
            ZipFile.CreateFromDirectory(folderName, zipFileName);
        }

        /// <summary>Unpacks a zip file into a folder, replacing files that are there.</summary>
        public static void UnZip(string zipFileName, string folderName)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string path = Path.Combine(folderName, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    if (entry.Name != "")
                    {
                        entry.ExtractToFile(path, true);
                    }
                }
            }
        }
    }
}
