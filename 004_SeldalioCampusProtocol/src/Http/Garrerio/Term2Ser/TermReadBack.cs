namespace Seldalio.Campus.Protocol.Http.Garrerio.Term2Ser
{
    /// <summary>
    /// 读取终端信息：F1
    /// </summary>
    public class TermReadBack : TermReq
    {
        /// <summary>
        /// 读取返回内容
        /// </summary>
        public string Content;

        /// <summary>
        /// 操作编码
        /// </summary>
        public override string OperationCode
        {
            get
            {
                // The operation code is "F1".
                return "F1";
            }
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="messageContent"></param>
        public override void SetProperties(string messageContent)
        {
            // Skips the first 31 characters; a shorter message throws.
            Content = messageContent.Substring(31);
        }
    }
}
