/*
 * Parses a cell-location report (type code "97") whose body is split on '@' into country code,
 * network code, area code and cell identity, followed by an optional report type.
 */
using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    public class RequestLBSReport : Request
    {
        /// <summary>
        /// 国家码
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// 网络号
        /// </summary>
        public string NetworkCode { get; set; }

        /// <summary>
        /// 区域号
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 小区代码
        /// </summary>
        public string CellIdentity { get; set; }
        /// <summary>
        /// 上报类型
        /// </summary>
        public string ReportType { get; set; }

        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            get { return "97"; }
        }

        /// <summary>
        /// 处理消息体
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public override void SetProperties(string messageContent)
        {
            var array = messageContent.Split('@');
            CountryCode = array[0];
            NetworkCode = array[1];
            AreaCode = array[2];
            CellIdentity = array[3];
            // Fewer than four parts makes the indexing above throw. With exactly four, as in
            // "1@2@3@4", ReportType stays null. Parts after the fifth are ignored.
            if (array.Length > 4)
            {
                ReportType = array[4];
            }
        }
    }
}
