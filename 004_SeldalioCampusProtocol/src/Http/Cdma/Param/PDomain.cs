namespace Seldalio.Campus.Protocol.Http.Cdma.Param
{
    /// <summary>
    /// 终端参数-域名
    /// </summary>
    public abstract class PDomain:Parameter
    {
        /// <summary>
        /// 设置编码
        /// </summary>
        public override string Code
        {
            // The parameter code for a domain name is "1".
            get { return "1"; }
        }
    }

    /// <summary>
    /// 终端参数-IP
    /// </summary>
    public abstract class PIpAddress : Parameter
    {
        /// <summary>
        /// 设置编码
        /// </summary>
        public override string Code
        {
            // The parameter code for an IP address is "0".
            get { return "0"; }
        }
    }
}
