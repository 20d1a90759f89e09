using System;
using System.Windows;

namespace zalveza.kthd
{
    /// <summary>
    /// The teacher sets the right answer of an objective quiz (examType 1); the result opens through
    /// teachMain.OpenObjectiveResult.
    /// </summary>
    public partial class RightValue : Window
    {
        private string examId;
        private TeachMain teachMain;

        public RightValue(string examId, TeachMain teachMain)
        {
            InitializeComponent();
            this.examId = examId;
            this.teachMain = teachMain;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
