using System.Windows;
using bbtPublic;
using ClassroomQuiz.Command;
using Newtonsoft.Json.Linq;

namespace zalveza
{
    /// <summary>
    /// Picks one of the teacher's classes for the tools of the teaching window (homework, online
    /// quiz). On OK it sets PersonalityClass.ClassID, ClassName and StudentList and closes with true.
    /// </summary>
    public partial class SelectClass : Window
    {
        /// <summary>title is the prompt above the class list.</summary>
        public SelectClass(string title)
        {
            InitializeComponent();
            txTitle.Text = title;
        }

        /// <summary>Lists LoginInfo.classList (ClassId, ClassName, GradeId, GradeName, ClassCircleId).</summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            lstClass.ItemsSource = LoginInfo.classList;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            JObject cls = lstClass.SelectedItem as JObject;
            if (cls == null)
            {
                return;
            }
            PersonalityClass.ClassID = cls["ClassId"].ToString();
            PersonalityClass.ClassName = cls["ClassName"].ToString();
            PersonalityClass.GradeID = (string)cls["GradeId"];
            PersonalityClass.GradeName = (string)cls["GradeName"];
            PersonalityClass.ClassCircleID = (string)cls["ClassCircleId"];
            PersonalityClass.StudentList = CommonClass.Get_Student(PersonalityClass.ClassID);
            DialogResult = true;
        }
    }
}
