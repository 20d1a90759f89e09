/*
 * Base for messages: subclasses fix MessageCode, parse content in SetProperties and build the wire
 * text in GetMessageString; the string properties hold frame fields, and builders such as
 * RSetParameters set CheckCode.
 */
using Seldalio.Common.Tool;
using Seldalio.Campus.Protocol.Http.Cdma.Param;

namespace Seldalio.Campus.Protocol.Http.Cdma.Request
{
    public abstract class Request
    {
        public abstract string MessageCode { get; }

        public string Label { get; set; }

        public string Length { get; set; }

        public string PhoneNumber { get; set; }

        public string SerialNumber { get; set; }

        public string Property { get; set; }
        
        public string CheckCode { get; set; }
 
        public abstract void SetProperties(string messageContent);

        public abstract string GetMessageString();
    }
}
