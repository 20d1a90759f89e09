using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Response
{
    /// <summary>
    /// 回复“设置定位类型”消息 
    /// </summary>
    public class ResponseSetLocationType : Response
    {
        /// <summary>
        /// 定位类型
        /// </summary>
        public string LocationType { get; set; }
        /// <summary>
        /// 消息类型码
        /// </summary>
        public override string TypeCode
        {
            // The type code for this message is "14".
            get { return "14"; }
        }
        /// <summary>
        /// 获取消息体字符串
        /// </summary>
        /// <returns>消息体字符串</returns>
        public override string GetMessageString()
        {
            return LocationType;
        }
    }

}
