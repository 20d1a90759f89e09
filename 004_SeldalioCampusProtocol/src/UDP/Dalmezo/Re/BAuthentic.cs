/*
 * Reply body for device authentication. It holds an 18-byte device ID followed by an 8-byte
 * reserved string. ConBody fills these internal Property fields in that order and does not trim
 * them, so any padding spaces stay in the values.
 */
using System;

namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Re
{
    /// <summary>
    /// 设备鉴权应答
    /// </summary>
    public class BAuthentic : Body.IBase
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        internal Property _DeviceID;

        /// <summary>
        /// 保留字段
        /// </summary>
        internal Property _Reserved;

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
        public string Reserved
        {
            get
            {
                return _Reserved.Value;
            }
            set
            {
                _Reserved.Value = value;
            }
        }

        public BAuthentic()
        {
            _DeviceID = new Property(1, eType.String, 18);
            _Reserved = new Property(2, eType.String, 8);
        }
    }
}
