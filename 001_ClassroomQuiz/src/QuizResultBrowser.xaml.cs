/*
 * Shows a quiz-result web page in an embedded viewer and reports through DialogResult whether the
 * user chose to continue (true) or close (false).
 */
using System.Windows;
using System.Windows.Input;
using ClassroomQuiz.TestDemo;

namespace ClassroomQuiz
{
    /// <summary>
    /// QuizResultBrowser.xaml 的交互逻辑
    /// </summary>
    public partial class QuizResultBrowser : Window
    {
        private WebViewer web;
        private string web_url;
        private string examID;

        public QuizResultBrowser(string url, string id = "")
        {
            InitializeComponent();
            this.web_url = url;
            this.examID = id;
        }

        #region 拖动窗口
        private void grdTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string url = web_url;
            // A non-empty id appends a query to the URL, so id "42" gives url +
            // "?sort=1&examId=42"; a null or empty id leaves the URL unchanged.
            if (!string.IsNullOrEmpty(examID))
                url += ("?sort=1&examId=" + examID);
            web = new WebViewer(url);
            // The grid is cleared before adding, so only the new viewer is shown.
            grdWeb.Children.Clear();
            grdWeb.Children.Add(web);

        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }


    }
}
