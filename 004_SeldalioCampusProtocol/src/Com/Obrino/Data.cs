namespace Seldalio.Campus.Protocol.Com.Obrino
{
    /// <summary>
    /// 一题的答案
    /// </summary>
    public class Data
    {
        /// <summary>
        /// 答案：A-F、×、√
        /// </summary>
        public string Ans { get; set; }
    }
}
