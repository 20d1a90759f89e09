using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    /// <summary>
    /// 终端回呼通知
    /// </summary>
    public class RequestCallBack : Request
    {
        /// <summary>
        /// 状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "93".
            get { return "93"; }
        }
        /// <summary>
        /// 处理消息体
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public override void SetProperties(string messageContent)
        {
            // A body that is not a number throws.
            State = int.Parse(messageContent);
        }
    }
}
