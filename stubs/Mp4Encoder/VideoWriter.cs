// Stand-in for the mp4 video encoder the screen recorder hands its frames to (an H.264/mp4 writer; none served
// for net48 works without a native encoder binary). It writes the frames it is given plainly, one JPEG after
// another (a Motion-JPEG stream), into the file; the frame rate is not kept.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Mp4Encoder
{
    public class VideoWriter
    {
        private readonly FileStream file;

        public VideoWriter(string path, int frameRate)
        {
            file = new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        public void WriteFrame(Bitmap frame)
        {
            using (MemoryStream jpeg = new MemoryStream())
            {
                frame.Save(jpeg, ImageFormat.Jpeg);
                jpeg.WriteTo(file);
            }
        }

        public void Close()
        {
            file.Close();
        }
    }
}
