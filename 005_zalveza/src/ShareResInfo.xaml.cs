/*
 * Shares lesson package packId with every class ticked in lbClass. The ClassIds of the ticked
 * classes are joined with commas and posted to SharePackage with the user's account. A code-200
 * reply shows a success box and closes the window; any other reply leaves it open for another try.
 */
using System.Linq;
using System.Windows;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;

namespace zalveza
{
    /// <summary>
    /// Shares the lesson package packId (BeikeMain's SharePackageRes).
    /// </summary>
    public partial class ShareResInfo : Window
    {
        private string packId;

        public ShareResInfo(string packId)
        {
            InitializeComponent();
            this.packId = packId;
            lbClass.ItemsSource = LoginInfo.classList;
        }

        private void btnShare_Click(object sender, RoutedEventArgs e)
        {
            // Ticked classes with ids 3 and 7 give "3,7". With none ticked, Join returns "", which
            // stops the share before any request.
            string classIds = string.Join(",", lbClass.SelectedItems.Cast<JObject>().Select(c => c["ClassId"].ToString()));
            if (classIds == "")
            {
                Alert.Show("请选择班级！", this);
                return;
            }
            string json = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/SharePackage",
                "packageId=" + packId + "&userAccount=" + LoginInfo.UserId + "&classId=" + classIds);
            // "01" is treated as a failed request and gets the generic retry message, not a server
            // msg.
            JObject jo = json == "01" ? null : JObject.Parse(json);
            if (jo != null && "200".Equals(jo["code"].ToString().Trim()))
            {
                new MsgBoxEx(MsgBoxEx.MasBoxIcon.Success, "分享成功").Show();
                Close();
            }
            else
                Alert.Show(jo == null ? "分享失败，请重试！" : jo["msg"].ToString(), this);
        }
    }
}
