/*
 * Shows an exercise web page in a dialog window: when the window loads, it builds the page address
 * from the constructor's URL and optional id and places a WebViewer into the grid. The dialog
 * closes with a true result from the close button or from Finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using zalveza.pub;

namespace zalveza.beike
{
    /// <summary>
    /// Exercise.xaml 的交互逻辑
    /// </summary>
    public partial class Exercise : Window
    {
        WebViewer web;
        string web_url;
        string exerciseID;
        public Exercise(string url, string id = "")
        {
            InitializeComponent();

            web_url = url;
            exerciseID = id;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string url = web_url;
            if (!string.IsNullOrEmpty(exerciseID))
            {
                // For example, url "a/b" with id "7" gives "a/b?examId=7".
                url = url + "?examId=" + exerciseID;
            }
            web = new WebViewer(url, this);
            // Clearing first means only this viewer remains in the grid.
            grdWeb.Children.Clear();
            grdWeb.Children.Add(web);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void grdTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public void Finished()
        {
            Action fbalk = new Action(delegate ()
            {
                this.DialogResult = true;
                this.Close();
            });
            // Invoke runs the close on the window's own thread and waits for it, so callers on
            // other threads can also end the dialog.
            this.Dispatcher.Invoke(fbalk);
        }
    }
}
