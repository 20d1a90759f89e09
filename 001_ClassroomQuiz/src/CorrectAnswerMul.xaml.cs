using System;
using System.Windows;
using ClassroomQuiz.Command;

namespace ClassroomQuiz
{
    /// <summary>
    /// The teacher marks the correct answer of each of qCount questions (multi-question devices).
    /// OK puts the answers in examModel.examValue and closes with true.
    /// </summary>
    public partial class CorrectAnswerMul : Window
    {
        private int qCount;
        private ExamMainModel examModel;

        public CorrectAnswerMul(int qCount, ExamMainModel examModel)
        {
            InitializeComponent();
            this.qCount = qCount;
            this.examModel = examModel;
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
