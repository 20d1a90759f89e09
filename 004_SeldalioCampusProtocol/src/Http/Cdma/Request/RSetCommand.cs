namespace Seldalio.Campus.Protocol.Http.Cdma.Request
{
    /// <summary>
    /// 设置终端参数请求
    /// </summary>
    public class RSetCommand:Request
    {
        /// <summary>
        /// 命令编码
        /// </summary>
        public override string MessageCode
        {
            get
            {
                // The message code is "01".
                return "01";
            }
        }
        /// <summary>
        /// 指令
        /// </summary>
        public string Command { get; set; }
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
            // The command goes out as it is, without the message code in front.
            return this.Command;
        }
    }
}
