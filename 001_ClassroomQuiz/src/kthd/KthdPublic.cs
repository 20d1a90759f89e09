using Seldalio.Campus.Protocol.Hid;

namespace ClassroomQuiz.kthd
{
    /// <summary>
    /// State of the answer-card layer: the class and exam of the running session, its times, and
    /// the receiver found by InitCardDevice.
    /// </summary>
    public static class KthdPublic
    {
        public static string classId = "";

        public static string className = "";

        public static string gradeId = "";

        public static string gradeName = "";

        /// <summary>Id of the running (or last) session; answers are stored under it.</summary>
        public static string examId = "";

        /// <summary>Set by TeachTest.StartTest.</summary>
        public static string startTime = "";

        /// <summary>Set by TeachTest.StopTest.</summary>
        public static string endTime = "";

        /// <summary>Model of the receiver found: "none" when there is none, "tb_pay" for the model that
        /// can collect homework.</summary>
        public static string deviceType = "none";

        /// <summary>True when the receiver's cards answer up to ten questions (q1..q10) in one session.</summary>
        public static bool isSupportMulti = false;

        /// <summary>Finds and opens the answer-card receiver (the HID receiver of GarrerioAPI); sets
        /// deviceType and isSupportMulti. Its cards answer ten questions (q1..q10) in one report and
        /// may press several letters, so a code of letters can be keyed in to hand in homework.</summary>
        public static void InitCardDevice()
        {
            deviceType = GarrerioAPI.HID_GetDeviceNo() == "" ? "none" : "tb_pay";
            isSupportMulti = deviceType != "none";
        }

        /// <summary>Ends a running session without results and closes the receiver.</summary>
        public static void ReleaseDevices()
        {
            TeachTest.stop();
            GarrerioAPI.HID_Close();
        }
    }
}
