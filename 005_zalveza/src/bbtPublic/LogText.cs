/*
 * Appends timestamped lines, tagged as error or information, to a per-day log file and creates the
 * log folder when needed; every ErrWriter and LogWriter overload goes through the one private
 * Write, and only some of them can also show the text in a message box.
 */
using System;
using System.IO;

namespace bbtPublic
{
    /// <summary>
    /// Writes the client's log: one file per day name (yyyy-MM-dd), log\&lt;day&gt;.log under the
    /// application folder. The flag showMessage also shows the text to the user.
    /// </summary>
    public class LogText
    {
        /// <summary>
        /// Static, so every instance shares one lock, and a line written from one thread is never
        /// mixed into another's.
        /// </summary>
        private static readonly object gate = new object();
        private string dayName;

        public LogText(string dayName)
        {
            this.dayName = dayName;
        }

        public void ErrWriter(Exception ex)
        {
            Write("错误", ex.ToString(), false);
        }

        public void ErrWriter(string message)
        {
            Write("错误", message, false);
        }

        public void ErrWriter(Exception ex, bool showMessage)
        {
            Write("错误", ex.ToString(), false);
            if (showMessage)
            {
                // The log gets the full exception text with its stack trace, while the user sees
                // only the exception's message.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        public void ErrWriter(Exception ex, string message)
        {
            Write("错误", message + Environment.NewLine + ex, false);
        }

        public void LogWriter(string message, bool showMessage)
        {
            Write("信息", message, showMessage);
        }

        private void Write(string kind, string text, bool showMessage)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                lock (gate)
                {
                    Directory.CreateDirectory(folder);
                    // The timestamp is the current time, whatever dayName is; dayName only picks
                    // the file.
                    File.AppendAllText(Path.Combine(folder, dayName + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + kind + "] " + text + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
            // Any failure to write the log is swallowed above, so the message box still appears.
            if (showMessage)
            {
                System.Windows.Forms.MessageBox.Show(text);
            }
        }
    }
}
