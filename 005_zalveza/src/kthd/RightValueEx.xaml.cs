using System;
using System.Windows;

namespace zalveza.kthd
{
    /// <summary>
    /// The teacher sets the right answer of a true/false quiz (examType 2).
    /// </summary>
    public partial class RightValueEx : Window
    {
        private string examId;
        private TeachMain teachMain;

        public RightValueEx(string examId, TeachMain teachMain)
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
