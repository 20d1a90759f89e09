using System.Windows;
using System.Windows.Controls;

namespace ResView
{
    /// <summary>
    /// Browser previewer of a cloud resource (ResPreviewWindow): a video/flash player page or an
    /// office document page.
    /// </summary>
    public partial class MainWindow : UserControl
    {
        public zalveza.pub.WebViewer web;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plays the video or flash at url.
        /// </summary>
        public void VideoPaly(string url)
        {
            Open(url);
        }

        /// <summary>
        /// Shows the document at url.
        /// </summary>
        public void OfficeView(string url)
        {
            Open(url);
        }

        /// <summary>
        /// Prints the shown document.
        /// </summary>
        public void Print()
        {
            web.Print();
        }

        /// <summary>
        /// Shows the preview page at url (the server's page plays or shows the resource).
        /// </summary>
        private void Open(string url)
        {
            web = new zalveza.pub.WebViewer(url, Window.GetWindow(this));
            grdWeb.Children.Clear();
            grdWeb.Children.Add(web);
        }
    }
}
