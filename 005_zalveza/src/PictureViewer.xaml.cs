using System;
using System.Windows;
using System.Windows.Controls;
using zalveza.PublicClass;
using zalveza.ResView;

namespace zalveza
{
    /// <summary>
    /// PictureViewer.xaml 的交互逻辑
    /// </summary>
    public partial class PictureViewer : UserControl
    {
        public ToolLayer toolLayer;
        public ViewTool ViewTool_Left;
        public ViewTool ViewTool_Right;
        public InkCanvas inkCanvas;

        /// <summary>
        /// 打开图片资源
        /// </summary>
        public PictureViewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            throw new NotImplementedException();
        }

        /// <summary>
        /// 放大
        /// </summary>
        public void ViewTool_ZoomInClick(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 缩小
        /// </summary>
        public void ViewTool_ZoomOutClick(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
