using System.Windows;
using zalveza.mycontrol;

namespace zalveza.kthd
{
    /// <summary>
    /// The teacher sets the right answer of a true/false quiz (examType 2); the result opens through
    /// teachMain.OpenObjectiveResult.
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

        /// <summary>The answer is the pads' mark: "√" for 对, "×" for 错.</summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (rdoRight.IsChecked != true && rdoWrong.IsChecked != true)
            {
                Alert.Show("请选择正确答案", this);
                return;
            }
            string answer = rdoRight.IsChecked == true ? "√" : "×";
            ObjectiveResult.SetAnswer(examId, answer);
            teachMain.OpenObjectiveResult(examId, answer);
            DialogResult = true;
        }
    }
}
