/*
 * Builds the body of response type 02 by joining seventeen values with "@" in a fixed order. State
 * and a timestamp taken at serialization lead, followed by the configuration strings set by the
 * caller. Concatenating a null property yields an empty field, so there are always sixteen
 * separators.
 */
using System;
using System.Linq;
using System.Text;
using Seldalio.Common.Tool;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Response
{
    public class ResponseLogin : Response
    {
        public int State { get; set; }

        public DateTime PlatformTime { get; set; }

        public string PlatformUrl { get; set; }

        public string SMSServiceNumber { get; set; }

        public string ModeAndTime { get; set; }

        public string GPSPriorityMode { get; set; }

        public string CIPriorityMode { get; set; }

        public string SilentMode { get; set; }

        public string LocationRetentionTime { get; set; }

        public string AlarmSet { get; set; }

        public string LoctionSettings { get; set; }

        public string LoctionTimeSettings { get; set; }

        public string KeyNumber { get; set; }

        public string Whitelist { get; set; }

        public string IncomingLimit { get; set; }

        public string UpdataMark { get; set; }

        public string LoctionNumber { get; set; }

        public override string TypeCode { get { return "02"; } }

        public override string GetMessageString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(State + "@");
            // Fourteen digits, year through second, from the local clock at the moment the string
            // is built.
            sb.Append(DateTime.Now.ToString("yyyyMMddHHmmss") + "@");
            sb.Append(PlatformUrl + "@");
            sb.Append(SMSServiceNumber + "@");
            sb.Append(ModeAndTime + "@");
            sb.Append(GPSPriorityMode + "@");
            sb.Append(CIPriorityMode + "@");
            // Output order differs from declaration order here: AlarmSet precedes SilentMode.
            // Positions alone identify fields, so moving a line changes meaning.
            sb.Append(AlarmSet + "@");
            sb.Append(SilentMode + "@");
            sb.Append(LocationRetentionTime + "@");
            sb.Append(LoctionSettings + "@");
            sb.Append(LoctionTimeSettings + "@");
            sb.Append(KeyNumber + "@");
            sb.Append(Whitelist + "@");
            sb.Append(IncomingLimit + "@");
            sb.Append(UpdataMark + "@");
            // The last field has no trailing separator.
            sb.Append(LoctionNumber);

            return sb.ToString();
        }
    }
}
