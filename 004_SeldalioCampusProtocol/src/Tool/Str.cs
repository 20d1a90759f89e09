using System;
using System.Text;

namespace Seldalio.Common.Tool
{
    /// <summary>
    /// 十六进制与字符串工具
    /// </summary>
    public static class Str
    {
        /// <summary>
        /// 前 len 个字节转为十六进制文本，大写、无分隔："0AFF"
        /// </summary>
        public static string byteToHexStr(byte[] b, int len)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < len; i++)
            {
                sb.Append(b[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 十六进制文本转为字节，空格跳过："0A FF 02" 得 0A FF 02
        /// </summary>
        public static byte[] hexStrToByte(string hex)
        {
            hex = hex.Replace(" ", "");
            byte[] b = new byte[hex.Length / 2];
            for (int i = 0; i < b.Length; i++)
            {
                b[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return b;
        }

        /// <summary>
        /// 类全名的最后一段："A.B.upload" 得 "upload"
        /// </summary>
        public static string GetClassName(string fullTypeName)
        {
            return fullTypeName.Substring(fullTypeName.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// 文本按默认编码转为十六进制文本："abc" 得 "616263"
        /// </summary>
        public static string Encode16(string text)
        {
            byte[] b = Encoding.Default.GetBytes(text);
            return byteToHexStr(b, b.Length);
        }

        /// <summary>
        /// 累加和取补校验：字节和的补码的低字节，两位十六进制
        /// </summary>
        public static string CheckSum(byte[] b)
        {
            int sum = 0;
            foreach (byte x in b)
            {
                sum += x;
            }
            return ((byte)(-sum)).ToString("X2");
        }
    }
}
