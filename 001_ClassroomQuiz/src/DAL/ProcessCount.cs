namespace banbantong.DAL
{
    /// <summary>
    /// Countdown of a quiz in seconds, advanced once a second by ProcessCountDown.
    /// </summary>
    public class ProcessCount
    {
        /// <summary>Seconds left.</summary>
        public int TotalSecond { get; private set; }

        public ProcessCount(int totalSecond)
        {
            TotalSecond = totalSecond;
        }

        /// <summary>False when no second is left; otherwise counts one second down and returns true.</summary>
        public bool ProcessCountDown()
        {
            if (TotalSecond <= 0)
                return false;
            TotalSecond--;
            return true;
        }

        /// <summary>Minutes left, two digits ("05").</summary>
        public string GetTotalMinute()
        {
            return (TotalSecond / 60).ToString("00");
        }

        /// <summary>Seconds of the current minute, two digits ("09").</summary>
        public string GetSecond()
        {
            return (TotalSecond % 60).ToString("00");
        }
    }
}
