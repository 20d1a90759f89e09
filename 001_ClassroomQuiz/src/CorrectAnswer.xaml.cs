using System;
using System.Windows;
using ClassroomQuiz.Command;

namespace ClassroomQuiz
{
    /// <summary>
    /// The teacher marks the correct option(s) of a choice question (one, or several when isMulti).
    /// OK puts the answer in examModel.examValue and closes with true.
    /// </summary>
    public partial class CorrectAnswer : Window
    {
        private bool isMulti;
        private ExamMainModel examModel;

        public CorrectAnswer(bool isMulti, ExamMainModel examModel)
        {
            InitializeComponent();
            this.isMulti = isMulti;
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
