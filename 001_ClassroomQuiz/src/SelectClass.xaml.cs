using System.Windows;
using System.Windows.Controls;
using bbtPublic;
using ClassroomQuiz.Command;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;

namespace ClassroomQuiz
{
    /// <summary>
    /// Picks one of the teacher's classes (LoginInfo.classList). On OK it sets bbtConfig.classId and
    /// className, fills CommonClass.StudentList with the class roster and closes with true.
    /// </summary>
    public partial class SelectClass : Window
    {
        public SelectClass()
        {
            InitializeComponent();
        }

        /// <summary>title is the prompt above the list, okText the text of the OK button.</summary>
        public SelectClass(string title, string okText)
            : this()
        {
            txTitle.Text = title;
            btnOk.Content = okText;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (LoginInfo.classList == null)
                return;
            foreach (JObject item in LoginInfo.classList)
                lstClass.Items.Add(new ListBoxItem { Content = item["GradeName"] + "" + item["ClassName"], Tag = item });
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem selected = lstClass.SelectedItem as ListBoxItem;
            if (selected == null)
            {
                Alert.Show("请选择班级", this);
                return;
            }
            bbtConfig.classId = ((JObject)selected.Tag)["ClassId"].ToString();
            bbtConfig.className = selected.Content.ToString();
            CommonClass.StudentList = CommonClass.Get_Student(bbtConfig.classId);
            DialogResult = true;
        }
    }
}
