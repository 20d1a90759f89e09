using System;
using System.Reflection;
using Seldalio.Common.Tool;
namespace Seldalio.Campus.Protocol.Wes
{
    /// <summary>
    /// 动态调用不同的客户方法
    /// </summary>
    public class wbase
    {

        public string url = ""; 
        public string name = ""; 

        public wbase()
        {
            // The runtime type's class name chooses both the DLL file and the type that RunMethod
            // loads.
            name =  Str.GetClassName(this.GetType().ToString());
        }

        public object RunMethod(string MethodName, object[] i_args)
        {
           
            // Loads name + ".dll" by path and needs a type "Seldalio." + name with a public method
            // MethodName and a parameterless constructor.
            Assembly ass = Assembly.LoadFrom(name+".dll");
            Type c = ass.GetType("Seldalio."+name);


            object o = Activator.CreateInstance(c);
            MethodInfo m = c.GetMethod(MethodName);

            //o是实例对象 m是方法 i_args是参数
            object t = (object)m.Invoke(o, i_args);
            return t;
        }

        
    }
}
