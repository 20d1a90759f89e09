using System;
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
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the document at url.
        /// </summary>
        public void OfficeView(string url)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Prints the shown document.
        /// </summary>
        public void Print()
        {
            throw new NotImplementedException();
        }
    }
}
