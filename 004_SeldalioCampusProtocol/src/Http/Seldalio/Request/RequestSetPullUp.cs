using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    /// <summary>
    /// 设置自动拉起应用名称
    /// </summary>
    public class RequestSetPullUp : Request
    {
        /// <summary>
        /// 目标应用名称
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "19"; the whole body is taken as the application
            // name.
            get { return "19"; }
        }

        /// <summary>
        /// 处理消息体
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public override void SetProperties(string messageContent)
        {
            // The body is stored as it is, with no trimming or length check.
            Content = messageContent;
        }
    }
}
