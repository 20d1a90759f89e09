/*
 * Shows an Excel workbook inside the teaching screen. The constructor queues Open on the UI
 * dispatcher. Open starts Excel and opens the resource read-only, and when that queued call
 * completes, task_Completed finds Excel's window, reparents it into a WinForms panel inside addDp,
 * and builds a transparent ink layer with two floating toolbars over it. The toolbar buttons
 * scroll, zoom, send the resource to a class or close it, and the scroll and zoom handlers act
 * through dsoFramer.ActiveWindow. The viewer changes teachMain's border_res, DrawBg, resInfo,
 * resOpenList and pen on open, and restores them on close or failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Excel = Microsoft.Office.Interop.Excel;
using zalveza.PublicClass;
using zalveza.mycontrol;
using System.Windows.Media;
using bbtPublic;

namespace zalveza.ResView
{
    /// <summary>
    /// excel_viewer.xaml 的交互逻辑
    /// </summary>
    public partial class excel_viewer : UserControl
    {
        public string filePath { get; set; }
        /// <summary>
        /// The Excel application object created by Open; every toolbar handler and both cleanup
        /// paths go through it, so it stays null if the constructor without arguments is used.
        /// </summary>
        public Excel.Application dsoFramer;
        public ResourseInfo resInfo { get; set; }
        public ToolLayer toolLayer;
        public ViewTool ViewTool_Left;
        public ViewTool ViewTool_Right;
        public InkCanvas inkCanvas;
        public TeachMain teachMain { get; set; }
        /// <summary>
        /// Stays zero until task_Completed finds the spreadsheet window; a non-zero value is what
        /// ends the polling loop.
        /// </summary>
        private IntPtr officeHHwnd = IntPtr.Zero;
        public excel_viewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 打开excel资源
        /// </summary>
        /// <param name="resInfo"></param>
        /// <param name="teachMain"></param>
        public excel_viewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            this.resInfo = resInfo;
            this.teachMain = teachMain;
            #region test
            // Open runs later as a queued UI-thread operation rather than inside the constructor,
            // so the control is fully built before Excel starts.
            var task = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Open();
            }));
            // When the control is constructed on the UI thread, the queued Open cannot finish
            // before this handler is attached, so task_Completed always runs after Open.
            task.Completed += task_Completed;
            #endregion
        }
        /// <summary>
        /// 加载excel文档
        /// </summary>
        private void Open()
        {
            try
            {
                dsoFramer = new Excel.Application();
                string filename = resInfo.LocalPath;
                // Excel parameter options. Most of these are self-explanatory.
                object defaultArg = Type.Missing;
                // Only the third argument, Excel's ReadOnly, carries a value; every other position
                // is Type.Missing, so the variable names have no effect and Excel uses its own
                // default for each.
                object readOnly = true;
                object isVisible = Type.Missing;
                object defaultArg1 = Type.Missing;
                object format = Type.Missing;
                object defaultArg2 = Type.Missing;
                object delimiter = Type.Missing;
                object addToMru = Type.Missing;
                object notEmbeded = Type.Missing;
                object saveCopy = Type.Missing;
                object password = Type.Missing;
                object writePassword = Type.Missing;
                object ignoreReadOnlyrec = Type.Missing;
                object origin = Type.Missing;
                object delimited = Type.Missing;
                dsoFramer.Workbooks.Open(filename,
                defaultArg,
                readOnly,
                defaultArg1,
                defaultArg2,
                format,
                delimiter,
                addToMru,
                notEmbeded,
                saveCopy,
                password,
                writePassword,
                ignoreReadOnlyrec,
                origin,
                delimited);
                // The window must be visible here, because task_Completed later searches for it by
                // window and embeds it.
                dsoFramer.Visible = true;
                //需要全屏可以使用此属性//
                dsoFramer.DisplayFullScreen = true;
            }
            catch (Exception ex)
            {
                // The alert and screen restore happen only when Office is reported as not
                // installed. Any other failure drops the resource from the open list and is
                // logged; task_Completed then finds no workbook window, and its catch quits Excel.
                if (SystemVersion.OfficeVersion() == "未安装Office")
                {
                    Alert.Show("检测到本机未安装Office软件,请先安装Office软件后再使用此功能");
                    try
                    {
                        teachMain.border_res.Visibility = Visibility.Collapsed;
                        teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                        teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                        teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                        teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                        teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);
                        //关闭Excel 
                        dsoFramer.Workbooks.Close();
                        dsoFramer.Quit();
                        teachMain.DrawBg = 0;
                        teachMain.resInfo = null;
                        toolLayer.Close();
                    }
                    catch
                    {
                        return;
                    }
                    return;
                }
                // Removing the resource from the open list, logging the error and hiding the
                // loading indicator all happen only on this non-Office path.
                teachMain.resOpenList.Remove(resInfo);
                LogText LogText = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                LogText.ErrWriter(ex, "word_viewer.Open");
                teachMain.loading.Hide();
            }
        }

        void task_Completed(object sender, EventArgs e)
        {
            if (resInfo != null)
            {
                // The workbook window is activated before each action, because zoom and scroll
                // only work on an active, shown window. When Open failed there is no workbook
                // window (or no Excel at all), and the catch below restores the board.
                try
                {
                    dsoFramer.ActiveWindow.ActivatePrevious();
                    officeHHwnd = IntPtr.Zero;
                    // Polls every 100 ms until the spreadsheet window appears, and blocks the UI
                    // thread while it waits; after 10 s without it the open is given up, and the
                    // catch below quits Excel and restores the board.
                    int waited = 0;
                    while (officeHHwnd == IntPtr.Zero)
                    {
                        if (++waited > 100)
                        {
                            throw new TimeoutException("excel window of " + resInfo.LocalPath + " not found");
                        }
                        System.Threading.Thread.Sleep(100);
                        // The window is looked up by extension and by a file name built from resId
                        // and the lower-cased extension; for example, resId 42 and resExt "XLSX"
                        // give "42.xlsx".
                        officeHHwnd = OfficeHelper.GetOfficeHwnd(resInfo.resExt, resInfo.resId + "." + resInfo.resExt.ToLower());
                        if (officeHHwnd != IntPtr.Zero)
                        {
                            // The panel and host are created once, on the pass that finds the
                            // window, because the non-zero handle then ends the loop.
                            System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
                            System.Windows.Forms.Integration.WindowsFormsHost windowsFormsHost = new System.Windows.Forms.Integration.WindowsFormsHost();
                            windowsFormsHost.Child = panel;
                            addDp.Children.Add(windowsFormsHost);
                            windowsFormsHost.HorizontalAlignment = HorizontalAlignment.Stretch;
                            windowsFormsHost.VerticalAlignment = VerticalAlignment.Stretch;
                            // With the panel as its parent, the Excel window is clipped to and
                            // moves with the hosted panel in addDp.
                            long num = Win32API.SetParent((int)officeHHwnd, panel.Handle.ToInt32());
                            //添加API函数以实现直接设置Office文档  
                            Win32API.SetWindowLong(new System.Runtime.InteropServices.HandleRef(this, officeHHwnd), -16, 0x10000000);
                            // The size is taken once from border_res's current ActualWidth and
                            // ActualHeight, and is not updated here if border_res is later
                            // resized.
                            Win32API.MoveWindow((IntPtr)officeHHwnd, 0, 0, (int)teachMain.border_res.ActualWidth, (int)teachMain.border_res.ActualHeight, true);
                        }
                    }

                    // inkCanvas is null only on the first completion, so the tool layer and
                    // toolbars are built once per viewer.
                    if (inkCanvas == null)
                    {
                        InitToolLayer();
                        //当快速点击两个文件的时，前一个文件请求打开较慢应该使用后一个请求的toolLayer
                        //如果发生上述问题应该放弃打开前一个文件
                        if (((teachMain.tabControl.SelectedItem as TabItem).Tag as ResourseInfo).resId == resInfo.resId)
                        {

                        }
                        else
                        {
                            // The windows have already been shown by InitToolLayer, so they are
                            // hidden again when another tab became selected while this file was
                            // loading.
                            toolLayer.Visibility = Visibility.Collapsed;
                            ViewTool_Left.Visibility = Visibility.Collapsed;
                            ViewTool_Right.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                catch (Exception ex)
                {
                    //当正在打开文档在没打开完成时，退出可能会发生异常
                    //需要退出Excel进程并恢复桌面资源栏
                    try
                    {
                        teachMain.DrawBg = 0;
                        teachMain.border_res.Visibility = Visibility.Collapsed;
                        teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                        teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                        teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                        teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                        dsoFramer.Workbooks.Close();
                        dsoFramer.Quit();
                        toolLayer.Close();
                        teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);
                    }
                    catch
                    {

                    }
                    // This runs even if the cleanup above threw, so the resource always leaves the
                    // open list and the error is logged.
                    teachMain.resOpenList.Remove(resInfo);
                    LogText LogText = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    LogText.ErrWriter(ex);
                }
                //界面刷新
                teachMain.tabControl_SelectionChanged(this, null);
            }
            // The loading indicator is hidden whether or not a resource was set.
            teachMain.loading.Hide();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dsoFramer == null)
                {
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds the drawing overlay: a transparent InkCanvas inside a ToolLayer window placed
        /// over border_res, with one ViewTool at each bottom corner owned by that layer. DrawBg is
        /// set to 1 here, and the cleanup paths set it back to 0.
        /// </summary>
        private void InitToolLayer()
        {
            inkCanvas = new InkCanvas();
            inkCanvas.HorizontalAlignment = HorizontalAlignment.Stretch;
            inkCanvas.VerticalAlignment = VerticalAlignment.Stretch;
            SolidColorBrush backgroundBrush = new SolidColorBrush(Colors.Transparent);
            inkCanvas.Background = backgroundBrush;
            inkCanvas.Margin = new Thickness(10, 10, 10, 10);

            teachMain.border_res.Visibility = Visibility.Visible;
            teachMain.DrawBg = 1;
            toolLayer = new ToolLayer();
            // For example, a 1200 by 700 border_res gives a 1190 by 675 layer at position 10,10.
            toolLayer.Width = teachMain.border_res.RenderSize.Width - 10;
            toolLayer.Height = teachMain.border_res.RenderSize.Height - 25;
            toolLayer.Left = 10;
            toolLayer.Top = 10;
            toolLayer.Owner = teachMain;
            toolLayer.Show();

            ViewTool_Left = new ViewTool(resInfo.isLocalResource);
            ViewTool_Left.ButtonVisible("doc");
            ViewTool_Left.PositionTag = "Left";
            ViewTool_Left.OwnerName = "excel_viewer";
            ViewTool_Left.Left = 30;
            // The toolbar sits 25 pixels plus its own height above the bottom; with a height of
            // 700 and a toolbar height of 60, Top is 615.
            ViewTool_Left.Top = teachMain.border_res.RenderSize.Height - 25 - ViewTool_Left.Height;
            ViewTool_Left.Owner = toolLayer;
            // Both toolbars attach the same handlers, so the buttons on either side act on the
            // same workbook and close the same viewer.
            ViewTool_Left.CloseClick += ViewTool_CloseClick;
            ViewTool_Left.PreClick += ViewTool_PreClick;
            ViewTool_Left.btn_Pre.ToolTip = "上一行";
            ViewTool_Left.NextClick += ViewTool_NextClick;
            ViewTool_Left.btn_Next.ToolTip = "下一行";
            ViewTool_Left.ZoomInClick += ViewTool_ZoomInClick;
            ViewTool_Left.ZoomOutClick += ViewTool_ZoomOutClick;
            ViewTool_Left.SendClick += ViewTool_SendClick;
            ViewTool_Left.Show();

            ViewTool_Right = new ViewTool(resInfo.isLocalResource);
            ViewTool_Right.ButtonVisible("doc");
            ViewTool_Right.PositionTag = "Right";
            ViewTool_Right.OwnerName = "excel_viewer";
            // Right-aligned against border_res plus the 10-pixel offset; with a width of 1200 and
            // a toolbar width of 80, Left is 1130.
            ViewTool_Right.Left = (teachMain.border_res.RenderSize.Width + 10) - ViewTool_Right.Width;
            ViewTool_Right.CloseClick += ViewTool_CloseClick;
            ViewTool_Right.PreClick += ViewTool_PreClick;
            ViewTool_Right.btn_Pre.ToolTip = "上一行";
            ViewTool_Right.NextClick += ViewTool_NextClick;
            ViewTool_Right.btn_Next.ToolTip = "下一行";
            ViewTool_Right.ZoomInClick += ViewTool_ZoomInClick;
            ViewTool_Right.ZoomOutClick += ViewTool_ZoomOutClick;
            ViewTool_Right.SendClick += ViewTool_SendClick;
            // The height of ViewTool_Left is used here, so both toolbars sit on the same line when
            // their heights match.
            ViewTool_Right.Top = teachMain.border_res.RenderSize.Height - 25 - ViewTool_Left.Height;
            ViewTool_Right.Owner = toolLayer;
            ViewTool_Right.Show();

            teachMain.drawMode = "drawPen";
            InkCanvas inkCanvas1 = inkCanvas;
            // The ink canvas becomes the layer's blackboard content, so pen strokes are drawn over
            // the embedded Excel area using the shared pen colour and thickness.
            toolLayer.border_blackboard.Child = inkCanvas1;
            toolLayer.InitCanvas(inkCanvas1, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
        }

        private void ViewTool_CloseClick(object sender, RoutedEventArgs e)
        {
            // All steps share one empty catch, so if any step throws, the steps after it are
            // skipped without notice.
            try
            {
                teachMain.border_res.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                // The pen goes back to the main canvas, and resInfo is cleared so the main screen
                // treats no resource as open; the workbook is closed and Excel quit.
                teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);
                teachMain.DrawBg = 0;
                teachMain.resInfo = null;
                dsoFramer.Workbooks.Close();
                dsoFramer.Quit();
                toolLayer.Close();
            }
            catch
            { }
        }



        /// <summary>
        /// 向上翻页
        /// </summary>
        /// <returns></returns>
        public void ViewTool_PreClick(object sender, RoutedEventArgs e)
        {
            dsoFramer.ActiveWindow.ActivatePrevious();
            // SmallScroll's first argument counts rows scrolled down, so -1 moves the view up one
            // row.
            dsoFramer.ActiveWindow.SmallScroll(-1, Type.Missing, Type.Missing, Type.Missing);
        }

        /// <summary>
        /// 向下翻页
        /// </summary>
        /// <returns></returns>
        public void ViewTool_NextClick(object sender, RoutedEventArgs e)
        {
            dsoFramer.ActiveWindow.ActivatePrevious();
            // Scrolls the view down one row; the activation above is needed for the same reason as
            // in the zoom handlers.
            dsoFramer.ActiveWindow.SmallScroll(1, Type.Missing, Type.Missing, Type.Missing);
        }

        /// <summary>
        /// 放大(必须要在激活状态下才可以操作对于隐藏方式不能放大或缩小需要先显示操作执行</summary>
        private void ViewTool_ZoomInClick(object sender, RoutedEventArgs e)
        {
            dsoFramer.ActiveWindow.ActivatePrevious();
            // Zoom is a percentage, so each click adds 10 points, for example 100 to 110, up to
            // the 400 Excel accepts.
            dsoFramer.ActiveWindow.Zoom = Math.Min(dsoFramer.ActiveWindow.Zoom + 10, 400);
        }

        /// <summary>
        /// 缩小
        /// </summary>
        private void ViewTool_ZoomOutClick(object sender, RoutedEventArgs e)
        {
            dsoFramer.ActiveWindow.ActivatePrevious();
            // Each click takes 10 points off the zoom, for example 100 to 90, down to the 10
            // Excel accepts.
            dsoFramer.ActiveWindow.Zoom = Math.Max(dsoFramer.ActiveWindow.Zoom - 10, 10);
        }
        /// <summary>
        /// 发送资源
        /// </summary>
        private void ViewTool_SendClick(object sender, RoutedEventArgs e)
        {
            // A null class list blocks sending; an empty but non-null list is not checked here and
            // goes on to the class dialog.
            if (LoginInfo.classList == null)
            {
                Alert.Show("当前账号还没有班级，请先绑定班级信息！", teachMain);
                return;
            }
            //在此处选择班级后发送
            SelectClass selectClass = new SelectClass("请选择接收班级");
            selectClass.Owner = teachMain;
            // Closing or cancelling the dialog returns without sending anything.
            if (selectClass.ShowDialog() != true)
                return;
            string result = "";
            // The class and grade values are read from the static PersonalityClass fields, not
            // from the selectClass object; the helper fills result by reference, and the message
            // box shows it.
            ResourseHelper.SendRes_ToClass(PersonalityClass.ClassID, PersonalityClass.GradeID, PersonalityClass.GradeName, PersonalityClass.ClassName, resInfo, ref result);
            zalveza.mycontrol.MsgBoxEx aa = new zalveza.mycontrol.MsgBoxEx(2, result);
            aa.Show();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
