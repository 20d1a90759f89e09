using System;
using System.Net.Sockets;
using Microsoft.Win32;

namespace bbtPublic
{
    /// <summary>
    /// Application-wide state of the client: platform ids, login state, the pad-socket counters,
    /// the open Office/WPS flags and the PPT page numbers shown on the pad.
    /// </summary>
    public static class BBTPublic
    {
        /// <summary>Application id sent to the platform (login, uploads); appSettings key "APPID".</summary>
        public static string APPID = Setting("APPID", "YOUR_APP_ID");
        /// <summary>Application id sent in the JSON resource requests; appSettings key "APPID_2".</summary>
        public static string APPID_2 = Setting("APPID_2", "YOUR_APP_ID");
        /// <summary>Client type sent as "Source"; appSettings key "APPID_Type".</summary>
        public static string APPID_Type = Setting("APPID_Type", "YOUR_APP_TYPE");
        /// <summary>Secret used to sign and encrypt requests (open189_sign, EncodeUtils); appSettings key "appSecret".</summary>
        public static string appSecret = Setting("appSecret", "YOUR_APP_SECRET");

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

        /// <summary>Install folder of WPS, ending with a backslash ("" when WPS is not installed).</summary>
        public static string WpsPath
        {
            get
            {
                string root = WpsValue("InstallRoot");
                return root == "" ? "" : root.TrimEnd('\\') + "\\";
            }
        }

        /// <summary>Version of a WPS that starts through wpsoffice.exe (2019 and later); "" otherwise.</summary>
        public static string WpsVersion
        {
            get { return WpsPath == "" ? "" : WpsValue("Version"); }
        }

        /// <summary>A value of WPS's "Common" registry key (current user, else machine); "" when absent.</summary>
        private static string WpsValue(string name)
        {
            foreach (RegistryKey hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey key = hive.OpenSubKey(@"Software\Kingsoft\Office\6.0\Common"))
                {
                    object value = key == null ? null : key.GetValue(name);
                    if (value != null && value.ToString() != "")
                    {
                        return value.ToString();
                    }
                }
            }
            return "";
        }

        /// <summary>An appSettings value of the program's config file, or defaultValue when it is absent.</summary>
        public static string Setting(string key, string defaultValue)
        {
            string value = System.Configuration.ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>Start of the lesson time sent by SaveTeachLongTime (login or the last save).</summary>
        private static DateTime teachStart = DateTime.Now;

        /// <summary>Sends the length of the finished lesson to the platform (statistics record "teachtime").</summary>
        public static void SaveTeachLongTime()
        {
            DateTime end = DateTime.Now;
            FunctionStatistic.Send("teachtime", "startTime", teachStart.ToString("yyyy-MM-dd HH:mm:ss"),
                "endTime", end.ToString("yyyy-MM-dd HH:mm:ss"), "seconds", ((int)(end - teachStart).TotalSeconds).ToString());
            teachStart = end;
        }

        /// <summary>Stops the local services the client started: the DrawMe host and the pad sockets.</summary>
        public static void StopSKServer()
        {
            if (zalveza.App.s_IsServer)
            {
                zalveza.App.StopServer();
            }
            foreach (Socket socket in new[] { ConSocket.clientSocket, ConSocket.serverSocket, ConSocket.serverSocketImg })
            {
                if (socket != null)
                {
                    socket.Close();
                }
            }
        }

        /// <summary>Records the login with the platform (thread body; statistics record "login").</summary>
        public static void clientLoginLog()
        {
            teachStart = DateTime.Now;
            FunctionStatistic.Send("login", "version", bbtVersion, "ip", CurrentIp);
        }
    }
}
