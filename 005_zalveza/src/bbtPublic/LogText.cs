using System;

namespace bbtPublic
{
    /// <summary>Writes the client's log and error files; one file per day name (yyyy-MM-dd).</summary>
    public class LogText
    {
        private string dayName;

        public LogText(string dayName)
        {
            this.dayName = dayName;
        }

        public void ErrWriter(Exception ex)
        {
            throw new NotImplementedException();
        }

        public void ErrWriter(string message)
        {
            throw new NotImplementedException();
        }

        public void ErrWriter(Exception ex, bool showMessage)
        {
            throw new NotImplementedException();
        }

        public void ErrWriter(Exception ex, string message)
        {
            throw new NotImplementedException();
        }

        public void LogWriter(string message, bool showMessage)
        {
            throw new NotImplementedException();
        }
    }
}
