using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    /// <summary>
    /// 终端登录应答应答
    /// </summary>
    public class RequestLoginFeedback : Request
    {
        /// <summary>
        /// 应答状态
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "03".
            get { return "03"; }
        }

        /// <summary>
        /// 处理消息体
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public override void SetProperties(string messageContent)
        {
            // Throws on text that is not a number from 0 to 255; an empty body throws too.
            Status = byte.Parse(messageContent);
        }
    }
}
