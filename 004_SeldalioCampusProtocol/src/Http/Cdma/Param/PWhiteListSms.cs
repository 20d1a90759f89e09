namespace Seldalio.Campus.Protocol.Http.Cdma.Param
{
    /// <summary>
    /// 终端参数-短信报警白名单
    /// </summary>
    public abstract class PWhiteListSms:Parameter
    {
        /// <summary>
        /// 设置编码
        /// </summary>
        public override string Code
        {
            // The parameter code for the SMS white list is "8".
            get { return "8"; }
        }
    }
}
