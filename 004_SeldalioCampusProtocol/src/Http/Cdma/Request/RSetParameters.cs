using System;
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
            // Escapes 7E after the length is prefixed, and the checksum covers the escaped text.
            PropertyMSG = PropertyMSG.Replace("7E", "7E02");
            CheckCode = Str.CheckSum(Str.hexStrToByte(PropertyMSG));

            // Frame: 7E, body, checksum, 7E.
            LabelMSG = "7E" + PropertyMSG;
            LabelEncode = CheckCode + LabelEncode;

            return LabelMSG + LabelEncode;
        }

    }
}
