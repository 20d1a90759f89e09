namespace bbtPublic
{
    public static class FormatLoginMessage
    {
        /// <summary>The text shown to the user for the login server's message ("登录失败" when it is empty).</summary>
        public static string FormatMessage(string message)
        {
            return string.IsNullOrEmpty(message) ? "登录失败" : message.Trim();
        }
    }
}
