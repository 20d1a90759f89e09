/*
 * Abstract parameter kind whose Code is fixed to "3"; Value is inherited.
 */
namespace Seldalio.Campus.Protocol.Http.Cdma.Param
{
    public abstract class PHeartInterval : Parameter
    {
        public override string Code
        {
            get { return "3"; }
        }
    }
}
