using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    /// <summary>
    /// 远程请求单次心跳上报
    /// </summary>
    public class RequestRequestHeartbeatPackets:Request
    {
        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "45"; the message has no body, so there is nothing
            // to parse.
            get { return "45"; }
        }
        /// <summary>
        /// 处理消息体
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public override void SetProperties(string messageContent)
        {
        }
    }
}
