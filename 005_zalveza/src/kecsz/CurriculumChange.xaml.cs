using System.Windows;
using System.Windows.Controls;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;

namespace kecsz
{
    /// <summary>
    /// Chooses the textbook (grade, course, version, volume) into LoginInfo.CourseInfo;
    /// DialogResult true when the course was changed.
    /// </summary>
    public partial class CurriculumChange : Window
    {
        public CurriculumChange()
        {
            InitializeComponent();
            string json = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/GetCourseList", "userAccount=" + LoginInfo.UserId);
            JObject jo = json == "01" ? null : JObject.Parse(json);
            if (jo == null || !"200".Equals(jo["code"].ToString().Trim()))
            {
                lbCourse.Items.Add("教材加载失败！");
                return;
            }
            foreach (JObject course in (JArray)jo["result"])
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = course["gradeName"] + " " + course["courseName"] + " " + course["volumeName"] + " " + course["versionName"];
                item.Tag = course;
                item.IsSelected = course["volumeId"].ToString() == LoginInfo.CourseInfo["volumeId"].ToString();
                lbCourse.Items.Add(item);
            }
        }

        /// <summary>
        /// The chosen course becomes the first of the user's courses and the current one; its
        /// chapter is chosen afterwards in the tree.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = lbCourse.SelectedItem as ListBoxItem;
            if (item == null)
            {
                Alert.Show("请选择教材！", this);
                return;
            }
            JObject course = (JObject)item.Tag;
            course["articleId"] = "";
            course["articleName"] = "";
            LoginInfo.eduConfList[0] = course;
            LoginInfo.CourseInfo = (JObject)LoginInfo.eduConfList[0];
            LoginInfo.volumeId = course["volumeId"].ToString();
            DialogResult = true;
        }
    }
}
