/*
 * Parses a single position report (type code "15") whose body is "location@reportType". lat and
 * lng then cut text out of the location string by finding marker letters. Both return "0" when the
 * location is 10 characters or shorter, or when the markers are out of order.
 */
using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    /// <summary>
    /// 单次定位上报
    /// </summary>
    public class RequestSinglePointReport : Request
    {
        /// <summary>
        /// 位置信息包
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// 请求类型
        /// </summary>
        public string ReportType { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string lat
        {
            get
            {
                if (Location.Length > 10)
                {
                    //纬度
                    int east1 = Location.IndexOf("E");
                    // A marker at index 0 counts as missing, the same as IndexOf's -1. If neither
                    // E nor W is found, east1 stays -1 and lat starts at index 0.
                    if (east1 <= 0)
                    {
                        east1 = Location.IndexOf("W");
                    }

                    int L_North = Location.IndexOf("S");
                    if (L_North <= 0)
                    {
                        L_North = Location.IndexOf("N");
                    }
                    // Trace for "AE12345S678T9": east1 is 1 and L_North is 7, so lat is
                    // Substring(2, 5), which gives "12345".
                    if (L_North > east1)
                    {
                        return Location.Substring(east1 + 1, L_North - east1 - 1);
                    }
                }
                return "0";
            }
        }
        /// <summary>
        /// 经度
        /// </summary>
        public string lng
        {
            get
            {
                if (Location.Length > 10)
                {
                    //经度
                    int L_North = Location.IndexOf("S");
                    if (L_North <= 0)
                    {
                        L_North = Location.IndexOf("N");
                    }

                    // The same string gives a "T" index of 11, so lng is Substring(8, 3), which
                    // gives "678". Each search finds the first occurrence of a letter anywhere in
                    // the string.
                    int L_E = Location.IndexOf("T");
                    if (L_E > L_North)
                    {
                        return Location.Substring(L_North + 1, L_E - L_North - 1);
                    }
                }
                return "0";
            }
        }
        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            get { return "15"; }
        }
        /// <summary>
        /// 处理消息体
        /// </summary>
        /// <param name="messageContent">消息体</param>
        public override void SetProperties(string messageContent)
        {
            // Without an '@', m[1] throws. Until this method runs, Location is null, so reading
            // lat or lng throws.
            string[] m = messageContent.Split('@');
            Location = m[0];
            ReportType = m[1];
        }
    }
}
