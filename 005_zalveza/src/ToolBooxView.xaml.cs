using System;
using System.Windows.Controls;
using System.Windows.Input;
using bbtPublic.App.DAL;

namespace zalveza
{
    /// <summary>
    /// One entry of the teaching window's toolbox list: the tool's name; a click raises
    /// MouseLeftButtonDown with this view as sender.
    /// </summary>
    public partial class ToolBooxView : UserControl
    {
        public delegate void MouseLeftButtonDownEventHandler(object sender, EventArgs e);

        /// <summary>Raised when the entry is clicked; hides UIElement.MouseLeftButtonDown.</summary>
        public new event MouseLeftButtonDownEventHandler MouseLeftButtonDown;

        public string PlugExePath { get; set; }

        public string PlugExeName { get; set; }

        public string DownloadFile { get; set; }

        public ToolBooxView(MyApp app)
        {
            InitializeComponent();
            txt_ToolName.Text = app.plugName;
            PlugExePath = app.plugExePath;
            PlugExeName = app.plugExeName;
            DownloadFile = app.downloadFile;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MouseLeftButtonDown != null)
            {
                MouseLeftButtonDown(this, e);
            }
        }
    }
}
