using System;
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

        /// <summary>The viewer that owns this bar, e.g. "ppt_viewer_2", "TaskViewer".</summary>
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
        /// Shows the buttons that fit the resource type: "ppt", "doc", "swf", "mp4", "task".
        /// </summary>
        public void ButtonVisible(string resType)
        {
            throw new NotImplementedException();
        }
    }
}
