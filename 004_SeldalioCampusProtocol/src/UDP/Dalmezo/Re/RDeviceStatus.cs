namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Re
{
    /// <summary>
    /// 刷新设备状态应答：82
    /// </summary>
    public class RDeviceStatus : Body.IBase
    {
        //设备ID
        internal Property _DeviceID;

        //设备状态
        internal Property _Status;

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

        public string Status
        {
            get
            {
                return _Status.Value;
            }
            set
            {
                _Status.Value = value;
            }
        }

        public RDeviceStatus()
        {
            // Device ID 18 and status 1, 19 characters.
            _DeviceID = new Property(1, eType.String, 18);
            _Status = new Property(2, eType.String, 1);
        }
    }
}
