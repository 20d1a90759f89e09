using System;

namespace bbtPublic
{
    /// <summary>
    /// Screen recorder: records the full screen (or an area) to live_screen\&lt;fileKey&gt;.mp4 under the
    /// application folder.
    /// </summary>
    public class BBTRecord
    {
        /// <summary>Name of the recording file, without extension.</summary>
        public string fileKey { get; set; }
        /// <summary>Full screen (true) or an area.</summary>
        public bool IsFull { get; set; }
        /// <summary>True while the recording is paused.</summary>
        public bool isParsing { get; set; }
        /// <summary>True between RecordStart and RecordStop.</summary>
        public bool isRecording { get; private set; }
        /// <summary>Seconds recorded so far.</summary>
        public int seconds { get; private set; }

        public bool RecordStart()
        {
            throw new NotImplementedException();
        }

        /// <summary>Stops recording and writes the mp4 file.</summary>
        public bool RecordStop()
        {
            throw new NotImplementedException();
        }
    }
}
