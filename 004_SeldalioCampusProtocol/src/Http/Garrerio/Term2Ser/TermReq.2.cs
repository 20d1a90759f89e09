namespace Seldalio.Campus.Protocol.Http.Garrerio.Term2Ser
{
    /// <summary>
    /// 终端与服务器通信消息
    /// </summary>
    public class TermReq
    {
        /// <summary>
        /// 同步字
        /// </summary>
        public string Sync { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceID { get; set; }
        /// <summary>
        /// 业务编码：长度30
        /// </summary>
        public string BusinessNumber { get; set; }
        /// <summary>
        /// 数据域长度
        /// </summary>
        public string Length { get; set; }
        /// <summary>
        /// 操作编码:长度2
        /// </summary>
        public virtual string OperationCode
        {
            // Each message type returns its own fixed two-character code.
            get;
        }
        /// <summary>
        /// 校验码
        /// </summary>
        public string ChkCode { get; set; }
        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public virtual void SetProperties(string messageContent) { }
    }
}
