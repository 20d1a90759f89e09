/*
 * Wraps calls to a remote resource service for the logged-in user: liking a resource, listing the
 * user's saved resources, checking whether a resource is in that list, checking download
 * permission, loading a package's resources, reading cloud-disk resources and adding a resource to
 * the user's list. Each method builds its request from session data in LoginInfo and constants in
 * BBTPublic and ServerConfig, posts it through a fresh ServerHelper, and reads the reply with
 * Newtonsoft's JObject. JSON-body calls use PostData and treat a "Status" of "0" as success.
 * Form-encoded calls use PostData_test and treat a "code" of "200" as success. An empty reply or
 * the literal "01" ends every call before any parsing.
 */
using zalveza.mycontrol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO.Compression;
using bbtPublic;
using System.Drawing.Imaging;

namespace zalveza.PublicClass
{
    partial class ResourseHelper
    {

        #region
        //点赞
        public static void addPraise(ResourseInfo resInfo)
        {

            // Sends a like for resInfo. Nothing is returned, so callers learn the outcome only
            // through resInfo.likeCount and the message box shown here.
            ServerHelper serverHelper = new ServerHelper();
            Json jsonObj = new Json();
            // StreamingNo and TimeStamp are both read from the local clock at call time, so two
            // likes sent within the same second carry the same StreamingNo.
            jsonObj.Add("StreamingNo", 
            DateTime.Now.ToString("yyyyMMddhhmmss"));
            jsonObj.Add("TimeStamp", 
            DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
           
            #region 分享

            // Unlike the other JSON requests in this class, the resource fields sit at the top
            // level of the body rather than inside a nested "Params" object.
            jsonObj.Add("AppId", BBTPublic.APPID_2);
            jsonObj.Add("Source", BBTPublic.APPID_Type);
            jsonObj.Add("ResourceId", resInfo.resId);
            jsonObj.Add("ResourceName", resInfo.resName);
            jsonObj.Add("Tnum", "0");
            jsonObj.Add("PraiseUserAccount", LoginInfo.UserId);
            jsonObj.Add("ExtensionName", resInfo.resExt);
            jsonObj.Add("ResourceSize", resInfo.resSize);
         
                string url1 = "";
                // Only a resourceFrom of exactly "0" uses SERVER_addPraise. Any other value,
                // including null or an empty string, goes to SERVER_addPraise_2.
                if (resInfo.resourceFrom == "0")
                {
                    url1 = ServerConfig.SERVER_addPraise;
                }
                else 
                {
                    url1 = ServerConfig.SERVER_addPraise_2;
                }

                string json1 = serverHelper.PostData(url1, jsonObj);

                // A failed request returns silently: no dialog is shown and likeCount keeps its
                // old value.
                if (string.IsNullOrEmpty(json1))
                {
                    return;
                }
                if (json1 == "01")
                {
                    return;
                }
                #endregion

                object obj1 = JsonConvert.DeserializeObject(json1);
                // There is no try/catch here, so a reply that is not a JSON object makes Parse
                // throw to the caller. If the "Status" key is missing, the indexer returns null
                // and the ToString on the next line throws.
                JObject jsonObject1 = JObject.Parse(json1);
                string status1 = jsonObject1["Status"].ToString();
                JArray jsonToJarray1 = new JArray();
                // The status is trimmed before the comparison, so " 0" also counts as success. On
                // success the stored count is parsed, incremented and written back as a string:
                // "12" becomes "13", and a null count becomes "1" because Convert.ToInt32(null) is
                // 0. A non-numeric count throws FormatException.
                if ("0".Equals(status1.Trim()))
                {  /////判断接口返回的状态
                   // 赞 +1

                    resInfo.likeCount = (Convert.ToInt32(resInfo.likeCount) + 1).ToString();
                
                   MsgBoxEx msgd = new MsgBoxEx(1, "点赞成功");
                   msgd.Show();

                }
                else
                {
                    // Any status other than "0" shows a generic retry message. The server's own
                    // text is not shown.
                    MsgBoxEx msge = new MsgBoxEx(1, "操作失败，请重试!");
                    msge.Show();
                }
                return;

        }
         /// <summary>
        /// 返回文件夹资源列表
        /// </summary>
        /// <param name="courseId"></param>
        /// <returns></returns>
        public static JArray getMyRes(string courseId)
        {
            // Returns the user's resources for courseListId = courseId, scoped by the version,
            // grade and course currently held in LoginInfo.CourseInfo. On an empty reply, "01" or
            // a non-"0" status, the result is an empty JArray, never null.
            JArray resArr = new JArray();               

            JArray video_directory = new JArray();
            JArray picture_directory = new JArray();
            JArray file_directory = new JArray();
            JArray other_directory = new JArray();
            JArray other_resArr = new JArray();

            ServerHelper serverHelper = new ServerHelper();

            string temp = "";
            Json jsonObj = new Json();
            jsonObj.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            jsonObj.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            Json jsonObj2 = new Json();
            string versionId = LoginInfo.CourseInfo["versionId"].ToString();
            jsonObj2.Add("versionId", LoginInfo.CourseInfo["versionId"].ToString());
            jsonObj2.Add("gradeId", LoginInfo.CourseInfo["gradeId"].ToString());
            jsonObj2.Add("courseId", LoginInfo.CourseInfo["courseId"].ToString());
            jsonObj2.Add("courseListId", courseId);
            // resourceType packs several type codes separated by '|'. The same list is sent by
            // ResExist(resId), while ResExist(resId, flag) puts the caller's flag in this slot.
            jsonObj2.Add("resourceType", "2|1|3|4|9|12");
            jsonObj2.Add("userId", LoginInfo.userInfo["userId"].ToString());
            jsonObj2.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString());
            jsonObj2.Add("custId", LoginInfo.schoolId);
            jsonObj2.Add("provinceCode", LoginInfo.provinceCode);
            // Only page 1 with at most 1000 entries is requested. Entries beyond that are not
            // fetched by this method.
            jsonObj2.Add("limit", "1000");//
            jsonObj2.Add("pageNum", 1);//
            jsonObj2.Add("isCountSize", "1");
            #region 分享

            jsonObj2.Add("AppId", BBTPublic.APPID_2);
            jsonObj2.Add("Source", BBTPublic.APPID_Type);
            // The query goes under "Params", and AppId and Source are repeated at the top level of
            // the envelope.
            jsonObj.Add("Params", jsonObj2);
            jsonObj.Add("AppId", BBTPublic.APPID_2);
            jsonObj.Add("Source", BBTPublic.APPID_Type);
            string a = jsonObj.Value;
            #endregion

            // This is the same endpoint that both ResExist overloads query. Its reply items carry
            // the "ResId" field that those overloads compare.
            string json = serverHelper.PostData(ServerConfig.SERVER_GET_MY_RES_URL, jsonObj);
          
            if (string.IsNullOrEmpty(json))
            {
                return resArr;
            }
            if (json == "01")
            {
                return resArr;
            }

            object obj = JsonConvert.DeserializeObject(json);
            JObject jsonObject = JObject.Parse(json);
            string status = jsonObject["Status"].ToString();
            JArray jsonToJarray = new JArray();
            if ("0".Equals(status.Trim()))
            {
                // If "Result" is absent, the cast yields null and the foreach below throws. If
                // "Result" is present but not an array, the cast itself throws.
                jsonToJarray = (JArray)jsonObject["Result"];
            }

            // Items are appended in server order. Each element must be a JSON object, or the
            // JObject cast in the foreach throws InvalidCastException.
            foreach (JObject item in jsonToJarray)
            {
                resArr.Add(item);
            }
            foreach (JObject item in video_directory)
            {
                resArr.Add(item);
            }
            foreach (JObject item in picture_directory)
            {
                resArr.Add(item);
            }
            foreach (JObject item in file_directory)
            {
                resArr.Add(item);
            }
            foreach (JObject item in other_directory)
            {
                resArr.Add(item);
            }

            return resArr;
        }
        /// <summary>
        /// 检查某一资源是否在我的资源内（用于收藏页面）
        /// </summary>
        /// <param name="resId">资源ID</param>
        /// <param name="flag">资源类型</param>
        /// <returns></returns>
        public static bool ResExist(string resId, string flag)
        {
            // Runs the getMyRes query with different parameters: the course list id comes from
            // CourseInfo["articleId"], resourceType is the caller's flag, and resName is sent
            // empty. It then reports whether any returned item's ResId equals resId.
            JArray video_directory = new JArray();
            JArray picture_directory = new JArray();
            JArray file_directory = new JArray();
            JArray other_directory = new JArray();
            JArray resArr = new JArray();
            ServerHelper serverHelper = new ServerHelper();
            Json jsonObj = new Json();
            jsonObj.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            jsonObj.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            Json jsonObj2 = new Json();
            string versionId = LoginInfo.CourseInfo["versionId"].ToString();
            jsonObj2.Add("versionId", LoginInfo.CourseInfo["versionId"].ToString());
            jsonObj2.Add("gradeId", LoginInfo.CourseInfo["gradeId"].ToString());
            jsonObj2.Add("courseId", LoginInfo.CourseInfo["courseId"].ToString());
            jsonObj2.Add("courseListId", LoginInfo.CourseInfo["articleId"].ToString());
            jsonObj2.Add("resourceType", flag);
            jsonObj2.Add("userId", LoginInfo.userInfo["userId"].ToString());
            jsonObj2.Add("custId", LoginInfo.schoolId);
            jsonObj2.Add("provinceCode", LoginInfo.provinceCode);
            jsonObj2.Add("limit", "1000");//
            jsonObj2.Add("pageNum", 1);//
            jsonObj2.Add("isCountSize", "1");
            jsonObj2.Add("resName", "");
            #region 分享
            jsonObj2.Add("AppId", BBTPublic.APPID_2);
            jsonObj2.Add("Source", BBTPublic.APPID_Type);
            jsonObj.Add("Params", jsonObj2);
            jsonObj.Add("AppId", BBTPublic.APPID_2);
            jsonObj.Add("Source", BBTPublic.APPID_Type);
            string a = jsonObj.Value;
            #endregion
            string json = serverHelper.PostData(ServerConfig.SERVER_GET_MY_RES_URL, jsonObj);
            // Every failure returns false, so a failed request cannot be told apart from a
            // resource that is absent.
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }
            if (json == "01")
            {
                return false;
            }


