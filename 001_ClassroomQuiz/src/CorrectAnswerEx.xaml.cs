using System.Windows;
using ClassroomQuiz.Command;
using zalveza.mycontrol;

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

        /// <summary>The answer is the card's mark: "√" for 对, "×" for 错.</summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (rdoRight.IsChecked != true && rdoWrong.IsChecked != true)
            {
                Alert.Show("请选择正确答案", this);
                return;
            }
            examModel.examValue = rdoRight.IsChecked == true ? "√" : "×";
            DialogResult = true;
        }
    }
}
