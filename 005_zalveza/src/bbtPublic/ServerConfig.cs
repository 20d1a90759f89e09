namespace bbtPublic
{
    /// <summary>
    /// Addresses of the platform server. Every address is built from the one setting
    /// <see cref="ServerAddress"/>, so pointing the client at another server changes only it.
    /// </summary>
    public static class ServerConfig
    {
        /// <summary>Base address of the platform server, without a trailing slash.</summary>
        public static string ServerAddress = "http://127.0.0.1:8080";

        private static string Url(string path)
        {
            return ServerAddress + path;
        }

        // Login
        public static string SERVER_USER_LOGIN { get { return Url("/bbtclient/user/login"); } }
        public static string SERVER_verifyLogin { get { return Url("/bbtclient/user/verifyLogin"); } }
        public static string SERVER_ForgetPass { get { return Url("/bbtclient/user/forgetPassword"); } }
        public static string SKY_getLogin_URL { get { return Url("/sky/getLogin"); } }
        public static string SKY_returnLogin_URL { get { return Url("/sky/returnLogin"); } }

        // Courses and classes
        public static string SERVER_GETCOURSETREE_URL { get { return Url("/bbtclient/course/tree"); } }
        public static string SERVER_SAVE_COURSE_URL { get { return Url("/bbtclient/course/save"); } }
        public static string SERVER_SCHOOL_GRADE_CLASS { get { return Url("/bbtclient/school/gradeClass"); } }
        public static string SERVER_GET_STUDENT_INFO_BY_CARD { get { return Url("/bbtclient/student/byCard"); } }

        // My resources
        public static string SERVER_GET_MY_RES_URL { get { return Url("/bbtclient/res/myList"); } }
        public static string SERVER_ADD_MYRES_URL { get { return Url("/bbtclient/res/addMy"); } }
        public static string SERVER_DEL_MYRES_URL { get { return Url("/bbtclient/res/delMy"); } }
        public static string SERVER_RES_VIEW2 { get { return Url("/bbtclient/res/view?resId="); } }
        public static string SERVER_addPraise { get { return Url("/bbtclient/res/addPraise"); } }
        public static string SERVER_addPraise_2 { get { return Url("/bbtclient/res/addPraise2"); } }
        public static string SERVER_getDownloadTimes { get { return Url("/bbtclient/res/downloadTimes"); } }
        public static string SERVER_addResourceLog_URL { get { return Url("/bbtclient/res/addLog"); } }
        public static string SERVER_selectPort_URL { get { return Url("/bbtclient/res/selectPort"); } }
        public static string SERVER_SHARE_RES_2 { get { return Url("/bbtclient/res/shareClassCircle"); } }
        public static string SERVER_SHARE_RES_LZWCLASS { get { return Url("/bbtclient/res/shareClass"); } }

        // Cloud disk
        public static string SERVER_selectDisk { get { return Url("/bbtclient/disk/select"); } }
        public static string SERVER_diskUpload { get { return Url("/bbtclient/disk/upload"); } }

        // Lesson packages
        public static string SERVER_getPackageList { get { return Url("/bbtclient/package/list"); } }
        public static string SERVER_CREATE_PACK { get { return Url("/bbtclient/package/create"); } }
        public static string SERVER_EditPackage { get { return Url("/bbtclient/package/edit"); } }
        public static string SERVER_DelPackage { get { return Url("/bbtclient/package/delete"); } }
        public static string PackResList_URL { get { return Url("/bbtclient/package/resList"); } }
        public static string AddPackRes_URL { get { return Url("/bbtclient/package/addRes"); } }
        public static string DelPackRes_URL { get { return Url("/bbtclient/package/delRes"); } }

        // Homework and guided learning
        public static string SERVER_HOMEWORK_QUERY_URL { get { return Url("/bbtclient/homework/query"); } }
        public static string SERVER_HOMEWORK_DELETE_URL { get { return Url("/bbtclient/homework/delete"); } }
        public static string SERVER_Get_WorkClassList { get { return Url("/bbtclient/homework/classList"); } }
        public static string GetHomeworkDetail_URL { get { return Url("/bbtclient/homework/detail"); } }
        public static string SendHomework { get { return Url("/bbtclient/homework/send"); } }
        public static string GetIsSendWork_URL { get { return Url("/bbtclient/homework/isSent"); } }
        public static string GetGuidanceDetail_URL { get { return Url("/bbtclient/guidance/detail"); } }
        public static string GetIsSendGuidance_URL { get { return Url("/bbtclient/guidance/isSent"); } }
        public static string DeleteGuidanceInfo_URL { get { return Url("/bbtclient/guidance/delete"); } }

        // Exercises and quizzes
        public static string SERVER_listExer_URL { get { return Url("/bbtclient/exam/exerList"); } }
        public static string SERVER_examList_URL { get { return Url("/bbtclient/exam/list"); } }
        public static string SERVER_examResultPage_URL { get { return Url("/bbtclient/exam/resultPage"); } }
        public static string UpdatePadExam { get { return Url("/bbtclient/exam/updatePad"); } }

        // Toolbox
        public static string SERVER_getToolmainList { get { return Url("/bbtclient/tool/list"); } }

        /// <summary>WebSocket address of the online quiz: the server address with ws:// (wss:// for https).</summary>
        public static string WEBSOCKET_SERVER
        {
            get
            {
                string scheme = ServerAddress.StartsWith("https:") ? "wss" : "ws";
                return scheme + ServerAddress.Substring(ServerAddress.IndexOf(':')) + "/websocket";
            }
        }
    }
}
