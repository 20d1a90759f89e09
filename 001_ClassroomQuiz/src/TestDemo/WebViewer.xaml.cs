using System.Windows.Controls;

namespace ClassroomQuiz.TestDemo
{
    /// <summary>
    /// Shows the web page at url in WPF's WebBrowser.
    /// </summary>
    public partial class WebViewer : UserControl
    {
        private string url;

        public WebViewer(string url)
        {
            InitializeComponent();
            this.url = url;
        }
    }
}
