using System;
using System.Windows;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// Guided-learning (导学) editor: empty for a new item, or the item resInfo; DialogResult true
    /// when it was saved.
    /// </summary>
    public partial class Learners : Window
    {
        private ResourseInfo resInfo;

        public Learners()
        {
            InitializeComponent();
        }

        public Learners(ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
            tbTitle.Text = resInfo.resName;
            tbContent.Text = resInfo.toopTip;
            // An item sent to a class is only shown (查看).
            if (resInfo.isSent == "1")
            {
                tbTitle.IsReadOnly = tbContent.IsReadOnly = true;
                btnSave.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// SaveGuidance: a new item of the current package, or the changed item.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (tbTitle.Text.Trim() == "")
            {
                Alert.Show("请输入导学标题！", this);
                return;
            }
            string json = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/SaveGuidance",
                "workdetailId=" + (resInfo == null ? "" : resInfo.resId) + "&workPackageId=" + BBTPublic.PackID + "&userAccount=" + LoginInfo.UserId
                + "&workTitle=" + Uri.EscapeDataString(tbTitle.Text.Trim()) + "&workContent=" + Uri.EscapeDataString(tbContent.Text));
            JObject jo = json == "01" ? null : JObject.Parse(json);
            if (jo != null && "200".Equals(jo["code"].ToString().Trim()))
                DialogResult = true;
            else
                Alert.Show("保存导学失败，请重试！", this);
        }
    }
}
