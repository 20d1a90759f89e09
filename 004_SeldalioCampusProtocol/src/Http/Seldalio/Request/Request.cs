/*
 * Base for requests with a TypeCode and content parsed by SetProperties; TransID comes from
 * SerialNumber.
 */
using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    public abstract class Request
    {
        public abstract string TypeCode { get; }
        /// <summary>
        /// 流水号，每次加一
        /// </summary>
        public string SerialNumber { get; set; }
        public string DeviceID { get; set; }

        public int TransID
        {
            get
            {
                // Parses the last four chars as a decimal, so "0000012345" gives 2345; a serial
                // that is null, shorter than 4 chars or not numeric throws.
                string serialNumber = SerialNumber.Substring(SerialNumber.Length - 4, 4);
                return Int32.Parse(serialNumber);
            }
        }

        public abstract void SetProperties(string messageContent);
    }
}
