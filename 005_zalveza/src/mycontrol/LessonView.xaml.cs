using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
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
            set
            {
                if (!value)
                    return;
                string icon = string.IsNullOrEmpty(resInfo.ImageUrl_2) ? "skin/beike/" + Icon((resInfo.resExt ?? "").ToLower()) + ".png" : resInfo.ImageUrl_2;
                img.Source = new BitmapImage(new Uri("pack://application:,,,/" + icon));
                txName.Text = resInfo.resName;
                ToolTip = string.IsNullOrEmpty(resInfo.toopTip) ? resInfo.resName : resInfo.toopTip;
            }
        }

        /// <summary>
        /// true shows the tile's action buttons (the selected tile), false hides them.
        /// </summary>
        public bool IsOperational
        {
            set
            {
                // Only the actions somebody listens to are offered.
                spTools.Visibility = value ? Visibility.Visible : Visibility.Hidden;
                btnEdit_3.Visibility = EditClick != null ? Visibility.Visible : Visibility.Collapsed;
                txDelete.Visibility = DeleteClick != null ? Visibility.Visible : Visibility.Collapsed;
                txCheck.Visibility = CheckClick != null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public LessonView(ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
        }

        /// <summary>
        /// Icon name under skin/beike of a file extension.
        /// </summary>
        private static string Icon(string ext)
        {
            foreach (string kind in new[] { "word:doc docx wps", "X:xls xlsx et", "PDF:pdf", "ppt:ppt pptx dps", "flash:swf flv", "tp:jpg jpeg png gif bmp",
                "sp:mp4 avi wmv asf mpg mpeg 3gp mov rm rmvb", "ysb:rar zip", "yp:mp3 wav wma" })
            {
                int colon = kind.IndexOf(':');
                if ((" " + kind.Substring(colon + 1) + " ").Contains(" " + ext + " "))
                    return kind.Substring(0, colon);
            }
            return "wbt-1";
        }

        // The tile is marked handled, so the list's click (which clears every tile) does not follow.
        private void Tile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (e.ClickCount == 2)
                DoubleClick?.Invoke(this, e);
            else
                ImageClick?.Invoke(this, e);
        }

        private void Action_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (sender == btnEdit_3)
                EditClick?.Invoke(this, e);
            else if (sender == txDelete)
                DeleteClick?.Invoke(this, e);
            else
                CheckClick?.Invoke(this, e);
        }
    }
}
