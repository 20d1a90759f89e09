using System;
using System.IO;

namespace bbtPublic
{
    public static class LiveScreen
    {
        /// <summary>
        /// Records the finished recording (file and size) in the day's log; save, upload and send read
        /// live_screen\&lt;fileKey&gt;.mp4 themselves.
        /// </summary>
        public static void InitScreenUploadInfo(string fileKey)
        {
            FileInfo fi = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "live_screen", fileKey + ".mp4"));
            new LogText(DateTime.Now.ToString("yyyy-MM-dd")).LogWriter("录屏完成: " + fi.FullName + " (" + (fi.Exists ? fi.Length : 0) + " bytes)", false);
        }
    }
}
