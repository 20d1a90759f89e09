using System.Windows;
using System.Windows.Controls;
using zalveza.mycontrol;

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

        /// <summary>The answer is the chosen letters in order, e.g. "AC".</summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string answer = "";
            foreach (CheckBox option in pnlOptions.Children)
                if (option.IsChecked == true)
                    answer += option.Content;
            if (answer == "")
            {
                Alert.Show("请选择正确答案", this);
                return;
            }
            ObjectiveResult.SetAnswer(examId, answer);
            teachMain.OpenObjectiveResult(examId, answer);
            DialogResult = true;
        }
    }
}
