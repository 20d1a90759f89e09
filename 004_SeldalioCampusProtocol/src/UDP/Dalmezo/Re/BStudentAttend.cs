/*
 * Attendance record body holding device ID, card ID and student ID (18 bytes each), a 14-byte
 * start time and a 1-byte operation type, 69 bytes in all. ConBody creates this class for incoming
 * function number "08" and fills the fields in order from the bytes after the head.
 */
using System;

namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Re
{
    public class BStudentAttend : Body.IBase
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        internal Property _DeviceID;

        /// <summary>
        /// 卡号
        /// </summary>
        internal Property _CardID;

        internal Property _StuID;

        internal Property _Start_Time;

        internal Property _Opt_type;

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
        public string Start_Time
        {
            get
            {
                return _Start_Time.Value;
            }
            set
            {
                _Start_Time.Value = value;
            }
        }
        public string Opt_type
        {
            get
            {
                return _Opt_type.Value;
            }
            set
            {
                _Opt_type.Value = value;
            }
        }


        //构造
        public BStudentAttend()
        {
            _DeviceID = new Property(1, eType.String, 18);
            _CardID = new Property(2, eType.String, 18);
            _StuID = new Property(3, eType.String, 18);
            // Start_Time is a String field, not a Datetime, so its 14 characters are copied as
            // they are and not parsed or reformatted.
            _Start_Time = new Property(4, eType.String, 14);
            _Opt_type = new Property(5, eType.String, 1);
        }
    }
}
