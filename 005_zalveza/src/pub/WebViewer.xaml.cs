using System;
using System.Windows;
using System.Windows.Controls;

namespace zalveza.pub
{
    /// <summary>
    /// Browser showing the page url; the page calls back into owner (e.g. beike.Exercise.Finished).
    /// </summary>
    public partial class WebViewer : UserControl
    {
        private string url;
        private Window owner;

        public WebViewer(string url, Window owner)
        {
            InitializeComponent();
            this.url = url;
            this.owner = owner;
        }

        /// <summary>
        /// Releases the browser.
        /// </summary>
        public void setDispose()
        {
            throw new NotImplementedException();
        }
    }
}
