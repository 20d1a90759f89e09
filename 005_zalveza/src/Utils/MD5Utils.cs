using System;
using System.Text;

namespace zalveza.Utils
{
    public static class MD5Utils
    {
        /// <summary>Base64 of the text in the given encoding.</summary>
        public static string Base64Encode(Encoding encoding, string text)
        {
            return Convert.ToBase64String(encoding.GetBytes(text));
        }
    }
}
