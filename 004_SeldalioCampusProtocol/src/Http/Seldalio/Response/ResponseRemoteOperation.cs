using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Response
{
    /// <summary>
    /// 远程操作应答
    /// </summary>
    public class ResponseRemoteOperation : Response
    {
        /// <summary>
        /// 重启标志
        /// </summary>
        public int Restart { get; set; }
        /// <summary>
        /// 恢复出厂标志
        /// </summary>
        public int Restore { get; set; }
        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "20".
            get { return "20"; }
        }
        /// <summary>
        /// 获取消息体字符串
        /// </summary>
        /// <returns>消息体字符串</returns>
        public override string GetMessageString()
        {
            // Both values are joined with no separator, so each has to be one digit for the device
            // to tell them apart. Example: 1 and 0 give "10".
            return Restart.ToString() + Restore.ToString();
        }
    }

}
