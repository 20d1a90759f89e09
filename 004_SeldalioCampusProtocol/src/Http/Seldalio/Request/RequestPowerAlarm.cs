using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    /// <summary>
    /// 服务器下发低电量报警到设备
    /// </summary>
    public class RequestPowerAlarm : Request
    {
        /// <summary>
        /// 操作标志
        /// </summary>
        public int ReportType { get; set; }
        /// <summary>
        /// 电量
        /// </summary>
        public string Electricity { get; set; }
        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "04".
            get { return "04"; }
        }

        /// <summary>
        /// 处理消息体
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public override void SetProperties(string messageContent)
        {
            // Needs a body of the form "type@power"; no '@' throws.
            string[] m = messageContent.Split('@');
            ReportType = int.Parse(m[0]);
            //字符串类型
            Electricity = m[1].ToString();
        }
    }
}
