using System;
using System.Security.Cryptography;
using System.Text;

namespace zalveza.Utils
{
    /// <summary>
    /// Symmetric encryption of the remembered password (users.ini): DES-CBC/PKCS7 with key = IV =
    /// the first 8 bytes of the UTF-8 key (padded with '0'), as Base64.
    /// </summary>
    public static class StringHelper
    {
        public static string symmetry_Encode(string text, string key)
        {
            using (DES des = Create(key))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>The text back; "" for an empty or unreadable value.</summary>
        public static string symmetry_Decode(string text, string key)
        {
            try
            {
                using (DES des = Create(key))
                {
                    byte[] data = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>DES-CBC/PKCS7 with key = IV = the first 8 bytes of the UTF-8 key, right-padded with '0'.</summary>
        internal static DES Create(string key)
        {
            byte[] bytes = Encoding.UTF8.GetBytes((key ?? "") + "00000000");
            byte[] k = new byte[8];
            Array.Copy(bytes, k, 8);
            DES des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            des.Key = k;
            des.IV = k;
            return des;
        }
    }
}
