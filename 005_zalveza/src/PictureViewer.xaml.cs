/*
 * Shows a picture as a tab of TeachMain, with a transparent ink canvas and two button bars held in
 * a separate ToolLayer window. The constructor builds that layer. After the tab is placed, it asks
 * TeachMain to refresh the front tab's tools and hides the loading panel. The bars' events zoom
 * the picture through the scale transform, send it to a class, or close the layer. Closing also
 * restores TeachMain's board, pen and resInfo, which this viewer shares with TeachMain.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using bbtPublic;
using zalveza.kthd;
using zalveza.mycontrol;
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
        private ResourseInfo resInfo;
        private TeachMain teachMain;

        /// <summary>
        /// 打开图片资源 (TeachMain sets img.Source)
        /// </summary>
        public PictureViewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            this.resInfo = resInfo;
            this.teachMain = teachMain;
            InitToolLayer();
            // Once OpenRes has placed the tab, the tools of the tab in front are shown and the pen bound.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Queued with BeginInvoke so it runs after the constructor returns and the tab has
                // been placed; null stands in for the event arguments.
                teachMain.tabControl_SelectionChanged(this, null);
                teachMain.loading.Hide();
            }));
        }

        private void InitToolLayer()
        {
            inkCanvas = new InkCanvas();
            // A transparent brush, unlike no background, still takes pen input over the whole area
            // while showing what lies beneath.
            inkCanvas.Background = new SolidColorBrush(Colors.Transparent);
            inkCanvas.Margin = new Thickness(10);
            toolLayer = ObjectiveResult.NewToolLayer(teachMain);
            ViewTool_Left = AddViewTool("Left");
            ViewTool_Right = AddViewTool("Right");
            // The mode is set before InitCanvas, which receives it, so the picture opens in pen
            // mode.
            teachMain.drawMode = "drawPen";
            toolLayer.border_blackboard.Child = inkCanvas;
            toolLayer.InitCanvas(inkCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
        }

        /// <summary>
        /// A button bar (close, zoom, send) at the bottom left or right of the picture, owned by the tool layer.
        /// </summary>
        private ViewTool AddViewTool(string position)
        {
            ViewTool viewTool = new ViewTool(resInfo.isLocalResource);
            viewTool.ButtonVisible("task");
            viewTool.PositionTag = position;
            viewTool.OwnerName = "PictureViewer";
            // The right bar's left edge is the resource area's width plus 10, minus the bar's
            // width. For example 1000 + 10 - 200 = 810. The top sits 25 above the bottom: with a
            // height of 800 and a bar of 60, 800 - 25 - 60 = 715.
            viewTool.Left = position == "Left" ? 30 : teachMain.border_res.RenderSize.Width + 10 - viewTool.Width;
            viewTool.Top = teachMain.border_res.RenderSize.Height - 25 - viewTool.Height;
            // Owned by the tool layer, the bar stays above it and closes when the layer closes.
            viewTool.Owner = toolLayer;
            viewTool.CloseClick += ViewTool_CloseClick;
            viewTool.ZoomInClick += ViewTool_ZoomInClick;
            viewTool.ZoomOutClick += ViewTool_ZoomOutClick;
            viewTool.SendClick += ViewTool_SendClick;
            viewTool.Show();
            return viewTool;
        }

        /// <summary>
        /// 放大
        /// </summary>
        public void ViewTool_ZoomInClick(object sender, RoutedEventArgs e)
        {
            // ScaleY is changed first and then copied to ScaleX, so both stay equal: 1.0, then
            // 1.2, then 1.44. Zooming out divides by the same factor, so in followed by out
            // returns to the old size.
            scale.ScaleX = scale.ScaleY *= 1.2;
        }

        /// <summary>
        /// 缩小
        /// </summary>
        public void ViewTool_ZoomOutClick(object sender, RoutedEventArgs e)
        {
            scale.ScaleX = scale.ScaleY /= 1.2;
        }

        private void ViewTool_CloseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Restores TeachMain's own board: hides the resource area and switch buttons,
                // shows its bars, and binds the pen to its current canvas. Any exception in these
                // steps is swallowed.
                teachMain.border_res.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);
                teachMain.DrawBg = 0;
                teachMain.resInfo = null;
                toolLayer.Close();
            }
            catch
            {
            }
        }

        private void ViewTool_SendClick(object sender, RoutedEventArgs e)
        {
            if (LoginInfo.classList == null)
            {
                Alert.Show("当前账号还没有班级，请先绑定班级信息！", teachMain);
                return;
            }
            SelectClass selectClass = new SelectClass("请选择接收班级");
            selectClass.Owner = teachMain;
            if (selectClass.ShowDialog() != true)
                return;
            string result = "";
            // The outcome text comes back through result and is shown in the message box.
            ResourseHelper.SendRes_ToClass(PersonalityClass.ClassID, PersonalityClass.GradeID, PersonalityClass.GradeName, PersonalityClass.ClassName, resInfo, ref result);
            new MsgBoxEx(2, result).Show();
        }
    }
}
