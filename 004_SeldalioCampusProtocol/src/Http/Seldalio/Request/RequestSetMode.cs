/*
 * Request of type "13" whose whole content is one integer mode.
 */
using System;

namespace Seldalio.Campus.Protocol.Http.Seldalio.Request
{
    public class RequestSetMode : Request
    {
        /// <summary>
        /// 0：正常模式 ，1：工作模式 ，2：校验模式 ，9：待机模式
        /// </summary>
        public int State { get; set; }

        public override string TypeCode
        {
            get { return "13"; }
        }

        public override void SetProperties(string messageContent)
        {
            // "9" sets State 9; non-numeric content throws a FormatException.
            State = Int32.Parse(messageContent);
        }

    }
}
