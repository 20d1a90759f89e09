using System.Security.Cryptography;
using System.Text;
using bbtPublic;

namespace zalveza.Utils
{
    public static class EncodeUtils
    {
        /// <summary>
        /// Encrypts the login parameters the way the platform login expects (paramsJson): DES-CBC/PKCS7,
        /// key = IV = the first 8 bytes of the UTF-8 BBTPublic.appSecret (padded with '0'), of the UTF-8
        /// text, as hex digits.
        /// </summary>
        public static string EncryptJYY(string text)
        {
            using (DES des = StringHelper.Create(BBTPublic.appSecret))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                byte[] cipher = des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                StringBuilder sb = new StringBuilder(cipher.Length * 2);
                foreach (byte b in cipher)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}
