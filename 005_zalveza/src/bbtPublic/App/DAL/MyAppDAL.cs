using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using zalveza.Utils;

namespace bbtPublic.App.DAL
{
    /// <summary>The toolbox's programs: the platform's list and the local record of them (SQLite table MyApp).</summary>
    public static class MyAppDAL
    {
        private static readonly PropertyInfo[] fields = typeof(MyApp).GetProperties();

        /// <summary>Folder the tool programs are installed in (Tools\ under the application folder).</summary>
        public static string AppInstalPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory + "Tools\\"; }
        }

        /// <summary>Creates the table MyApp (one text column per MyApp field, keyed by plugAppid).</summary>
        public static void InitTable()
        {
            SQLiteHelper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS MyApp (" +
                string.Join(", ", fields.Select(f => f.Name + (f.Name == "plugAppid" ? " TEXT PRIMARY KEY" : " TEXT"))) + ")");
        }

        /// <summary>Records a program; an existing record of the same plugAppid is kept (replace false) or replaced.</summary>
        public static void Save(MyApp app, bool replace)
        {
            SQLiteHelper.ExecuteNonQuery("INSERT OR " + (replace ? "REPLACE" : "IGNORE") + " INTO MyApp (" + string.Join(", ", fields.Select(f => f.Name)) +
                ") VALUES (" + string.Join(", ", fields.Select((f, i) => "@p" + i)) + ")", fields.Select(f => f.GetValue(app)).ToArray());
        }

        /// <summary>The recorded programs.</summary>
        public static List<MyApp> GetList()
        {
            List<MyApp> list = new List<MyApp>();
            foreach (DataRow row in SQLiteHelper.Query("SELECT * FROM MyApp").Rows)
            {
                MyApp app = new MyApp();
                foreach (PropertyInfo f in fields)
                {
                    f.SetValue(app, row[f.Name] as string);
                }
                list.Add(app);
            }
            return list;
        }

        /// <summary>The platform's tool list (ServerConfig.SERVER_getToolmainList, result[]); empty when it cannot be read.</summary>
        public static List<MyApp> ServerList()
        {
            List<MyApp> list = new List<MyApp>();
            string text = new ServerHelper().GetData(ServerConfig.SERVER_getToolmainList);
            if (text == "01")
            {
                return list;
            }
            JObject jo = JObject.Parse(text);
            if ((string)jo["code"] == "200" && jo["result"] is JArray)
            {
                foreach (JObject item in jo["result"])
                {
                    MyApp app = new MyApp();
                    foreach (PropertyInfo f in fields)
                    {
                        // the list spells some names in another case (plugExename, intRoduction)
                        f.SetValue(app, (string)item.GetValue(f.Name, StringComparison.OrdinalIgnoreCase) ?? "");
                    }
                    list.Add(app);
                }
            }
            return list;
        }
    }
}