            object obj = JsonConvert.DeserializeObject(json);
            JObject jsonObject = JObject.Parse(json);
            string status = jsonObject["Status"].ToString();
            JArray jsonToJarray = new JArray();
            // When the status is not "0", resArr stays empty and the search below finds nothing.
            if ("0".Equals(status.Trim()))
            {
                resArr = (JArray)jsonObject["Result"];
            }
            JArray jsonToJarray2 = new JArray();
            if ("0".Equals(status.Trim()))
            {
                jsonToJarray2 = (JArray)jsonObject["Result"];
            }
            // The reply items are gathered into jsonToJarray, which is the array the search loop
            // scans.
            foreach (JObject item in resArr)
            {
                jsonToJarray.Add(item);
            }
            foreach (JObject item in video_directory)
            {
                jsonToJarray.Add(item);
            }
            foreach (JObject item in picture_directory)
            {
                jsonToJarray.Add(item);
            }
            foreach (JObject item in file_directory)
            {
                jsonToJarray.Add(item);
            }
            foreach (JObject item in other_directory)
            {
                jsonToJarray.Add(item);
            }
            bool blExist = false;
            // The comparison is ordinal and case-sensitive, and the loop stops at the first match.
            // For example, with items whose ResId values are "a1" and "b2", resId "b2" returns
            // true on the second item. An item without "ResId" throws on ToString.
            foreach (JObject item in jsonToJarray)
            {
                if (item["ResId"].ToString().Equals(resId))
                {
                    blExist = true;
                    break;
                }
            }
            return blExist;
        }
        /// <summary>
        /// 检查资源是否可下载
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="strMess"></param>
        /// <returns></returns>
        public static bool ResDownCheck(string resId, ref string strMess)
        {
            // Asks the server whether the current user may download resId, sending a fixed
            // downCount of 50. Returns true only when the reply's "code" trims to "200".
            try
            {
                string url1 = ServerConfig.SERVER_getDownloadTimes;
                StringBuilder sb1 = new StringBuilder();
                // The values are appended without URL encoding, so UserId and resId must not
                // contain '&' or '='.
                sb1.Append("userAccount=" + LoginInfo.UserId);
                sb1.Append("&resId=" + resId);
                sb1.Append("&downCount=" + 50);
                
                ServerHelper httpget1 = new ServerHelper();
                string json1 = httpget1.PostData_test(url1, sb1.ToString());
             
                // strMess is written only on the false paths. When true is returned, it keeps
                // whatever the caller passed in.
                if (string.IsNullOrEmpty(json1))
                {
                    strMess = "网络连接不畅，请稍后再试!";
                    return false;
                }
                if (json1 == "01")
                {
                    strMess = "网络连接不畅，请稍后再试!";
                    return false;
                }
                object obj1 = JsonConvert.DeserializeObject(json1);
                JObject jsonObject1 = JObject.Parse(json1);
                string status1 = jsonObject1["code"].ToString();
                JArray jsonToJarray1 = new JArray();
                if ("200".Equals(status1.Trim()))
                {  /////判断接口返回的状态
                    return true;
                }
                else
                {
                    // On any code other than "200", the server's "msg" is returned to the caller
                    // unchanged.
                    strMess = jsonObject1["msg"].ToString();
                    return false;
                }
            }
            catch
            {
                // Every exception, including a malformed reply or a missing "code" or "msg" field,
                // is reported to the user as a network problem.
                strMess = "网络连接不畅，请稍后再试!";
                return false;
            }
        }

