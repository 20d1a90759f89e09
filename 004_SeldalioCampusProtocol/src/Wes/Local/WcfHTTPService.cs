/*
 * Forwards GetData and its arguments to the inherited RunMethod by name and returns the result
 * unchanged as an object.
 */
namespace Seldalio.Campus.Protocol.Wes.Local {
    using Seldalio.Campus.Protocol.Trans;
    
    
    public class WcfHTTPService : Seldalio.Campus.Protocol.Wes.wbase {
        
        public object GetData([System.Xml.Serialization.XmlIgnoreAttribute()] object[] i_args) {
            object results = this.RunMethod("GetData", i_args);
            return results;
        }
    }
}
