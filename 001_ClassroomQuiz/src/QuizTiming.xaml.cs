using System.Windows;

namespace ClassroomQuiz
{
    /// <summary>
    /// QuizTiming.xaml 的交互逻辑
    /// </summary>
    public partial class QuizTiming : Window
    {
        QuizWindow quizWindow;
        public QuizTiming(QuizWindow qw)
        {
            InitializeComponent();
            quizWindow = qw;
            // Bottom-right of the work area. With a work area 1040 high, Top = 1040 - 120 - 75 =
            // 845.
            Top = SystemParameters.WorkArea.Height - this.Height - 75;
            Left = SystemParameters.WorkArea.Width - this.Width - 10;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes only once the quiz has ended, so a cancelled or failed stop
                // can be tried again. Any exception from the stop is swallowed.
                quizWindow.choosingRightAnswer();

                
            }
            catch { }
            if (!quizWindow.IsStart)
                this.Close();
        }
    }
}
