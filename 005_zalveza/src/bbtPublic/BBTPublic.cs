using System;

namespace bbtPublic
{
    /// <summary>
    /// Application-wide state of the client: platform ids, login state, the pad-socket counters,
    /// the open Office/WPS flags and the PPT page numbers shown on the pad.
    /// </summary>
    public static class BBTPublic
    {
        /// <summary>Application id sent to the platform (login, uploads).</summary>
        public static string APPID = "YOUR_APP_ID";
        /// <summary>Application id sent in the JSON resource requests.</summary>
        public static string APPID_2 = "YOUR_APP_ID";
        /// <summary>Client type sent as "Source".</summary>
        public static string APPID_Type = "YOUR_APP_TYPE";
        /// <summary>Secret used to sign requests (open189_sign).</summary>
        public static string appSecret = "YOUR_APP_SECRET";

        /// <summary>Version of the running client, e.g. "V1.5".</summary>
        public static string bbtVersion = "";
        /// <summary>Local IPv4 address the pad listeners bind to.</summary>
        public static string CurrentIp = "";
        public static bool IsLogin = false;
        /// <summary>Plain login password, kept for the cloud-disk login.</summary>
        public static string LoginPassword = "";
        /// <summary>Set when the account has been logged in elsewhere.</summary>
        public static bool SingleLogin = false;
        /// <summary>While set, TeachMain ignores tab selection changes.</summary>
        public static bool ISrefresh = false;

        public static bool IsOpenExcel = false;
        public static bool IsOpenWord = false;
        public static bool IsOpenWPS = false;

        /// <summary>Id of the selected lesson package ("" for none).</summary>
        public static string PackID = "";
        /// <summary>Id and name of the selected chapter.</summary>
        public static string parentId = "";
        public static string parentName = "";
        public static int resCounter = 0;

        /// <summary>Current and total slide of the shown PPT, and whether the page label is up to date.</summary>
        public static int pptNowYm = 0;
        public static int pptAllYm = 0;
        public static int pptym = 0;

        /// <summary>Pad connection state: command socket, image socket, busy flag, last message, pad address.</summary>
        public static int SocketCout = 0;
        public static int SocketImgCout = 0;
        public static int SocketIsBusines = 0;
        public static string SocketInfo = "";
        public static string SocketPadIP = "";

        /// <summary>Install folder of WPS ("" when WPS is not installed).</summary>
        public static string WpsPath
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>Installed WPS version ("" when WPS is not installed).</summary>
        public static string WpsVersion
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>Sends the length of the finished lesson to the platform.</summary>
        public static void SaveTeachLongTime()
        {
            throw new NotImplementedException();
        }

        /// <summary>Stops the local services the client started.</summary>
        public static void StopSKServer()
        {
            throw new NotImplementedException();
        }

        /// <summary>Records the login with the platform (thread body).</summary>
        public static void clientLoginLog()
        {
            throw new NotImplementedException();
        }
    }
}
