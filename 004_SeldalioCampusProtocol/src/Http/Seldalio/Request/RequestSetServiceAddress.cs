/*
 * Models request type 11, whose message content is read as an integer state.
 */
using System;
using Seldalio.Common.Tool;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    public class RequestSetServiceAddress : Request
    {
        public int State { get; set; }

        public override string TypeCode { get { return "11"; } }

        public override void SetProperties(string messageContent)
        {
            // int.Parse throws on null, empty or non-numeric content and on values beyond Int32
            // range.
            State = int.Parse(messageContent);
        }
    }
}
