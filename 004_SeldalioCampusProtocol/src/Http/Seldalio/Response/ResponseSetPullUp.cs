using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Response
{
    /// <summary>
    /// 回复“设置自动拉起应用名称”消息 
    /// </summary>
    public class ResponseSetPullUp : Response
    {
        /// <summary>
        /// 目标应用名称，最大长度256
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "18".
            get { return "18"; }
        }
        /// <summary>
        /// 获取消息体字符串
        /// </summary>
        /// <returns>消息体字符串</returns>
        public override string GetMessageString()
        {
            // Content is sent as it is; a null gives an empty body.
            return Content;
        }
    }
}
