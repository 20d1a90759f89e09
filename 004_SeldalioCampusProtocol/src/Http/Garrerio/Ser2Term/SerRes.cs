namespace Seldalio.Campus.Protocol.Http.Garrerio.Ser2Term
{
    /// <summary>
    /// 服务器发往终端的消息
    /// </summary>
    public abstract class SerRes
    {
        /// <summary>
        /// 同步字
        /// </summary>
        public string Sync
        {
            get { return "TPJ"; }
        }

        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNumber { get; set; }

        public string DeviceID { get; set; }

        public string ChkCode { get; set; }

        /// <summary>
        /// 操作编码:长度2
        /// </summary>
        public abstract string OperationCode { get; }

        public abstract string GetMessageString();
    }
}
