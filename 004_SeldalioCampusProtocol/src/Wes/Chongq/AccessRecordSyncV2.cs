/*
 * Calls the remote CardRecordSyncV2 method through the inherited RunMethod. Data is converted
 * between local model types and types in AccessRecordSyncV2.dll, which is loaded from file at
 * runtime. ConsArray builds that assembly's Seldalio.AccessRecord array from local AccessRecord
 * items to pass as an argument. ConsResult copies the returned object into a local
 * CardRecordSyncResult, matching properties by name.
 */
namespace Seldalio.Campus.Protocol.Wes.Chongq {
    using Seldalio.Campus.Protocol.Wes.Chongq.Mod;
    using System;
    using System.Reflection;
    using System.Collections.Generic;
    
    public class AccessRecordSyncV2 : wbase {
        
        public Seldalio.Campus.Protocol.Wes.Chongq.Mod.CardRecordSyncResult CardRecordSyncV2([System.Xml.Serialization.XmlIgnoreAttribute()] object[] i_args) {
            object results = this.RunMethod("CardRecordSyncV2", i_args);
            return this.ConsResult(results);
        }

        public CardRecordSyncResult ConsResult(object result)
        {
            CardRecordSyncResult cr = new CardRecordSyncResult();
            System.Reflection.Assembly a = System.Reflection.Assembly.LoadFrom("AccessRecordSyncV2.dll");
            // If the assembly has no such type, GetType returns null and the next line throws.
            Type logT = a.GetType("Seldalio.CardRecordSyncResult");

            System.Reflection.PropertyInfo[] ps = logT.GetProperties();
            foreach (System.Reflection.PropertyInfo p in ps)
            {
                switch (p.Name)
                {
                    case "ResultCode":
                        // ResultCode goes through ToString and int.Parse, so any value whose text
                        // is an integer is accepted; a null value throws.
                        cr.ResultCode = int.Parse(p.GetValue(result, null).ToString());
                        break;
                    case "ResultMsg":
                        cr.ResultMsg = (string)p.GetValue(result, null);
                        break;
                    case "TransactionID":
                        cr.TransactionID = (string)p.GetValue(result, null);
                        break;
                    case "TimeStamp":
                        cr.TimeStamp = (string)p.GetValue(result, null);
                        break;
                    // Properties with other names are ignored, and fields missing from the remote
                    // type keep their defaults in cr.
                    default: break;
                }


            }
            return cr;
        }

        public object ConsArray(List<AccessRecord> ar) {
            object result = new object();

            System.Reflection.Assembly a = System.Reflection.Assembly.LoadFrom("AccessRecordSyncV2.dll");

            Type logT = a.GetType("Seldalio.AccessRecord");

            // This first instance is replaced inside the loop. Only its type's properties list is
            // reused.
            object logobj = Activator.CreateInstance(logT);

            System.Reflection.PropertyInfo[] ps = logT.GetProperties();


            Type logtArraryType = a.GetType("Seldalio.AccessRecord[]");
            // CreateInstance calls the array type's constructor with ar.Count as the length, so an
            // empty list gives a zero-length array.
            result = logtArraryType.InvokeMember("Set", System.Reflection.BindingFlags.CreateInstance, null, result, new object[] { ar.Count });

            //配置 AccessRecord[] logs;
            for (int i = 0; i < ar.Count; i++)
            {
                AccessRecord ar1 = ar[i];
                // A fresh object for each item keeps the array elements from sharing one instance.
                logobj = Activator.CreateInstance(logT);

                foreach (System.Reflection.PropertyInfo p in ps)
                {
                    switch (p.Name)
                    {
                        case "DeviceID":
                            p.SetValue(logobj, ar1.DeviceID, null);
                            break;
                        case "CardID":
                            p.SetValue(logobj, ar1.CardID, null);
                            break;
                        case "CardTime":
                            p.SetValue(logobj, ar1.CardTime, null);
                            break;
                        case "CardType":
                            p.SetValue(logobj, ar1.CardType, null);
                            break;
                        default: break;
                    }


                }

                // SetValue is looked up with the element type and an index, then called to store
                // the record at position i.
                System.Reflection.MethodInfo status = logtArraryType.GetMethod("SetValue", new Type[2] { logT, typeof(int) });
                status.Invoke(result, new object[2] { logobj, i });
            }

            return result;

        }
    }
}