        /// <summary>
        /// Loads a package's resources of resType as ResourseInfo objects. The request is
        /// form-encoded, and the reply uses lower-case "code" and "result" rather than the "Status"
        /// and "Result" used by the JSON calls.
        /// </summary>
        public static List<ResourseInfo> loadResourse(string packageId, string resType)
        {
            List<ResourseInfo> resInfoList = new List<ResourseInfo>();
            ServerHelper httpget = new ServerHelper();
            StringBuilder sb = new StringBuilder();
            sb.Append("packageId=" + packageId);
            sb.Append("&resType=" + resType);
            sb.Append("&userAccount=" + LoginInfo.UserId);
            string json = httpget.PostData_test(ServerConfig.PackResList_URL, sb.ToString());
            // On failure the method returns an empty list, never null.
            if (string.IsNullOrEmpty(json) || json == "01")
            {
                return resInfoList;
            }
            object obj = JsonConvert.DeserializeObject(json);
            JObject jsonObject = JObject.Parse(json);
            string status = jsonObject["code"].ToString();
            if ("200".Equals(status.Trim()))
            {
                JArray jsonToJarray = (JArray)jsonObject["result"];
                // A reply with code "200" but no "result" array yields an empty list rather than
                // an exception.
                if (jsonToJarray != null)
                {
                    foreach (JObject item in jsonToJarray)
                    {
                        ResourseInfo resInfo = new ResourseInfo();
                        resInfo.resName = item["resName"].ToString();
                        resInfo.resExt = item["extName"].ToString();
                        resInfo.FileUrl = item["downloadUrl"].ToString();
                        resInfo.resType = item["resType"].ToString();
                        resInfo.resSize = item["resSize"].ToString();
                        // resId holds the package-level id, while jjyResId holds the reply's
                        // "jyyResId". SendRes_ToClass shares resources by jjyResId and uses it for
                        // the detail lookup.
                        resInfo.resId = item["packageResId"].ToString();
                        resInfo.jjyResId = item["jyyResId"].ToString();
                        // Both image fields are left empty here. loadResourse_2 fills them from
                        // "icoUrl" and loadImage instead.
                        resInfo.ImageUrl = "";
                        resInfo.ImageUrl_2 = "";

                        // createTime is parsed with Convert.ToDateTime and rewritten as
                        // year-month-day with a 24-hour hour and minute. An unparseable value
                        // throws and aborts the whole load, not just that item.
                        resInfo.CreateTime = Convert.ToDateTime(item["createTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                        resInfo.DataSources = item["dataSource"].ToString();
                        // resourceFrom is used later to choose the like endpoint in addPraise and
                        // is passed to the detail lookups in SendRes_ToClass.
                        resInfo.resourceFrom = item["resourceFrom"].ToString();//资源类型 
                        resInfoList.Add(resInfo);
                    }
                }
            }
            return resInfoList;

        }
        /// <summary>
        /// 获取云盘资源
        /// </summary>
        /// <param name="resType"></param>
        /// <returns></returns>
        public static JArray GetCloudsRes(string resType)
        {
            // Returns the cloud-disk "Result" array. Unlike getMyRes, it returns null on an empty
            // reply, "01" or a non-"0" status, so callers must check for null.
            ServerHelper serverHelper = new ServerHelper();

            Json jsonObj = new Json();
            jsonObj.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            jsonObj.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            Json jsonObj2 = new Json();
            // The parameter named resType is sent to the server as courseListId.
            jsonObj2.Add("courseListId", resType);//单节ID
            jsonObj2.Add("isCountSize", "1");
            jsonObj2.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString());
            // limit is sent as a number here, while the other requests send it as the string
            // "1000".
            jsonObj2.Add("limit", 1000);///////最大资源数
           

            jsonObj2.Add("AppId", BBTPublic.APPID_2);
            // Source is a fixed literal rather than BBTPublic.APPID_Type, and the envelope carries
            // no top-level AppId or Source.
            jsonObj2.Add("Source", "LuKe-PC");
          jsonObj.Add("Params", jsonObj2);

            string json = serverHelper.PostData(ServerConfig.SERVER_selectDisk, jsonObj);

            if (string.IsNullOrEmpty(json) || json == "01")
                return null;

            object obj1 = JsonConvert.DeserializeObject(json);
            JObject jsonObject = JObject.Parse(json);
            string status = jsonObject["Status"].ToString();
         
            if ("0".Equals(status.Trim()))
            {
                // If "Status" is "0" but "Result" is missing, the cast gives null, so a null
                // result can also mean success with no data.
                JArray jsonToJarray = (JArray)jsonObject["Result"];
                return jsonToJarray;
            }
            else
                return null;

        }

        /// <summary>
        /// 添加资源到我的资源
        /// </summary>
        /// <param name="resId">资源ID</param>
        /// <param name="resFrom">资源来源</param>
        /// <param name="resType">资源类型</param>
        /// <returns></returns>
        public static bool AddMyRes(string resId, string resFrom, string resType)
        {
            // Adds resId to the user's resources under the current course's articleId. Returns
            // true only when "Status" is exactly "0".
            string url = ServerConfig.SERVER_ADD_MYRES_URL;
            ServerHelper serverHelper = new ServerHelper();
            Json jsonObj = new Json();
            jsonObj.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            jsonObj.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            Json jsonObj2 = new Json();
            jsonObj2.Add("versionId", LoginInfo.CourseInfo["versionId"].ToString());
            jsonObj2.Add("gradeId", LoginInfo.CourseInfo["gradeId"].ToString());
            jsonObj2.Add("courseId", LoginInfo.CourseInfo["courseId"].ToString());
            jsonObj2.Add("articleId", LoginInfo.CourseInfo["articleId"].ToString());
            jsonObj2.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString());
            jsonObj2.Add("resId", resId);
            // The caller's resType is sent under the key "flag". addTo and checkState are fixed
            // values on every call.
            jsonObj2.Add("flag", resType);
            jsonObj2.Add("AppId", BBTPublic.APPID_2);
            jsonObj2.Add("Source", BBTPublic.APPID_Type);
            jsonObj2.Add("addTo", "0");
            jsonObj2.Add("resFrom", resFrom);
            jsonObj2.Add("checkState", "2");
            jsonObj.Add("Params", jsonObj2);
            jsonObj.Add("AppId", BBTPublic.APPID_2);
            jsonObj.Add("Source", BBTPublic.APPID_Type);

            string json = serverHelper.PostData(url, jsonObj);
            // An empty reply or "01" returns false without parsing anything.
            if (string.IsNullOrEmpty(json) || json == "01")
            {
                return false;
            }

            // A non-JSON reply makes Parse throw to the caller. Unlike the other checks in this
            // class, the status is not trimmed, so " 0" counts as failure.
            JObject jsonObject = JObject.Parse(json);
            string status = jsonObject["Status"].ToString();
            return status == "0";
        }

