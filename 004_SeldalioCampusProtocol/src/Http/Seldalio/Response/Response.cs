namespace Seldalio.Campus.Protocol.Http.Seldalio.Response
{
    /// <summary>
    /// 服务器回复的消息体
    /// </summary>
    public abstract class Response
    {
        /// <summary>
        /// 消息类型码
        /// </summary>
        public abstract string TypeCode { get; }

        /// <summary>
        /// 获取消息体字符串
        /// </summary>
        public abstract string GetMessageString();
    }
}
