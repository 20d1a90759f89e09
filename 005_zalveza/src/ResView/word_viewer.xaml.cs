using System;
using System.Windows;
using System.Windows.Controls;
using Word = Microsoft.Office.Interop.Word;
using zalveza.PublicClass;

namespace zalveza.ResView
{
    /// <summary>
    /// word_viewer.xaml 的交互逻辑
    /// </summary>
    public partial class word_viewer : UserControl
    {
        public string filePath { get; set; }
        public Word.Application dsoFramer;
        public ResourseInfo resInfo { get; set; }
        public ToolLayer toolLayer;
        public ViewTool ViewTool_Left;
        public ViewTool ViewTool_Right;
        public InkCanvas inkCanvas;

        /// <summary>
        /// 打开word资源
        /// </summary>
        public word_viewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            throw new NotImplementedException();
        }

        /// <summary>
        /// 向上翻页
        /// </summary>
        public void ViewTool_PreClick(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 向下翻页
        /// </summary>
        public void ViewTool_NextClick(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
