/*
 * Adds sharing a resource to a class circle, a second package-resource loader that also fills icon
 * fields, and a lookup from file extension to a local icon path. SendRes_ToClass builds a
 * form-encoded body from LoginInfo session data, the chosen class and a ResourseInfo. Before
 * posting, it fetches grade, course and version from RecDetailClass and stops if that lookup
 * returns nothing. loadResourse_2 sends the same request as loadResourse, then calls loadImage for
 * each item, so each item's ImageUrl depends only on its extension.
 */
using zalveza.mycontrol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO.Compression;
using bbtPublic;
using System.Drawing.Imaging;

namespace zalveza.PublicClass
{
    partial class ResourseHelper
    {
        /// <summary>
        /// Numbers four directory kinds from 0 to 3. The names match the local directory arrays in
        /// the list methods of this class.
        /// </summary>
        public enum CloudResType
        {
            video_directory = 0,
            picture_directory = 1,
            file_directory = 2,
            other_directory = 3
        }
        /// <summary>
        /// 将资源分享到班级圈
        /// </summary>
        /// <returns></returns>
        public static bool SendRes_ToClass(string classID, string gradeID, string gradeName, string className, ResourseInfo resInfo, ref string strRmess)
        {
            // Posts resInfo to the class circle and reports the outcome through strRmess, which is
            // set on every path that returns. Exceptions from the detail lookup or from parsing
            // are not caught.
            ServerHelper serverHelper = new ServerHelper();

            string sendData = "userAccount=" + LoginInfo.userInfo["userAccount"].ToString();
            sendData += "&userId=" + LoginInfo.userInfo["userId"].ToString();
            // Free-text fields and urls are URL-encoded as UTF-8. Ids, codes, extension and size
            // are appended unencoded, so they must not contain '&' or '='.
            sendData += "&userName=" + System.Web.HttpUtility.UrlEncode(LoginInfo.userInfo["userName"].ToString(), System.Text.Encoding.UTF8);
            sendData += "&custId=" + LoginInfo.userInfo["custId"].ToString();
            sendData += "&custName=" + System.Web.HttpUtility.UrlEncode(LoginInfo.userInfo["custName"].ToString(), System.Text.Encoding.UTF8);
            sendData += "&courseListId=" + LoginInfo.CourseInfo["articleId"].ToString();
            sendData += "&courseListName=" + System.Web.HttpUtility.UrlEncode(LoginInfo.CourseInfo["articleName"].ToString(), System.Text.Encoding.UTF8);
            sendData += "&classId=" + classID;
            sendData += "&recommendGradeId=" + gradeID;
            sendData += "&recommendGrade=" + System.Web.HttpUtility.UrlEncode(gradeName, System.Text.Encoding.UTF8);
            // recommendClassId comes from PersonalityClass.ClassCircleID, while the classID
            // parameter is sent as classId.
            sendData += "&recommendClassId=" + PersonalityClass.ClassCircleID;
            sendData += "&recommendClass=" + System.Web.HttpUtility.UrlEncode(className, System.Text.Encoding.UTF8);

            sendData += "&resourceId=" + resInfo.jjyResId;

            // The name is sent without its extension, so "lesson.pptx" becomes "lesson". The
            // extension goes separately in extensionName.
            sendData += "&resourceName=" + System.Web.HttpUtility.UrlEncode(System.IO.Path.GetFileNameWithoutExtension(resInfo.resName), System.Text.Encoding.UTF8);
            sendData += "&extensionName=" + resInfo.resExt;
            sendData += "&resourceSize=" + resInfo.resSize;
            sendData += "&url=" + System.Web.HttpUtility.UrlEncode(resInfo.FileUrl, System.Text.Encoding.UTF8);
            sendData += "&type=" + resInfo.resType;
            sendData += "&pic_url=" + System.Web.HttpUtility.UrlEncode(resInfo.ImageUrl, System.Text.Encoding.UTF8);
            sendData += "&dataSource=" + resInfo.DataSources;
            sendData += "&resourceFrom=" + resInfo.resourceFrom;
            sendData += "&provinceName=" + System.Web.HttpUtility.UrlEncode(LoginInfo.userInfo["proviceName"].ToString().Trim(), System.Text.Encoding.UTF8);
            sendData += "&provinceCode=" + LoginInfo.userInfo["proviceCode"].ToString().Trim();
            // The location codes are trimmed and sent unencoded, while the location names are
            // trimmed and UTF-8 URL-encoded.
            sendData += "&cityCode=" + LoginInfo.userInfo["cityCode"].ToString().Trim();
            sendData += "&cityName=" + System.Web.HttpUtility.UrlEncode(LoginInfo.userInfo["cityName"].ToString().Trim(), System.Text.Encoding.UTF8);
            sendData += "&countryName=" + System.Web.HttpUtility.UrlEncode(LoginInfo.userInfo["countryName"].ToString().Trim(), System.Text.Encoding.UTF8);
            sendData += "&countryCode=" + LoginInfo.userInfo["countryCode"].ToString().Trim();

            JObject DicTat = new JObject();
            // Only a DataSources value of exactly "yunpan" uses the disk-detail lookup. Every
            // other value, including null, uses the general resource lookup. Both are keyed by
            // jjyResId and resourceFrom.
            if (resInfo.DataSources == "yunpan")
            {
                DicTat = RecDetailClass.Get_DiskDetail(resInfo.jjyResId, resInfo.resourceFrom);
            }
            else
            {
                DicTat = RecDetailClass.Get_ResDetail(resInfo.jjyResId, resInfo.resourceFrom);
            }
            // A null or empty detail object stops the share before anything is posted. If the
            // object lacks GradeId, CourseId or VersionId, the ToString call throws.
            if (DicTat != null && DicTat.Count > 0)
            {
                sendData += "&gradeId=" + DicTat["GradeId"].ToString().Trim();
                sendData += "&courseId=" + DicTat["CourseId"].ToString().Trim();
                sendData += "&versionId=" + DicTat["VersionId"].ToString().Trim();
            }

            else
            {
                strRmess = "获取资源数据失败，请稍后重试";
                return false;
            }


            // The body goes through PostData_test, like the other form-encoded calls, and the
            // reply is read by its "code" and "msg" fields.
            string json = serverHelper.PostData_test(ServerConfig.SERVER_SHARE_RES_2, sendData);


            // An empty reply or "01" is treated as a network failure. On a non-"200" code, the
            // server's msg becomes the message.
            if (string.IsNullOrEmpty(json) || json == "01")
            {
                strRmess = "网络不畅，请稍后重试";
                return false;
            }

            object obj = JsonConvert.DeserializeObject(json);
            JObject jsonObject = JObject.Parse(json);
            // A missing "code" field throws here and reaches the caller, because this method has
            // no try/catch.
            string status = jsonObject["code"].ToString();
            if ("200".Equals(status.Trim()))
            {
                strRmess = "分享到班级圈成功";
                return true;
            }
            else
            {
                strRmess = jsonObject["msg"].ToString();
                return false;
            }
        }

