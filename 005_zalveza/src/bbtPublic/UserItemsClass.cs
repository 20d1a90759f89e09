using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace bbtPublic
{
    /// <summary>The paid items (features) of the logged-in user.</summary>
    public static class UserItemsClass
    {
        /// <summary>Item of the guided-learning (导学) and exercise packages.</summary>
        public const string LearnersDong = "LearnersDong";
        /// <summary>Item of the pad interaction (homework to the pads).</summary>
        public const string PadHuDong = "PadHuDong";

        private static List<string> items = new List<string>();

        /// <summary>Loads the user's items from the platform (ServerAddress + "/GetUserItems", answer result [{itemCode}]); none on failure.</summary>
        public static void GetUserItems(string userId)
        {
            items = new List<string>();
            string text = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/GetUserItems", ServerHelper.Form("userAccount", userId));
            try
            {
                JObject jo = JObject.Parse(text);
                if ((string)jo["code"] == "200")
                {
                    items = jo["result"].Select(i => (string)i["itemCode"]).ToList();
                }
            }
            catch (Exception ex)
            {
                new LogText(DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter(ex, "GetUserItems: " + text);
            }
        }

        public static bool IsItemsHave(string item)
        {
            return items.Contains(item);
        }
    }
}
