using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mp4Encoder;

namespace bbtPublic
{
    /// <summary>
    /// Screen recorder: records the full screen (or an area) to live_screen\&lt;fileKey&gt;.mp4 under the
    /// application folder. A background thread captures the primary screen (IsFull) or its working area (the
    /// screen without the taskbar; the area option) FrameRate times per recorded second and hands the frames
    /// to the encoder; nothing is captured while paused.
    /// </summary>
    public class BBTRecord
    {
        private const int FrameRate = 10;
        private readonly Stopwatch watch = new Stopwatch();
        private volatile bool recording;
        private bool parsing;
        private Thread thread;
        private VideoWriter writer;

        /// <summary>Name of the recording file, without extension.</summary>
        public string fileKey { get; set; }
        /// <summary>Full screen (true) or an area.</summary>
        public bool IsFull { get; set; }
        /// <summary>True while the recording is paused.</summary>
        public bool isParsing
        {
            get { return parsing; }
            set
            {
                parsing = value;
                if (value)
                    watch.Stop();
                else if (recording)
                    watch.Start();
            }
        }
        /// <summary>True between RecordStart and RecordStop.</summary>
        public bool isRecording { get { return recording; } }
        /// <summary>Seconds recorded so far (pauses left out).</summary>
        public int seconds { get { return (int)watch.Elapsed.TotalSeconds; } }

        public bool RecordStart()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "live_screen");
            Directory.CreateDirectory(dir);
            writer = new VideoWriter(Path.Combine(dir, fileKey + ".mp4"), FrameRate);
            recording = true;
            isParsing = false;
            thread = new Thread(Capture);
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>Stops recording and writes the mp4 file; false when nothing is recording.</summary>
        public bool RecordStop()
        {
            if (!recording)
                return false;
            recording = false;
            watch.Stop();
            thread.Join();
            writer.Close();
            return true;
        }

        private void Capture()
        {
            Rectangle area = IsFull ? Screen.PrimaryScreen.Bounds : Screen.PrimaryScreen.WorkingArea;
            long frames = 0;
            using (Bitmap frame = new Bitmap(area.Width, area.Height))
            using (Graphics g = Graphics.FromImage(frame))
            {
                while (recording)
                {
                    // One frame per 1/FrameRate of recorded time; a slow capture repeats the frame so the
                    // video keeps the recorded length.
                    long due = watch.ElapsedMilliseconds * FrameRate / 1000;
                    if (frames < due)
                    {
                        try
                        {
                            g.CopyFromScreen(area.Location, Point.Empty, area.Size);
                        }
                        catch (System.ComponentModel.Win32Exception) { } // locked desktop: the last frame again
                        for (; frames < due; frames++)
                            writer.WriteFrame(frame);
                    }
                    Thread.Sleep(20);
                }
            }
        }
    }
}
