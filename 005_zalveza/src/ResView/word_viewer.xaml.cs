/*
 * Shows a local document read-only in Word, inside a tab of TeachMain. The constructor queues
 * Open, which starts Word, waits for its window and moves that window into a WinForms panel. Open
 * then lays a tool layer over it, with an ink canvas and two button bars. The bars' events scroll
 * and zoom Word, send the resource to a class, or close the viewer. Closing returns TeachMain to
 * its board and shuts Word and the tool layer. A failure while opening closes the viewer the same
 * way and drops the resource from TeachMain's open list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Word = Microsoft.Office.Interop.Word;
using zalveza.PublicClass;
using zalveza.kthd;
using zalveza.mycontrol;
using bbtPublic;

namespace zalveza.ResView
{
    /// <summary>
    /// word_viewer.xaml 的交互逻辑
    /// </summary>
    public partial class word_viewer : UserControl
    {
        public string filePath { get; set; }
        /// <summary>
        /// Open sets this. The page and zoom handlers call it directly, so they expect Open to have
        /// created Word.
        /// </summary>
        public Word.Application dsoFramer;
        public ResourseInfo resInfo { get; set; }
        public ToolLayer toolLayer;
        public ViewTool ViewTool_Left;
        public ViewTool ViewTool_Right;
        /// <summary>
        /// The layer the teacher writes on over the document. It sits in the tool layer's
        /// border_blackboard.
        /// </summary>
        public InkCanvas inkCanvas;
        private TeachMain teachMain;

        /// <summary>
        /// 打开word资源
        /// </summary>
        public word_viewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            this.resInfo = resInfo;
            this.teachMain = teachMain;
            // As in excel_viewer, Word is started after the tab is placed.
            Dispatcher.BeginInvoke(new Action(Open));
        }

        /// <summary>
        /// Opens the file read-only in Word, moves Word's window (found by the file name resId.ext)
        /// into this control and lays the ink layer over it.
        /// </summary>
        private void Open()
        {
            try
            {
                dsoFramer = new Word.Application();
                // The third argument opens the file read-only, so marks made in the session cannot
                // be saved into it.
                dsoFramer.Documents.Open(resInfo.LocalPath, Type.Missing, true);
                // Word is made visible before the search, so that its window exists to be found.
                dsoFramer.Visible = true;
                IntPtr officeHHwnd = IntPtr.Zero;
                // After 10 s without Word's window the open is given up, and the catch below
                // closes the viewer.
                int waited = 0;
                // The count is checked before each pause. That allows at most 100 lookups, each
                // after 100 ms, and the 101st pass throws.
                while (officeHHwnd == IntPtr.Zero)
                {
                    if (++waited > 100)
                    {
                        throw new TimeoutException("word window of " + resInfo.LocalPath + " not found");
                    }
                    System.Threading.Thread.Sleep(100);
                    // Word's window is matched by the file name with the extension in lower case,
                    // for example resId "a1" and resExt "DOC" give "a1.doc".
                    officeHHwnd = OfficeHelper.GetOfficeHwnd(resInfo.resExt, resInfo.resId + "." + resInfo.resExt.ToLower());
                }
                // SetParent needs a Win32 handle as the new parent, and WPF elements have none.
                // The WinForms panel hosted here supplies one.
                System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
                addDp.Children.Add(new System.Windows.Forms.Integration.WindowsFormsHost { Child = panel });
                Win32API.SetParent((int)officeHHwnd, panel.Handle.ToInt32());
                Win32API.SetWindowLong(new System.Runtime.InteropServices.HandleRef(this, officeHHwnd), -16, 0x10000000);
                // The window fills the panel from its corner, at the current actual size of
                // TeachMain's resource border.
                Win32API.MoveWindow(officeHHwnd, 0, 0, (int)teachMain.border_res.ActualWidth, (int)teachMain.border_res.ActualHeight, true);
                InitToolLayer();
                // If the user moved to another tab while Word was starting, the layer and bars are
                // hidden so they do not cover that tab.
                if (((teachMain.tabControl.SelectedItem as TabItem).Tag as ResourseInfo).resId != resInfo.resId)
                {
                    toolLayer.Visibility = Visibility.Collapsed;
                    ViewTool_Left.Visibility = Visibility.Collapsed;
                    ViewTool_Right.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // The Office check only picks whether to show the install message. Any exception
                // still closes the viewer.
                if (SystemVersion.OfficeVersion() == "未安装Office")
                {
                    Alert.Show("检测到本机未安装Office软件,请先安装Office软件后再使用此功能");
                }
                // The close handler's empty catch ends cleanup quietly when a step throws, such as
                // closing a Word instance that was never created.
                ViewTool_CloseClick(null, null);
                teachMain.resOpenList.Remove(resInfo);
                new LogText(DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter(ex, "word_viewer.Open");
            }
            // These run after both success and failure, so TeachMain refreshes its tab state and
            // the loading screen is hidden either way.
            teachMain.tabControl_SelectionChanged(this, null);
            teachMain.loading.Hide();
        }

        private void InitToolLayer()
        {
            inkCanvas = new InkCanvas();
            inkCanvas.Background = new SolidColorBrush(Colors.Transparent);
            inkCanvas.Margin = new Thickness(10);
            toolLayer = ObjectiveResult.NewToolLayer(teachMain);
            ViewTool_Left = AddViewTool("Left");
            ViewTool_Right = AddViewTool("Right");
            // Pen mode is set before InitCanvas, which receives it.
            teachMain.drawMode = "drawPen";
            toolLayer.border_blackboard.Child = inkCanvas;
            toolLayer.InitCanvas(inkCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
        }

        /// <summary>
        /// A button bar at the bottom left or right of the document, owned by the tool layer.
        /// </summary>
        private ViewTool AddViewTool(string position)
        {
            // The flag lets ButtonVisible hide Send for a local file. "doc" shows the page and
            // zoom buttons and hides Refresh.
            ViewTool viewTool = new ViewTool(resInfo.isLocalResource);
            viewTool.ButtonVisible("doc");
            viewTool.PositionTag = position;
            viewTool.OwnerName = "word_viewer";
            // With a border 1000 wide and a bar 200 wide, the right bar's Left is 810. Top sits 25
            // plus the bar's height above the border's bottom.
            viewTool.Left = position == "Left" ? 30 : teachMain.border_res.RenderSize.Width + 10 - viewTool.Width;
            viewTool.Top = teachMain.border_res.RenderSize.Height - 25 - viewTool.Height;
            viewTool.Owner = toolLayer;
            // Both bars use the same handlers, so either edge's buttons act alike.
            viewTool.CloseClick += ViewTool_CloseClick;
            viewTool.PreClick += ViewTool_PreClick;
            viewTool.NextClick += ViewTool_NextClick;
            viewTool.ZoomInClick += ViewTool_ZoomInClick;
            viewTool.ZoomOutClick += ViewTool_ZoomOutClick;
            viewTool.SendClick += ViewTool_SendClick;
            viewTool.Show();
            return viewTool;
        }

        /// <summary>
        /// Back to the board; Word and the tool layer (with its bars) are closed.
        /// </summary>
        private void ViewTool_CloseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The board is restored first, so it is shown even if closing Word afterwards
                // throws.
                teachMain.border_res.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                // The pen is set again on the board page that was showing, at canvasIndex.
                teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);
                teachMain.DrawBg = 0;
                teachMain.resInfo = null;
                dsoFramer.Close();
                toolLayer.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 向上翻页
        /// </summary>
        public void ViewTool_PreClick(object sender, RoutedEventArgs e)
        {
            dsoFramer.Activate();
            // LargeScroll's second argument scrolls up one screen; NextClick passes the first to
            // scroll down. Activate first gives Word the input.
            dsoFramer.ActiveWindow.LargeScroll(Type.Missing, 1, Type.Missing, Type.Missing);
        }

        /// <summary>
        /// 向下翻页
        /// </summary>
        public void ViewTool_NextClick(object sender, RoutedEventArgs e)
        {
            dsoFramer.Activate();
            dsoFramer.ActiveWindow.LargeScroll(1, Type.Missing, Type.Missing, Type.Missing);
        }

        private void ViewTool_ZoomInClick(object sender, RoutedEventArgs e)
        {
            // Each click adds 10 percent, up to 500; for example 100 becomes 110, and 495 becomes
            // 500.
            dsoFramer.ActiveWindow.View.Zoom.Percentage = Math.Min(dsoFramer.ActiveWindow.View.Zoom.Percentage + 10, 500);
        }

        private void ViewTool_ZoomOutClick(object sender, RoutedEventArgs e)
        {
            // The zoom is floored at 10 percent, so 15 becomes 10.
            dsoFramer.ActiveWindow.View.Zoom.Percentage = Math.Max(dsoFramer.ActiveWindow.View.Zoom.Percentage - 10, 10);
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
            // The class is read from PersonalityClass's static fields after the dialog returns
            // true. The outcome text comes back through result and is shown in a message box.
            ResourseHelper.SendRes_ToClass(PersonalityClass.ClassID, PersonalityClass.GradeID, PersonalityClass.GradeName, PersonalityClass.ClassName, resInfo, ref result);
            new MsgBoxEx(2, result).Show();
        }
    }
}
