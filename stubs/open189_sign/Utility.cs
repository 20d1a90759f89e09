// Stand-in for the vendor signing SDK open189_sign (the "天翼校园开放平台" request signing library,
// not served): a working replacement written for this project.
//   MD5(text)                     MD5 of the UTF-8 text, as 32 upper-case hex digits.
//   DoSignature(params, secret)   the parameters as "key=value" pairs in ordinal key order, joined
//                                 with "&", followed by "&appSecret=" + secret, hashed with MD5(text)
//                                 above and written in lower case.
// Example: {appId=a, loginName=b} with secret s signs "appId=a&loginName=b&appSecret=s".
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace open189_sign.v1
{
    public static class Utility
    {
        public static string MD5(string text)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }

        public static string DoSignature(SortedDictionary<string, string> parameters, string appSecret)
        {
            IEnumerable<string> pairs = parameters
                .OrderBy(p => p.Key, System.StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value);
            return MD5(string.Join("&", pairs) + "&appSecret=" + appSecret).ToLowerInvariant();
        }
    }
}
