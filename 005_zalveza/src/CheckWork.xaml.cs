using System.Linq;
using System.Windows;
using bbtPublic;
using Newtonsoft.Json.Linq;

namespace zalveza
{
    /// <summary>
    /// 检查作业: the answers of one homework that was sent to a class (BeikeMain's CheckHomeworkClick).
    /// </summary>
    public partial class CheckWork : Window
    {
        public CheckWork(string workId)
        {
            InitializeComponent();
            // Each class the homework went to, then its students with their hand-in.
            string json = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/GetHomeworkCheck", "workId=" + workId);
            JObject jo = json == "01" ? null : JObject.Parse(json);
            if (jo == null || !"200".Equals(jo["code"].ToString().Trim()))
            {
                lbResult.Items.Add("作业检查结果加载失败！");
                return;
            }
            foreach (JObject cls in (JArray)jo["result"])
            {
                JArray students = (JArray)cls["students"];
                lbResult.Items.Add(cls["className"] + "    发送时间：" + cls["sendTime"] + "    已交 " + students.Count(s => s["state"].ToString() == "1") + "/" + students.Count);
                foreach (JObject s in students)
                    lbResult.Items.Add("        " + s["userName"] + (s["state"].ToString() == "1" ? "    已交  " + s["submitTime"] + "    " + s["content"] : "    未交"));
            }
        }
    }
}
