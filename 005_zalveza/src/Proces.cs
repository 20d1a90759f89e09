/*
 * Splits a total count of seconds into whole hours, the minutes within the hour, and the seconds
 * within the minute, each returned as text.
 */
namespace zalveza
{
    public class Proces
    {
        #region fields
        public int totalSecond { get; set; }
        #endregion

        #region Methods
        public string GetHour()
        {
            return string.Format("{0}", totalSecond / 3600);
        }
        
        public string GetMinute()
        {
            // Subtracting the whole hours' minutes leaves the minutes within the hour; for 3725
            // seconds, 62 minus 60 gives 2.
            return string.Format("{0}", totalSecond / 60 - (totalSecond / 3600) * 60);
        }
        public string GetSecond()
        {
            return string.Format("{0}", totalSecond % 60);
        }
        #endregion
    }
}
