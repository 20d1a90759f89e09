using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    /// <summary>
    /// 手机设备注册消息解析
    /// </summary>
    public class RequestRegist : Request
    {
        /// <summary>
        /// 手机号码
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "98".
            get { return "98"; }
        }
        /// <summary>
        /// 处理消息体
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public override void SetProperties(string messageContent)
        {
            // The whole body is taken as the phone number, with no check.
            PhoneNumber = messageContent;
        }
    }
}
