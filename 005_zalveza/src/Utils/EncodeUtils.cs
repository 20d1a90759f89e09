using System;

namespace zalveza.Utils
{
    public static class EncodeUtils
    {
        /// <summary>Encrypts the login parameters the way the platform login expects (paramsJson).</summary>
        public static string EncryptJYY(string text)
        {
            throw new NotImplementedException();
        }
    }
}
