/*
 * Sends the guided-learning item in resInfo to one class picked from LoginInfo.classList. It posts
 * workId, classId and the class name to SendGuidance, and closes with DialogResult true when the
 * server answers code 200.
 */
using System.Windows;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// Sends a guided-learning item (导学) to classes; DialogResult true when it was sent.
    /// </summary>
    public partial class ShareClass : Window
    {
        private ResourseInfo resInfo;

        public ShareClass(ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
            lbClass.ItemsSource = LoginInfo.classList;
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            JObject cls = lbClass.SelectedItem as JObject;
            if (cls == null)
            {
                Alert.Show("请选择班级！", this);
                return;
            }
            // The class name goes through EscapeDataString so its characters survive the form
            // body, while resId and ClassId are sent as they stand.
            string json = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/SendGuidance",
                "workId=" + resInfo.resId + "&classId=" + cls["ClassId"] + "&className=" + System.Uri.EscapeDataString(cls["ClassName"].ToString()));
            // A reply of "01" counts as a failure with no server message. Any other reply is
            // parsed as JSON, and its msg is shown unless code is 200.
            JObject jo = json == "01" ? null : JObject.Parse(json);
            if (jo != null && "200".Equals(jo["code"].ToString().Trim()))
                DialogResult = true;
            else
                Alert.Show(jo == null ? "发送失败，请重试！" : jo["msg"].ToString(), this);
        }
    }
}
