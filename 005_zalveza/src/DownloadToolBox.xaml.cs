using System;
using System.Windows;
using bbtPublic.App.DAL;

namespace zalveza
{
    /// <summary>
    /// Downloads and installs a toolbox program (app.downloadFile) into
    /// MyAppDAL.AppInstalPath\app.plugExePath; closes with true when it is installed.
    /// </summary>
    public partial class DownloadToolBox : Window
    {
        private MyApp app;

        public DownloadToolBox(MyApp app)
        {
            InitializeComponent();
            this.app = app;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
