/*
 * Heartbeat request with operation code "10"; it carries no properties, so SetProperties ignores
 * its content.
 */
namespace Seldalio.Campus.Protocol.Http.Garrerio.Term2Ser
{
    /// <summary>
    /// 终端发送心跳包
    /// 79TPJ10000,3364784358,0117,9B
    /// </summary>
    public class TermHeadBeat:TermReq
    {
        public override string OperationCode
        {
            get { return "10"; }
        }

        public override void SetProperties(string messageContent)
        {
            //no Property
        }
    }
}
