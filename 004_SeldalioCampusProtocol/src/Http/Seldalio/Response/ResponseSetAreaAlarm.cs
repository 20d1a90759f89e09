using System;
using System.Linq;
using System.Text;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Response
{
    /// <summary>
    /// 设置区域报警
    /// </summary>
    public class ResponseSetAreaAlarm : Response
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public int OperationCode { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 形状
        /// </summary>
        public string Shape { get; set; }
        /// <summary>
        /// 区域ID
        /// </summary>
        public int AreaID { get; set; }
        /// <summary>
        /// 起止时间
        /// </summary>
        public string TimeRange { get; set; }
        /// <summary>
        /// 循环设置
        /// </summary>
        public string Cycle { get; set; }
        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "40".
            get { return "40"; }
        }
        /// <summary>
        /// 获取消息体字符串
        /// </summary>
        /// <returns>消息体字符串</returns>
        public override string GetMessageString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            //字符串类型
            stringBuilder.Append(OperationCode + "@");
            stringBuilder.Append(Status + "@");
            stringBuilder.Append(Shape + "@");
            stringBuilder.Append(AreaID + "@");
            stringBuilder.Append(TimeRange + "@");
            stringBuilder.Append(Cycle + "@");

            return stringBuilder.ToString();
        }
    }
}
