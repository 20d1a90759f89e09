/*
 * Supplies "5" as the parameter code inherited by concrete subclasses.
 */
using Seldalio.Common.Tool;


namespace Seldalio.Campus.Protocol.Http.Cdma.Param
{
    public abstract class PFamilyNumber : Parameter
    {
        public override string Code
        {	
            get { return "5"; }
        }
    }
}