        /// <summary>
        /// Sends the same request as loadResourse. It also fills ImageUrl_2 from "icoUrl" and
        /// ImageUrl with a local icon path, but it leaves DataSources and resourceFrom unset.
        /// </summary>
        public static List<ResourseInfo> loadResourse_2(string packageId, string resType)
        {
            List<ResourseInfo> resInfoList = new List<ResourseInfo>();
            ServerHelper httpget = new ServerHelper();
            StringBuilder sb = new StringBuilder();
            sb.Append("packageId=" + packageId);
            sb.Append("&resType=" + resType);
            sb.Append("&userAccount=" + LoginInfo.UserId);
            string json = httpget.PostData_test(ServerConfig.PackResList_URL, sb.ToString());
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
                        resInfo.resId = item["packageResId"].ToString();
                        resInfo.jjyResId = item["jyyResId"].ToString();
                        // Every item must carry "icoUrl". A missing field makes ToString throw and
                        // aborts the whole load.
                        resInfo.ImageUrl_2 = item["icoUrl"].ToString();
                        // The icon is chosen from extName alone. For example, "PPTX" lower-cases
                        // to "pptx" and maps to the ppt-x.png path.
                        resInfo.ImageUrl = loadImage(resInfo.resExt);
                        resInfo.CreateTime = Convert.ToDateTime(item["createTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                        resInfoList.Add(resInfo);
                    }
                }
            }
            return resInfoList;

        }
        /// <summary>
        /// Maps a file extension, given without its dot, to an icon path under the application base
        /// directory. The match is case-insensitive.
        /// </summary>
        public static string loadImage(string strResExt)
        {
            string imgPath = "";
            // A null extension throws here. An extension with a leading dot, such as ".pdf",
            // matches no case and falls through to the default icon.
            switch (strResExt.ToString().ToLower())
            {
                case "doc":
                case "docx":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "/skin/FileType/word-x.png";

                    break;
                case "ppt":
                case "pptx":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "/skin/FileType/ppt-x.png";

                    break;
                case "xls":
                case "xlsx":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "/skin/FileType/excel-x.png";

                    break;
                case "pdf":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "/skin/beike/PDF.png";

                    break;
                case "png":
                case "jpg":
                case "jpeg":
                case "gif":
                case "bmp":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "/skin/FileType/tp.png";

                    break;
                case "flv":
                case "swf":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "/skin/FileType/swf-x.png";

                    break;
                case "mp3":
                case "wma":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "skin/FileType/audio-x.png";

                    break;
                case "mp4":
                case "mpg":
                // "wav" is grouped with the video formats, so it gets the video icon, not the
                // audio one.
                case "wav":
                case "3gp":
                case "wmv":
                case "rm":
                case "asf":
                case "avi":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "skin/FileType/video-x.png";

                    break;
                // Archive extensions use an icon from the skin/beike folder rather than
                // skin/FileType.
                case "rar":
                case "zip":
                    imgPath = AppDomain.CurrentDomain.BaseDirectory + "skin/beike/ysb.png";
                    break;
                case "txt": imgPath = System.AppDomain.CurrentDomain.BaseDirectory + "skin/FileType/txt-x.png"; break;
                // Any unlisted extension, including an empty string, gets this default icon, so
                // the method never returns an empty path.
                default: imgPath = System.AppDomain.CurrentDomain.BaseDirectory + "skin/beike/wbt-1.png"; break;

            }
            return imgPath;
        }
    }
}
