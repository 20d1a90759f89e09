using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;
using zalveza.PublicClass;

namespace zalveza.beike
{
    /// <summary>
    /// Homework (作业) editor of the current package: empty for a new homework, or the homework
    /// resInfo; DialogResult true when it was saved.
    /// </summary>
    public partial class Homework : Window
    {
        private ResourseInfo resInfo;

        public Homework()
        {
            InitializeComponent();
            AddCard(new ResourseInfo());
        }

        public Homework(ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
            tbTitle.Text = resInfo.resName;
            tbContent.Text = resInfo.toopTip;
            string json = new ServerHelper().PostData_test(ServerConfig.GetHomeworkDetail_URL, "workPackageId=" + resInfo.resId);
            JObject jo = json == "01" ? null : JObject.Parse(json);
            if (jo != null && "200".Equals(jo["code"].ToString().Trim()) && jo["result"] is JArray)
            {
                foreach (JObject detail in (JArray)jo["result"])
                {
                    ResourseInfo card = new ResourseInfo();
                    card.resId = detail["WORKDETAIL_ID"].ToString();
                    card.resName = detail["WORK_TITLE"].ToString();
                    card.toopTip = detail["WORK_CONTENT"].ToString();
                    AddCard(card);
                }
            }
            // A homework sent to a class is only shown (查看).
            if (resInfo.isSent == "1")
            {
                btnAdd.Visibility = btnSave.Visibility = Visibility.Collapsed;
                tbTitle.IsReadOnly = tbContent.IsReadOnly = true;
            }
        }

        private void AddCard(ResourseInfo card)
        {
            HomeworkControl hw = new HomeworkControl((panelWork.Children.Count + 1).ToString(), card);
            hw.Height = 160;
            hw.btnDelete.Click += delegate { panelWork.Children.Remove(hw); };
            panelWork.Children.Add(hw);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddCard(new ResourseInfo());
        }

        /// <summary>
        /// SaveHomework (the homework and its questions), then the new attachments of each question:
        /// FileUploader + AddPackRes_URL with packageId = the question's WORKDETAIL_ID, resType 12.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (tbTitle.Text.Trim() == "")
            {
                Alert.Show("请输入作业标题！", this);
                return;
            }
            List<HomeworkControl> cards = panelWork.Children.OfType<HomeworkControl>().ToList();
            JArray details = new JArray();
            foreach (HomeworkControl card in cards)
                details.Add(new JObject { ["workdetailId"] = card.resInfo.resId ?? "", ["workTitle"] = card.WorkType, ["workContent"] = card.tbContent.Text });
            Json json = new Json();
            json.Add("workId", resInfo == null ? "" : resInfo.resId);
            json.Add("packageId", BBTPublic.PackID);
            json.Add("userAccount", LoginInfo.UserId);
            json.Add("workTitle", tbTitle.Text.Trim());
            json.Add("workContent", tbContent.Text);
            json.Add("details", details);
            string result = new ServerHelper().PostData(ServerConfig.ServerAddress + "/SaveHomework", json);
            JObject jo = result == "01" ? null : JObject.Parse(result);
            if (jo == null || !"200".Equals(jo["code"].ToString().Trim()))
            {
                Alert.Show("保存作业失败，请重试！", this);
                return;
            }
            JArray saved = (JArray)jo["result"]["details"];
            bool filesSaved = true;
            for (int i = 0; i < cards.Count; i++)
                foreach (ResourseInfo file in cards[i].Files.Where(f => string.IsNullOrEmpty(f.resId)))
                    filesSaved &= UploadFile(file, saved[i]["WORKDETAIL_ID"].ToString());
            if (!filesSaved)
                Alert.Show("部分附件上传失败！", this);
            DialogResult = true;
        }

        private bool UploadFile(ResourseInfo file, string detailId)
        {
            try
            {
                byte[] answer;
                if (!FileUploader.upload(file.LocalPath, file.resName + "." + file.resExt, "12", "1", out answer))
                    return false;
                JObject up = JObject.Parse(Encoding.UTF8.GetString(answer));
                // The name with its extension, as the resources opened in TeachMain carry it (TaskViewer.OpenAttachment).
                string form = "packageId=" + detailId + "&jyyResId=" + up["resourceId"] + "&resName=" + up["resName"] + "." + up["extensionName"] + "&resSize=" + up["size"]
                    + "&resType=12&downloadUrl=" + up["url"] + "&extName=" + up["extensionName"] + "&icoUrl=" + up["iconUrl"]
                    + "&userAccount=" + LoginInfo.UserId + "&resourceFrom=1";
                string result = new ServerHelper().PostData_test(ServerConfig.AddPackRes_URL, form);
                return result != "01" && "200".Equals(JObject.Parse(result)["code"].ToString().Trim());
            }
            catch (System.Exception ex)
            {
                new LogText(System.DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter(ex);
                return false;
            }
        }
    }
}
