/*
 * Builds the reply body for the set-location-mode message (type code "12"). It joins
 * mode-and-time, the GPS cycle, the cell cycle and the silent cycle, putting "@" after each, so
 * the body always ends in "@".
 */
using System;
using System.Linq;
using System.Text;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Response
{
    /// <summary>
    /// 回复“设置定位模式”消息
    /// </summary>
    public class ResponseSetMode : Response
    {
        /// <summary>
        /// 定位模式及定位时间
        /// </summary>
        public string ModeAndTime { get; set; }
        /// <summary>
        /// GPS定位模式周期
        /// </summary>
        public string GPSModeCycle { get; set; }
        /// <summary>
        /// 基站定位模式周期
        /// </summary>
        public string CIModeCycle { get; set; }
        /// <summary>
        /// 静止模式周期
        /// </summary>
        public string SilentModeCycle { get; set; }
        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            get { return "12"; }
        }
        /// <summary>
        /// 获取消息体字符串
        /// </summary>
        /// <returns>消息体字符串</returns>
        public override string GetMessageString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            //字符串类型
            stringBuilder.Append(ModeAndTime + "@");
            // A null property adds only its "@", so the field positions stay fixed. For example,
            // "1", "60", null and "300" give "1@60@@300@".
            stringBuilder.Append(GPSModeCycle + "@");
            stringBuilder.Append(CIModeCycle + "@");
            stringBuilder.Append(SilentModeCycle + "@");
            return stringBuilder.ToString();
        }
    }
}
