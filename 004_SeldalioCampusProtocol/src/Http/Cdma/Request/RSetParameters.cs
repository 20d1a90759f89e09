using System;
using System.Text.RegularExpressions;
using Seldalio.Common.Tool;

namespace Seldalio.Campus.Protocol.Http.Cdma.Request
{
    /// <summary>
    /// 设置参数
    /// </summary>
    public class RSetParameters : Request
    {
        public override string MessageCode
        {
            get
            {
                return "00";
            }
        }

        public string Content { get; set; }

        public override void SetProperties(string messageContent)
        {
            //no Property
        }
        public override string GetMessageString()
        {
            // Content must contain '-'. The text before it is label hex, and the text after it is
            // the raw value to encode.
            string LabelMSG = Content.Split('-')[0];//设备接受发送单元
            string WritePro = Content.Split('-')[1];

            string LabelEncode = "7E";

            string WritePortMSG = Str.Encode16(WritePro);
            string PropertyMSG = LabelMSG + WritePortMSG;

            // Length is the raw value length plus 14, written as four hex digits: 10 characters
            // gives 24, so "0018".
            int ToaLen = WritePro.Length + 14;
            var strLen = ("0000" + ToaLen.ToString("x")).Substring(("0000" + ToaLen.ToString("x")).Length - 4, 4);
            PropertyMSG = strLen + PropertyMSG;
            // The checksum covers the bytes before escaping; then each 7D byte of the body and checksum
            // is escaped as 7D01 and each 7E byte as 7D02, so 7E marks only the frame's ends.
            CheckCode = Str.CheckSum(Str.hexStrToByte(PropertyMSG));
            PropertyMSG = Regex.Replace(PropertyMSG + CheckCode, "..", m => m.Value.ToUpper() == "7D" ? "7D01" : m.Value.ToUpper() == "7E" ? "7D02" : m.Value);

            // Frame: 7E, body, checksum, 7E.
            LabelMSG = "7E" + PropertyMSG;

            return LabelMSG + LabelEncode;
        }

    }
}
