/*
 * Shows a borderless About dialog that can be dragged from anywhere. On load, it puts the
 * assembly's major and minor version in the title and points the flash control at about.swf in the
 * application directory.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using zalveza.Utils;
using System.Windows.Interop;
using System.Reflection;


namespace zalveza.settings
{
    /// <summary>
    /// DevelopersInfo.xaml 的逻辑
    /// </summary>
    public partial class DevelopersInfo : Window
    {
        public DevelopersInfo()
        {
            InitializeComponent();
            // Any left press on the window starts DragMove, which stands in for a title bar.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageWindow_MouseLeftButtonDown);
            WindowInteropHelper wih = new WindowInteropHelper(this);
            // EnsureHandle creates the native window before it is shown, so
            // BorderHelper.SetWindowNoBorder has a handle to work on.
            BorderHelper.SetWindowNoBorder(wih.EnsureHandle());
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false to the caller.
            this.DialogResult = false;
            this.Close();
        }

        private void MessageWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            lblTitle.Content =  "关于尚课 v" + version.Major + "." + version.Minor;
            string path = AppDomain.CurrentDomain.BaseDirectory;
            path += "\\about.swf";
            this.flashShow.Movie = path;
        }

        
    }
}
