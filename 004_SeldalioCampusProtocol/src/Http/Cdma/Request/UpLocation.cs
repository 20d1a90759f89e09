/*
 * Parses an uplink location report (message code "11") from a fixed-position string into string
 * properties, cutting each field at a set character offset. Label, PhoneNumber and SerialNumber
 * come from the inherited Request. GetMessageString produces an empty string, so this message is
 * only read, never written.
 */
namespace Seldalio.Campus.Protocol.Http.Cdma.Request
{
    /// <summary>
    /// 定位请求
    /// </summary>
    public class UpLocation:Request
    {
        /// <summary>
        /// 命令编码
        /// </summary>
        public override string MessageCode
        {
            get
            {
                return  "11";
            }
        }
        /// <summary>
        /// 定位时间（时分秒）HHMMSS
        /// </summary>
        public string LTime { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public string Lng { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string Lat { get; set; }
        /// <summary>
        /// 速度
        /// </summary>
        public string Speech { get; set; }
        /// <summary>
        /// 方向
        /// </summary>
        public string Direction { get; set; }
        /// <summary>
        /// 定位日期DD
        /// </summary>
        public string LDate { get; set; }
        /// <summary>
        /// 系统状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 电量
        /// </summary>
        public string Power { get; set; }
        /// <summary>
        /// 信号
        /// </summary>
        public string Signal { get; set; }
        /// <summary>
        /// GPS颗数
        /// </summary>
        public string GPSNumber { get; set; }
        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="messageContent">报文字符串</param>
        public override void SetProperties(string messageContent)
        {
            int i = 0;
            // An 82-character message has two extra characters right after the latitude.
            // Everything from longitude onward shifts by two: Lng is read from 44 to 51 and
            // GPSNumber from 66 to 67, instead of 42 to 49 and 64 to 65. Any other length uses no
            // shift. A string shorter than 66 characters makes Substring throw.
            if (messageContent.Length == 82)
            {
                i = 2;
            }
            // Characters 2–5, 17–21 and 24–27 are skipped and not stored.
            this.Label = messageContent.Substring(0,2);
            this.PhoneNumber = messageContent.Substring(6, 11);
            this.SerialNumber = messageContent.Substring(22, 2);
            this.LTime = messageContent.Substring(28, 6);
            // Latitude keeps a fixed offset because the two extra characters of the 82-character
            // form come after it.
            this.Lat = messageContent.Substring(34, 8);
            this.Lng = messageContent.Substring(42+i, 8);
            this.Speech = messageContent.Substring(50+i, 2);
            this.Direction = messageContent.Substring(52+i, 2);
            this.LDate = messageContent.Substring(54+i, 2);
            this.Status = messageContent.Substring(56+i, 4);
            this.Power = messageContent.Substring(60+i, 2);
            this.Signal = messageContent.Substring(62+i, 2);
            this.GPSNumber =messageContent.Substring(64+i, 2);
        }
        /// <summary>
        /// 获取报文字符串
        /// </summary>
        /// <returns>报文字符串</returns>
        public override string GetMessageString()
        {
            return "";
        }
    }
}
