using System.IO;
using Xunit;
using zalveza.PublicClass;

namespace zalveza.Tests
{
    /// <summary>
    /// Lesson preparation: an Office/WPS file opened for editing is saved back when its MD5 differs
    /// from its backup copy, and is waited for while the program still holds it (OfficeHelper).
    /// </summary>
    public class BeikeTests
    {
        [Fact]
        public void GetFileMD5_ChangesWithTheFile_AndIsEmptyWhileLocked()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "abc");
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", OfficeHelper.GetFileMD5(path));
            File.AppendAllText(path, "d");
            Assert.NotEqual("900150983CD24FB0D6963F7D28E17F72", OfficeHelper.GetFileMD5(path));
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.Equal("", OfficeHelper.GetFileMD5(path));
            File.Delete(path);
        }
    }
}