        /// <summary>
        /// 检查某一资源是否在我的资源内
        /// </summary>
        /// <param name="resId">资源ID</param>
        /// <returns></returns>
        public static bool ResExist(string resId)
        {
            // Runs the same query as getMyRes, except the course list id comes from
            // CourseInfo["articleId"] and the type list is fixed. Returns true as soon as one
            // item's ResId equals resId.
            ServerHelper serverHelper = new ServerHelper();
            Json jsonObj = new Json();
            jsonObj.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            jsonObj.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            Json jsonObj2 = new Json();
            jsonObj2.Add("versionId", LoginInfo.CourseInfo["versionId"].ToString());
            jsonObj2.Add("gradeId", LoginInfo.CourseInfo["gradeId"].ToString());
            jsonObj2.Add("courseId", LoginInfo.CourseInfo["courseId"].ToString());
            jsonObj2.Add("courseListId", LoginInfo.CourseInfo["articleId"].ToString());
            jsonObj2.Add("resourceType", "2|1|3|4|9|12");
            jsonObj2.Add("userId", LoginInfo.userInfo["userId"].ToString());
            jsonObj2.Add("custId", LoginInfo.schoolId);
            jsonObj2.Add("provinceCode", LoginInfo.provinceCode);
            jsonObj2.Add("limit", "1000");
            jsonObj2.Add("pageNum", 1);
            jsonObj2.Add("isCountSize", "1");
            jsonObj2.Add("resName", "");
            jsonObj2.Add("AppId", BBTPublic.APPID_2);
            jsonObj2.Add("Source", BBTPublic.APPID_Type);
            jsonObj.Add("Params", jsonObj2);
            jsonObj.Add("AppId", BBTPublic.APPID_2);
            jsonObj.Add("Source", BBTPublic.APPID_Type);

            string json = serverHelper.PostData(ServerConfig.SERVER_GET_MY_RES_URL, jsonObj);
            if (string.IsNullOrEmpty(json) || json == "01")
            {
                return false;
            }

            JObject jsonObject = JObject.Parse(json);
            string status = jsonObject["Status"].ToString();
            // A non-"0" status returns false, just like an empty reply, so a failed request reads
            // as "not present".
            if (!"0".Equals(status.Trim()))
            {
                return false;
            }
            // A missing "Result" makes the cast null and the foreach throws. The ResId comparison
            // is ordinal and case-sensitive.
            foreach (JObject item in (JArray)jsonObject["Result"])
            {
                if (item["ResId"].ToString().Equals(resId))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

    }
}
