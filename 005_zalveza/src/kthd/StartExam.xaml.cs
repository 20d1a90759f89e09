using System;
using System.Windows;

namespace zalveza.kthd
{
    /// <summary>
    /// Starts an online quiz: the teacher picks the question type; on OK the dialog sets
    /// teachMain.sendMessage, examType and examId and closes with true.
    /// </summary>
    public partial class StartExam : Window
    {
        public TeachMain teachMain { get; set; }

        public StartExam()
        {
            InitializeComponent();
            throw new NotImplementedException();
        }
    }
}
