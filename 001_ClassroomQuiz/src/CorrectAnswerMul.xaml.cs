using System.Windows;
using System.Windows.Controls;
using ClassroomQuiz.Command;
using zalveza.mycontrol;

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

        /// <summary>A row per question: its number and a box per option key, A to F.</summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int q = 1; q <= qCount; q++)
            {
                StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 5, 0, 5) };
                row.Children.Add(new TextBlock { Text = "第" + q + "题", Width = 60 });
                foreach (char c in "ABCDEF")
                    row.Children.Add(new CheckBox { Content = c.ToString(), Margin = new Thickness(0, 0, 15, 0) });
                pnlQuestions.Children.Add(row);
            }
        }

        /// <summary>The answer is that of each of the ten questions, joined by commas as the
        /// students' answers are ("A,BD,,,,,,,,"); each of the qCount questions needs one.</summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string[] answers = new string[10];
            for (int q = 0; q < qCount; q++)
            {
                answers[q] = "";
                foreach (UIElement box in ((StackPanel)pnlQuestions.Children[q]).Children)
                    if ((box as CheckBox)?.IsChecked == true)
                        answers[q] += ((CheckBox)box).Content;
                if (answers[q] == "")
                {
                    Alert.Show("请选择第" + (q + 1) + "题的正确答案", this);
                    return;
                }
            }
            examModel.examValue = string.Join(",", answers);
            DialogResult = true;
        }
    }
}
