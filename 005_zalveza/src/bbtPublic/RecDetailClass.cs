using System;
using Newtonsoft.Json.Linq;

namespace bbtPublic
{
    /// <summary>
    /// Details and download addresses of platform resources and cloud-disk files
    /// (ServerAddress + "/ResDetail", form resId, resourceFrom; answer {"code":"200","result":{...,"DownloadUrl"}}).
    /// </summary>
    public static class RecDetailClass
    {
        /// <summary>Detail record of a platform resource (GradeId, CourseId, VersionId ...); null on failure.</summary>
        public static JObject Get_ResDetail(string resId, string resourceFrom)
        {
            string message = "";
            return Detail(resId, resourceFrom, ref message);
        }

        /// <summary>Detail record of a cloud-disk file; null on failure.</summary>
        public static JObject Get_DiskDetail(string resId, string resourceFrom)
        {
            string message = "";
            return Detail(resId, resourceFrom, ref message);
        }

        /// <summary>Download address of a platform resource (it carries a query string); message gets the server's error text.</summary>
        public static string Get_ResFilePath(string resId, string resourceFrom, ref string message)
        {
            JObject detail = Detail(resId, resourceFrom, ref message);
            return detail == null ? "" : (string)detail["DownloadUrl"];
        }

        /// <summary>Download address of a cloud-disk file; message gets the server's error text.</summary>
        public static string Get_DiskFilePath(string resId, ref string message)
        {
            return Get_ResFilePath(resId, "", ref message);
        }

        private static JObject Detail(string resId, string resourceFrom, ref string message)
        {
            string text = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/ResDetail",
                ServerHelper.Form("resId", resId, "resourceFrom", resourceFrom, "userAccount", LoginInfo.UserId));
            if (text == "01")
            {
                message = "网络连接不畅，请稍后再试";
                return null;
            }
            try
            {
                JObject jo = JObject.Parse(text);
                if ((string)jo["code"] == "200")
                {
                    return jo["result"] as JObject;
                }
                message = (string)jo["msg"];
            }
            catch (Exception)
            {
                message = "获取资源信息失败";
            }
            return null;
        }
    }
}
