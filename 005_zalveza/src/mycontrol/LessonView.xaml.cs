using System;
using System.Windows;
using System.Windows.Controls;
using zalveza.PublicClass;

namespace zalveza.mycontrol
{
    /// <summary>
    /// Tile of one resource of a lesson package (教案, 课件, 作业, 导学, 习题) in BeikeMain's lists, with
    /// its edit/open, delete and check/send actions.
    /// </summary>
    public partial class LessonView : UserControl
    {
        public delegate void ImageClickEventHandler(object sender, EventArgs e);
        public event ImageClickEventHandler ImageClick;

        public delegate void DeleteClickEventHandler(object sender, RoutedEventArgs e);
        public event DeleteClickEventHandler DeleteClick;

        public delegate void EditClickEventHandler(object sender, RoutedEventArgs e);
        public event EditClickEventHandler EditClick;

        public delegate void DoubleClickEventHandler(object sender, RoutedEventArgs e);
        public event DoubleClickEventHandler DoubleClick;

        public delegate void CheckClickEventHandler(object sender, RoutedEventArgs e);
        public event CheckClickEventHandler CheckClick;

        private ResourseInfo resInfo;

        /// <summary>
        /// The list key of the tile: "1" 课件/素材, "2" 教案, "20" 作业/导学, "21" 习题.
        /// </summary>
        public string resType { get; set; }

        /// <summary>
        /// true loads the tile's picture.
        /// </summary>
        public bool IsloadImage
        {
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// true shows the tile's action buttons (the selected tile), false hides them.
        /// </summary>
        public bool IsOperational
        {
            set { throw new NotImplementedException(); }
        }

        public LessonView(ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
        }
    }
}
