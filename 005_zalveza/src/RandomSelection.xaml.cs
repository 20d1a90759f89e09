using System;
using System.Windows;
using ClassroomQuiz.Command;

namespace zalveza
{
    /// <summary>
    /// Picks a student at random from the class in ClassroomQuiz.Command.CommonClass.StudentList.
    /// </summary>
    public partial class RandomSelection : Window
    {
        private readonly Random random = new Random();

        public RandomSelection()
        {
            InitializeComponent();
        }

        /// <summary>Shows the name of a student drawn at random (the account when it has no name).</summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            StudentModel student = CommonClass.StudentList[random.Next(CommonClass.StudentList.Count)];
            txName.Text = string.IsNullOrEmpty(student.userName) ? student.userAccount : student.userName;
        }
    }
}
