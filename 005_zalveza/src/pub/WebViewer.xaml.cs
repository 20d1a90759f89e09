using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace zalveza.pub
{
    /// <summary>
    /// Browser showing the page url; the page calls back into owner (e.g. beike.Exercise.Finished)
    /// through window.external.
    /// </summary>
    public partial class WebViewer : UserControl
    {
        public WebViewer(string url, Window owner)
        {
            InitializeComponent();
            webBrowser.ObjectForScripting = new ScriptBridge(owner);
            webBrowser.Source = new Uri(url);
        }

        /// <summary>
        /// Releases the browser.
        /// </summary>
        public void setDispose()
        {
            webBrowser.Dispose();
        }

        /// <summary>
        /// Prints the shown page.
        /// </summary>
        public void Print()
        {
            if (webBrowser.Document != null)
            {
                webBrowser.InvokeScript("execScript", "window.print()", "JavaScript");
            }
        }

        /// <summary>
        /// window.external of the page.
        /// </summary>
        [ComVisible(true)]
        public class ScriptBridge
        {
            private Window owner;

            public ScriptBridge(Window owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// The page is done: the exercise editor closes (after the script call has returned).
            /// </summary>
            public void Finished()
            {
                beike.Exercise exercise = owner as beike.Exercise;
                if (exercise != null)
                {
                    exercise.Dispatcher.BeginInvoke(new Action(exercise.Finished));
                }
            }
        }
    }
}
