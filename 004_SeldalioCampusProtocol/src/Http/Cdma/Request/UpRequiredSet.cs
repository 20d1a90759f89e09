namespace Seldalio.Campus.Protocol.Http.Cdma.Request
{
    /// <summary>
    /// 系统心跳请求
    /// </summary>
    public class UpRequiredSet:Request
    {
        /// <summary>
        /// 命令编码
        /// </summary>
        public override string MessageCode
        {
            get
            {
                // The message code is "13".
                return "13";
            }
        }
        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="messageContent">报文字符串</param>
        public override void SetProperties(string messageContent)
        {
        }
        /// <summary>
        /// 获取报文字符串
        /// </summary>
        /// <returns>报文字符串</returns>
        public override string GetMessageString()
        {
            // The outgoing text is only the message code.
            return this.MessageCode;
        }

    }
}
