/*
 * Fetches the logged-in user's record, classes and courses from the platform and copies them into
 * LoginInfo's static fields. Any failure is written to the day's log with the server's raw answer
 * and returns false.
 */
using System;
using Newtonsoft.Json.Linq;

namespace bbtPublic
{
    public static class PublicClass
    {
        /// <summary>
        /// Loads the logged-in user's record, classes and courses into LoginInfo (ServerAddress +
        /// "/Get_LoginInfo", form userAccount; answer result {userInfo, eduConfList, classList}); the
        /// first course becomes the chosen one. False on failure.
        /// </summary>
        public static bool Get_LoginInfo()
        {
            string text = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/Get_LoginInfo", ServerHelper.Form("userAccount", UserAuth.UserId));
            try
            {
                JObject jo = JObject.Parse(text);
                // Any code other than "200", including a missing one, counts as a refusal.
                if ((string)jo["code"] != "200")
                {
                    new LogText(DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter("Get_LoginInfo: " + text);
                    return false;
                }
                JObject result = (JObject)jo["result"];
                LoginInfo.userInfo = (JObject)result["userInfo"];
                // A missing list becomes empty, so the Count check below works; with no courses,
                // CourseInfo and volumeId end up null.
                LoginInfo.eduConfList = result["eduConfList"] as JArray ?? new JArray();
                LoginInfo.classList = result["classList"] as JArray ?? new JArray();
                // UserId is overwritten with the account from the server's record, not kept as the
                // one sent.
                LoginInfo.UserId = (string)LoginInfo.userInfo["userAccount"];
                LoginInfo.UserName = (string)LoginInfo.userInfo["userName"];
                LoginInfo.schoolId = (string)LoginInfo.userInfo["custId"];
                LoginInfo.provinceCode = (string)LoginInfo.userInfo["proviceCode"];
                LoginInfo.CourseInfo = LoginInfo.eduConfList.Count > 0 ? (JObject)LoginInfo.eduConfList[0] : null;
                LoginInfo.volumeId = LoginInfo.CourseInfo == null ? null : (string)LoginInfo.CourseInfo["volumeId"];
                return true;
            }
            catch (Exception ex)
            {
                // A malformed answer, or a result without userInfo, throws and ends here.
                new LogText(DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter(ex, "Get_LoginInfo: " + text);
                return false;
            }
        }
    }
}
