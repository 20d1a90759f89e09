using System.Windows;

namespace zalveza.ResView
{
    /// <summary>
    /// The floating button bar at the left or right edge of an open resource (page, zoom, send,
    /// refresh, close). The viewers subscribe to its click events.
    /// </summary>
    public partial class ViewTool : Window
    {
        public delegate void CloseClickEventHandler(object sender, RoutedEventArgs e);
        public delegate void PreClickEventHandler(object sender, RoutedEventArgs e);
        public delegate void NextClickEventHandler(object sender, RoutedEventArgs e);
        public delegate void RefreshClickEventHandler(object sender, RoutedEventArgs e);
        public delegate void SendClickEventHandler(object sender, RoutedEventArgs e);
        public delegate void ZommInClickEventHandler(object sender, RoutedEventArgs e);
        public delegate void ZommOutClickEventHandler(object sender, RoutedEventArgs e);

        public event CloseClickEventHandler CloseClick;
        public event PreClickEventHandler PreClick;
        public event NextClickEventHandler NextClick;
        public event RefreshClickEventHandler RefreshClick;
        public event SendClickEventHandler SendClick;
        public event ZommInClickEventHandler ZoomInClick;
        public event ZommOutClickEventHandler ZoomOutClick;

        /// <summary>"Left" or "Right": the edge of the resource this bar sits at.</summary>
        public string PositionTag { get; set; }

        /// <summary>The viewer that owns this bar, e.g. "ppt_viewer", "TaskViewer".</summary>
        public string OwnerName { get; set; }

        /// <summary>True when the resource was opened from a local file.</summary>
        public bool isLocalResource { get; set; }

        public ViewTool()
        {
            InitializeComponent();
        }

        public ViewTool(bool isLocalResource)
            : this()
        {
            this.isLocalResource = isLocalResource;
        }

        /// <summary>
        /// Shows the buttons that fit the resource type: "ppt", "doc", "swf", "mp4", "task". A bar
        /// on which this is never called (the board's) shows only the page buttons.
        /// </summary>
        public void ButtonVisible(string resType)
        {
            Visibility page = resType == "ppt" || resType == "doc" ? Visibility.Visible : Visibility.Collapsed;
            Visibility zoom = resType == "ppt" || resType == "swf" || resType == "mp4" ? Visibility.Collapsed : Visibility.Visible;
            btn_Pre.Visibility = page;
            btn_Next.Visibility = page;
            btnRefresh.Visibility = resType == "ppt" ? Visibility.Visible : Visibility.Collapsed;
            btnZoomIn.Visibility = zoom;
            btnZoomOut.Visibility = zoom;
            // A file opened from this computer is not on the platform, so it cannot be sent.
            btnSend.Visibility = isLocalResource ? Visibility.Collapsed : Visibility.Visible;
            btnClose.Visibility = Visibility.Visible;
        }

        private void btn_Pre_Click(object sender, RoutedEventArgs e)
        {
            if (PreClick != null) PreClick(sender, e);
        }

        private void btn_Next_Click(object sender, RoutedEventArgs e)
        {
            if (NextClick != null) NextClick(sender, e);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (RefreshClick != null) RefreshClick(sender, e);
        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (ZoomInClick != null) ZoomInClick(sender, e);
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (ZoomOutClick != null) ZoomOutClick(sender, e);
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            if (SendClick != null) SendClick(sender, e);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (CloseClick != null) CloseClick(sender, e);
        }
    }
}
