using System.Collections.Generic;
using System.Windows;
using ClassroomQuiz.Command;

namespace ClassroomQuiz
{
    /// <summary>
    /// Lists the past quizzes; on OK, examId is the chosen one and the dialog closes with true.
    /// </summary>
    public partial class FormHistoryQuiz : Window
    {
        private List<ExamMainModel> historyList;

        /// <summary>Id of the chosen exam.</summary>
        public string examId { get; private set; }

        public FormHistoryQuiz(QuizWindow quizWindow, List<ExamMainModel> historyList)
        {
            InitializeComponent();
            this.historyList = historyList;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            dataGrid1.ItemsSource = historyList;
            if (historyList == null || historyList.Count == 0)
                tbNoRes.Visibility = Visibility.Visible;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            ExamMainModel selected = dataGrid1.SelectedItem as ExamMainModel;
            if (selected == null)
                return;
            examId = selected.examId;
            DialogResult = true;
        }
    }
}
