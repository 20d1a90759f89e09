using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ClassroomQuiz.Command;
using zalveza.mycontrol;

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

        /// <summary>One box per option key of the cards, A to F.</summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (char c in "ABCDEF")
            {
                ToggleButton option = isMulti ? new CheckBox() : (ToggleButton)new RadioButton();
                option.Content = c.ToString();
                option.FontSize = 16;
                option.Margin = new Thickness(10, 0, 10, 0);
                pnlOptions.Children.Add(option);
            }
        }

        /// <summary>The answer is the chosen letters in order, e.g. "AC".</summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string answer = "";
            foreach (ToggleButton option in pnlOptions.Children)
                if (option.IsChecked == true)
                    answer += option.Content;
            if (answer == "")
            {
                Alert.Show("请选择正确答案", this);
                return;
            }
            examModel.examValue = answer;
            DialogResult = true;
        }
    }
}
