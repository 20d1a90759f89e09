/*
 * Builds every platform endpoint address from one base setting. Each property passes its own name
 * to Url, so its address is the base plus "/" plus that name. The quiz WebSocket address is
 * derived from the same base. The base is read on each access, so changing ServerAddress at run
 * time affects every address read afterwards.
 */
using System.Runtime.CompilerServices;

namespace bbtPublic
{
    /// <summary>
    /// Addresses of the platform server. Every address is built from the one setting
    /// <see cref="ServerAddress"/> when it is read, as ServerAddress + "/" + the property name.
    /// </summary>
    public static class ServerConfig
    {
        /// <summary>Base address of the platform server, without a trailing slash (appSettings key "ServerAddress").</summary>
        public static string ServerAddress = BBTPublic.Setting("ServerAddress", "http://127.0.0.1:8090");

        /// <summary>
        /// CallerMemberName fills name with the calling property's name, so SERVER_verifyLogin
        /// yields ServerAddress + "/SERVER_verifyLogin"; renaming a property therefore changes the
        /// path it requests.
        /// </summary>
        private static string Url([CallerMemberName] string name = "")
        {
            return ServerAddress + "/" + name;
        }

        // Login
        public static string SERVER_USER_LOGIN { get { return Url(); } }
        /// <summary>
        /// No getter passes an argument, so each path segment is exactly its property name, with
        /// underscores and letter case kept.
        /// </summary>
        public static string SERVER_verifyLogin { get { return Url(); } }
        public static string SERVER_ForgetPass { get { return Url(); } }
        public static string SKY_getLogin_URL { get { return Url(); } }
        public static string SKY_returnLogin_URL { get { return Url(); } }

        // Courses and classes
        public static string SERVER_GETCOURSETREE_URL { get { return Url(); } }
        public static string SERVER_SAVE_COURSE_URL { get { return Url(); } }
        public static string SERVER_SCHOOL_GRADE_CLASS { get { return Url(); } }
        public static string SERVER_GET_STUDENT_INFO_BY_CARD { get { return Url(); } }

        // My resources
        public static string SERVER_GET_MY_RES_URL { get { return Url(); } }
        public static string SERVER_ADD_MYRES_URL { get { return Url(); } }
        public static string SERVER_DEL_MYRES_URL { get { return Url(); } }
        public static string SERVER_RES_VIEW2 { get { return Url(); } }
        public static string SERVER_addPraise { get { return Url(); } }
        public static string SERVER_addPraise_2 { get { return Url(); } }
        public static string SERVER_getDownloadTimes { get { return Url(); } }
        public static string SERVER_addResourceLog_URL { get { return Url(); } }
        public static string SERVER_selectPort_URL { get { return Url(); } }
        public static string SERVER_SHARE_RES_2 { get { return Url(); } }
        public static string SERVER_SHARE_RES_LZWCLASS { get { return Url(); } }

        // Cloud disk
        public static string SERVER_selectDisk { get { return Url(); } }
        public static string SERVER_diskUpload { get { return Url(); } }

        // Lesson packages
        public static string SERVER_getPackageList { get { return Url(); } }
        public static string SERVER_CREATE_PACK { get { return Url(); } }
        public static string SERVER_EditPackage { get { return Url(); } }
        public static string SERVER_DelPackage { get { return Url(); } }
        public static string PackResList_URL { get { return Url(); } }
        public static string AddPackRes_URL { get { return Url(); } }
        public static string DelPackRes_URL { get { return Url(); } }

        // Homework and guided learning
        public static string SERVER_HOMEWORK_QUERY_URL { get { return Url(); } }
        public static string SERVER_HOMEWORK_DELETE_URL { get { return Url(); } }
        public static string SERVER_Get_WorkClassList { get { return Url(); } }
        public static string GetHomeworkDetail_URL { get { return Url(); } }
        public static string SendHomework { get { return Url(); } }
        public static string GetIsSendWork_URL { get { return Url(); } }
        public static string GetGuidanceDetail_URL { get { return Url(); } }
        public static string GetIsSendGuidance_URL { get { return Url(); } }
        public static string DeleteGuidanceInfo_URL { get { return Url(); } }

        // Exercises and quizzes
        public static string SERVER_listExer_URL { get { return Url(); } }
        public static string SERVER_examList_URL { get { return Url(); } }
        public static string SERVER_examResultPage_URL { get { return Url(); } }
        public static string UpdatePadExam { get { return Url(); } }

        // Toolbox
        public static string SERVER_getToolmainList { get { return Url(); } }

        /// <summary>WebSocket address of the online quiz: the server address with "http" replaced by "ws", + "/ws".</summary>
        public static string WEBSOCKET_SERVER
        {
            get { return "ws" + ServerAddress.Substring(4) + "/ws"; }
        }
    }
}
