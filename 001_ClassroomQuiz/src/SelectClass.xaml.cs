using System;
using System.Windows;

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
            throw new NotImplementedException();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
