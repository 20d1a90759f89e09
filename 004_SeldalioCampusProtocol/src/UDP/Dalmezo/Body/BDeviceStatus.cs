/*
 * Body carrying the current system time. Package parses the Value as a date and writes it as
 * yyyyMMddHHmmss, the 14 characters given as the width.
 */
namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    //刷新设备状态类
    public class BDeviceStatus : IBase
    {
        //当前系统时间
        private Property _Cur_time;

        public string Cur_time
        {
            get
            {
                return _Cur_time.Value;
            }
            set
            {
                _Cur_time.Value = value;
            }
        }


        public BDeviceStatus()
        {
            _Cur_time = new Property(1, eType.Datetime, 14);
        }
    }
}
