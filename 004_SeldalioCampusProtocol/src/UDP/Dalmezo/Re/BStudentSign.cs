namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Re
{
    /// <summary>
    /// 学生签到：04
    /// </summary>
    public class BStudentSign : Body.IBase
    {
        //设备ID
        internal Property _DeviceID;

        //卡号
        internal Property _CardID;

        //学号
        internal Property _StuID;

        //签到时间
        internal Property _Sign_Time;

        public string DeviceID
        {
            get
            {
                return _DeviceID.Value;
            }
            set
            {
                _DeviceID.Value = value;
            }
        }

        public string CardID
        {
            get
            {
                return _CardID.Value;
            }
            set
            {
                _CardID.Value = value;
            }
        }

        public string StuID
        {
            get
            {
                return _StuID.Value;
            }
            set
            {
                _StuID.Value = value;
            }
        }

        public string Sign_Time
        {
            get
            {
                return _Sign_Time.Value;
            }
            set
            {
                _Sign_Time.Value = value;
            }
        }

        public BStudentSign()
        {
            // Like BStudentAttend without the operation type: 18, 18, 18 and 14 characters.
            _DeviceID = new Property(1, eType.String, 18);
            _CardID = new Property(2, eType.String, 18);
            _StuID = new Property(3, eType.String, 18);
            _Sign_Time = new Property(4, eType.String, 14);
        }
    }
}
