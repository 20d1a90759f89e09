using System;
using System.Windows.Controls;

namespace ClassroomQuiz.TestDemo
{
    /// <summary>
    /// Shows the web page at url in WPF's WebBrowser.
    /// </summary>
    public partial class WebViewer : UserControl
    {
        public WebViewer(string url)
        {
            InitializeComponent();
            webBrowser.Source = new Uri(url);
        }
    }
}
