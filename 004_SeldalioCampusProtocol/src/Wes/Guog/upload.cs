/*
 * Exposes three remote calls for attendance, device status and device warning uploads. Each passes
 * its argument array to the inherited RunMethod under its own method name and returns the result
 * untyped.
 */
namespace Seldalio.Campus.Protocol.Wes.Guog {
    using Seldalio.Campus.Protocol.Trans;
    
    
    public class upload : Seldalio.Campus.Protocol.Wes.wbase {
        
        public object AttendanceUp([System.Xml.Serialization.XmlIgnoreAttribute()] object[] i_args) {
            object results = this.RunMethod("AttendanceUp", i_args);
            return results;
        }
        
        public object DeviceStatusUp([System.Xml.Serialization.XmlIgnoreAttribute()] object[] i_args) {
            return this.RunMethod("DeviceStatusUp", i_args);
        }

        public object DeviceWarningUp([System.Xml.Serialization.XmlIgnoreAttribute()] object[] i_args)
        {
            return this.RunMethod("DeviceWarningUp", i_args);
        }
    }
}
