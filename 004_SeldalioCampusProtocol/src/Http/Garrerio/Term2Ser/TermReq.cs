/*
 * Base for terminal-to-server requests: subclasses fix OperationCode and parse content in
 * SetProperties. The shared fields hold the connection ID, the fixed sync marker "TPJ", serial,
 * device ID, business number, lengths and check code.
 */
using System;

namespace Seldalio.Campus.Protocol.Http.Garrerio.Term2Ser
{
    public abstract class TermReq
    {
        public abstract string OperationCode { get; }

        public abstract void SetProperties(string messageContent);

        /// <summary>
        /// 指定连接ID
        /// </summary>
        public IntPtr ConnId { get; set; }

        /// <summary>
        /// TongYongJi
        /// </summary>
        public string Sync
        {
            get { return "TPJ"; }
        }

        /// <summary>
        /// 流水号，每次加一
        /// </summary>
        public string SerialNumber { get; set; }

        public string DeviceID { get; set; }

        /// <summary>
        /// 业务编码：长度30
        /// </summary>
        public string BusinessNumber { get; set; }

        /// <summary>
        /// 数据域长度
        /// </summary>
        public string Length { get; set; }

        /// <summary>
        /// The integer length is kept apart from the string Length, and nothing here keeps the two
        /// in step.
        /// </summary>
        public int Len { get; set; }

        public string ChkCode { get; set; }

    }
}
