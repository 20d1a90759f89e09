/*
 * Models request type 16: SetProperties copies the entire message content, unparsed, into
 * Location, so the string is whatever the message carried.
 */
using System;
using Seldalio.Common.Tool;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    public class RequestMultiPointReport : Request
    {
        public string Location { get; set; }

        public override string TypeCode { get { return "16"; } }

        public override void SetProperties(string messageContent)
        {
            Location = messageContent;
        }
    }
}
