using System;
using System.Windows;

namespace ClassroomQuiz
{
    /// <summary>
    /// Lists students of ShowExamModel: all of them (""), those who answered ("yd") or did not
    /// ("wd"); or those whose answer to question qNo of exam examId is answerValue.
    /// </summary>
    public partial class FormStudentList : Window
    {
        private string showType = "";
        private int qNo;
        private string answerValue;
        private string examId;

        public FormStudentList(string showType)
        {
            InitializeComponent();
            this.showType = showType;
        }

        public FormStudentList(int qNo, string answerValue, string examId)
        {
            InitializeComponent();
            this.qNo = qNo;
            this.answerValue = answerValue;
            this.examId = examId;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
