namespace bbtPublic
{
    /// <summary>Authorisation answered by the platform login (account or QR code).</summary>
    public static class UserAuth
    {
        public static string UserId;
        /// <summary>MD5 of the password, lower case.</summary>
        public static string password;
        public static string openId;
        public static string access_token;
        public static string expire_time;
        public static string refresh_token;
        public static string userHeadUrl;
        public static string userName;
        public static string userRole;
        public static string userType;
        public static string version;
    }
}
