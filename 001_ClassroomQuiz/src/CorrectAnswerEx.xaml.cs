using System;
using System.Windows;
using ClassroomQuiz.Command;

namespace ClassroomQuiz
{
    /// <summary>
    /// The teacher marks the correct answer of a true/false question. OK puts the answer in
    /// examModel.examValue and closes with true.
    /// </summary>
    public partial class CorrectAnswerEx : Window
    {
        private ExamMainModel examModel;

        public CorrectAnswerEx(ExamMainModel examModel)
        {
            InitializeComponent();
            this.examModel = examModel;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
