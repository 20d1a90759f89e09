/*
 * Plain holder for a card record: device serial, card number, issue time and image, all as
 * strings, each kept in a private backing field.
 */
namespace Seldalio.Campus.Protocol.Http.Dalmezo
{
    public class PosModel
    {
        #region 成员变量定义

        private string _DeviceID;
        /// <summary>
        /// 设备序列号 字符串型：50
        /// </summary>
        public string DeviceID
        {
            get
            {
                return _DeviceID;
            }
            set
            {
                // Nothing here checks for null or enforces the lengths stated in the summaries.
                _DeviceID = value;
            }
        }
        private string _CardID;
        /// <summary>
        /// 卡号 字符串型：10
        /// </summary>
        public string CardID
        {
            get
            {
                return _CardID;
            }
            set
            {
                _CardID = value;
            }
        }
        private string _CardTime;
        /// <summary>
        /// 发卡时间 字符串型：23
        /// </summary>
        public string CardTime
        {
            get
            {
                return _CardTime;
            }
            set
            {
                _CardTime = value;
            }
        }

        private string _PhotoImg;
        /// <summary>
        /// 图片 字符串型
        /// </summary>
        public string PhotoImg
        {
            get
            {
                return _PhotoImg;
            }
            set
            {
                // Image data is stored as one string, with no size limit in this class.
                _PhotoImg = value;
            }
        }
        #endregion
    }
}
