using System;
using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Picks a student at random from the class in ClassroomQuiz.Command.CommonClass.StudentList.
    /// </summary>
    public partial class RandomSelection : Window
    {
        public RandomSelection()
        {
            InitializeComponent();
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
