using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Response
{
    /// <summary>
    /// 空回复
    ///消息类型码= string.Empty时不回复
    /// </summary>
    public class ResponseEmpty : Response
    {
        /// <summary>
        /// 消息类型码=string.Empty时对应各个消息不做回复
        /// </summary>
        public override string TypeCode
        {
            // An empty type code means no reply is sent.
            get { return string.Empty; }
        }
        /// <summary>
        /// 获取消息体字符串
        /// </summary>
        /// <returns>消息体字符串</returns>
        public override string GetMessageString()
        {
            return string.Empty;
        }
    }
}
