using System.Windows;
using System.Windows.Controls;

namespace zalveza.mycontrol
{
    /// <summary>
    /// The "add" tile at the end of a BeikeMain resource list (upload a file, add a homework or a
    /// 导学).
    /// </summary>
    public partial class UploadControl : UserControl
    {
        public delegate void MouseUpEventHandler(object sender, RoutedEventArgs e);
        // The name hides the static UIElement.MouseUpEvent field.
        public new event MouseUpEventHandler MouseUpEvent;

        public delegate void ClickRoutedEventArgs(object sender, RoutedEventArgs e);
        public event ClickRoutedEventArgs UploadEvent;

        /// <summary>
        /// The caption of the tile, e.g. "点击上传课件".
        /// </summary>
        public string AddTxtName
        {
            set { txt_add_res.Text = value; }
        }

        public UploadControl()
        {
            InitializeComponent();
        }

        // The button consumes its own mouse-up, so one gesture raises one of the two events.
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            UploadEvent?.Invoke(this, e);
        }

        private void Grid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MouseUpEvent?.Invoke(this, e);
        }
    }
}
