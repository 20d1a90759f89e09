using System;

namespace bbtPublic
{
    public static class FormatLoginMessage
    {
        /// <summary>The text shown to the user for the login server's message.</summary>
        public static string FormatMessage(string message)
        {
            throw new NotImplementedException();
        }
    }
}
