using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using bbtPublic.App.DAL;

namespace bbtPublic
{
    public static class UpdateAppThread
    {
        /// <summary>
        /// Checks the installed tool programs for updates (thread body): a recorded program whose exe is
        /// installed and whose platform version is newer gets its updateFile (a zip) unpacked into its
        /// folder, and its record takes the new version.
        /// </summary>
        public static void start()
        {
            try
            {
                MyAppDAL.InitTable();
                List<MyApp> server = MyAppDAL.ServerList();
                foreach (MyApp local in MyAppDAL.GetList())
                {
                    MyApp latest = server.Find(a => a.plugAppid == local.plugAppid);
                    string folder = MyAppDAL.AppInstalPath + local.plugExePath;
                    Version now, next;
                    if (latest == null || string.IsNullOrEmpty(latest.updateFile) || !File.Exists(folder + "\\" + local.plugExeName + ".exe")
                        || !Version.TryParse(local.plugVersion, out now) || !Version.TryParse(latest.plugVersion, out next) || next <= now)
                    {
                        continue;
                    }
                    string zip = AppDomain.CurrentDomain.BaseDirectory + "updatefiles\\" + local.plugExeName + ".zip";
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(new Uri(new Uri(ServerConfig.ServerAddress + "/"), latest.updateFile), zip);
                    }
                    ZipHelper.UnZip(zip, folder);
                    File.Delete(zip);
                    MyAppDAL.Save(latest, true);
                }
            }
            catch (Exception ex)
            {
                new LogText(DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter(ex, "UpdateAppThread");
            }
        }
    }
}
