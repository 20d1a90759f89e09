using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;

namespace zalveza
{
    /// <summary>
    /// Chooses the classroom interaction: the answer-card quiz (resList[0].resType "001xt") or a
    /// classroom exercise (resType "21", resId = the exercise). Closes with true once chosen.
    /// </summary>
    public partial class ChoosingAnswerMode : Window
    {
        /// <summary>The chosen item, at index 0.</summary>
        public List<PublicClass.ResourseInfo> resList = new List<PublicClass.ResourseInfo>();

        public ChoosingAnswerMode()
        {
            InitializeComponent();
        }

        /// <summary>Lists the exercises of the chosen lesson package (BBTPublic.PackID).</summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(BBTPublic.PackID))
                return;
            string result = new ServerHelper().PostData_test(ServerConfig.SERVER_examList_URL, "courseListId=" + BBTPublic.PackID);
            if (result == "01")
                return;
            JObject jo = JObject.Parse(result);
            if (jo["code"].ToString() == "200")
                foreach (JObject exam in (JArray)jo["result"])
                    lstExercise.Items.Add(new ListBoxItem { Content = exam["examTitle"].ToString(), Tag = exam["examId"].ToString() });
        }

        private void btnQuiz_Click(object sender, RoutedEventArgs e)
        {
            resList.Add(new PublicClass.ResourseInfo { resType = "001xt", resName = "课堂测验" });
            DialogResult = true;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = lstExercise.SelectedItem as ListBoxItem;
            if (item == null)
            {
                Alert.Show("请选择练习", this);
                return;
            }
            resList.Add(new PublicClass.ResourseInfo { resType = "21", resId = item.Tag.ToString(), resName = item.Content.ToString() });
            DialogResult = true;
        }
    }
}
