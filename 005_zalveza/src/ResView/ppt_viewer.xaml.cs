/*
 * Opens a PowerPoint file through COM interop as a looping, read-only slide show, embeds the show
 * window in this control and keeps one ink canvas per slide on a tool layer window above it. The
 * constructor queues OpenPPT on the WPF dispatcher, and task_Completed then finds the show window,
 * reparents it, builds the canvases and creates the tool layer with two toolbars. PowerPoint's
 * show events and the toolbar buttons both move slides and share clickType, fristSlide,
 * nextPPTShow and the static flags pptym and SocketIsBusines to decide when to send socket
 * messages and refresh the page counter.
 */
using zalveza.PublicClass;
using PowerPoint;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using bbtPublic;
using System.Windows.Controls;

namespace zalveza.ResView
{
    /// <summary>
    /// ppt_viewer.xaml 的交互逻辑
    /// </summary>
    public partial class ppt_viewer : UserControl
    {
        [DllImport("user32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public extern static void mouse_event(int dwFlags, int dx, int dy, int dwData, int dwExtraInfo);

        [DllImport("user32.dll")]
        static extern void keybd_event(
        byte bVk,    //虚拟键值
        byte bScan,// 一般为0
        uint dwFlags,    //这里是整数类型 0 为按下，2为释放
        uint dwExtraInfo  //这里是整数类型 一般情况下设成为 0
       );
        [DllImport("user32.dll")]
        static extern byte MapVirtualKey(byte wCode, int wMap);

        /// <summary>
        /// 要打开的文件路径
        /// </summary>
        public string filePath { get; set; }
        /// <summary>
        /// 要打开文件的资源
        /// </summary>
        public PublicClass.ResourseInfo resInfo { get; set; }
        /// <summary>
        /// 打开ppt时画笔数集合
        /// </summary>
        public List<InkCanvas> listCanvas;
        /// <summary>
        /// 文件总页数
        /// </summary>
        public int SlideCount { get; set; }

        /// <summary>
        /// The open presentation, set by OpenPPT; it is null until the file has been opened.
        /// </summary>
        public _Presentation objPres1;
        /// <summary>
        /// PowerPoint application object created in OpenPPT; its show events feed the four ObjApp
        /// handlers, and calling Quit on it ends the show.
        /// </summary>
        public PowerPoint.Application dsoFramer;
        Presentations objPresSet;
        Slides objSlides;
        /// <summary>
        /// Assigned only after the show runs; task_Completed treats null here as a failed open.
        /// </summary>
        public SlideShowWindows objSSWs;
        SlideShowSettings objSSS; //幻灯片放映设置相关的对象
        /// <summary>
        /// 当前查看页
        /// </summary>
        public int CurrentSlide
        {
            get
            {
                // Gives the 1-based position of the running show for ppt and pptx resources, and 1
                // for any other extension or when the show window cannot be read. Callers index
                // listCanvas with this value minus 1, so slide 3 uses listCanvas[2].
                if (resInfo.resExt.ToLower().Equals("ppt") || resInfo.resExt.ToLower().Equals("pptx"))
                {
                    try
                    {
                        return objPres1.SlideShowWindow.View.CurrentShowPosition;
                    }
                    catch
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
        }
       

        /// <summary>
        /// Window drawn over the embedded show; it holds the current slide's canvas in
        /// border_blackboard and owns both toolbars. InitToolLayer creates it once.
        /// </summary>
        public ToolLayer toolLayer;
        public ViewTool ViewTool_Left;
        public ViewTool ViewTool_Right;

        string nowCount;
        /// <summary>
        /// "1" after a forward move (the starting value) and "0" after a toolbar back press while
        /// BBTPublic.SocketCout is 0; OnNext and NextSlide pick their message code from it.
        /// </summary>
        string clickType = "1";
        /// <summary>
        /// Stays 0 until the first OnNext or NextSlide event; that first event sends nothing and
        /// only sets this to 1.
        /// </summary>
        int fristSlide = 0;
        public string _openState = "";
        /// <summary>
        /// Native handle of the show window once task_Completed finds it, zero until then.
        /// </summary>
        public IntPtr officeHHwnd = IntPtr.Zero;
        /// <summary>
        /// Set to 1 by a click on the last slide; the next click seen on another slide sends one
        /// message and clears it.
        /// </summary>
        int nextPPTShow = 0;

        /// <summary>
        /// This form only builds the controls and the empty canvas list; it opens nothing, so
        /// resInfo and teachMain stay unset.
        /// </summary>
        public ppt_viewer()
        {
            InitializeComponent();
            listCanvas = new List<InkCanvas>();
        }

        public TeachMain teachMain { get; set; }
        public ppt_viewer(PublicClass.ResourseInfo resInfo, TeachMain teachMain, string openState)
        {
            InitializeComponent();
            listCanvas = new List<InkCanvas>();
            this.resInfo = resInfo;
            this.teachMain = teachMain;
            this._openState = openState;

            // OpenPPT is queued on the application dispatcher instead of running here, so the
            // constructor returns at once; task_Completed is attached to the operation and runs on
            // the UI thread after OpenPPT, including after OpenPPT's own catch has run.
            System.Windows.Threading.DispatcherOperation task = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OpenPPT();

            }));
            task.Completed += task_Completed;

        }
        public delegate void OpenPPTHandler();
        private void OpenPPT()
        {
            try
            {
                // The PowerPoint application is created through the interop class. If this fails
                // the catch below runs, and objPres1 and objSlides stay null.
                dsoFramer = new PowerPoint.Application();
                dsoFramer.Visible = MsoTriState.msoTrue;
                // Handlers are attached before the file is opened and the show runs, so the events
                // raised as the show starts also reach them; fristSlide makes OnNext and NextSlide
                // skip that first one.
                dsoFramer.SlideShowNextSlide += ObjApp_SlideShowNextSlide;
                dsoFramer.SlideShowNextClick += ObjApp_SlideShowNextClick;
                dsoFramer.SlideShowOnNext += ObjApp_SlideShowOnNext;
                dsoFramer.SlideShowOnPrevious += ObjApp_SlideShowOnPrevious;
                objPresSet = dsoFramer.Presentations;
                // The second argument opens the file read-only, and the fourth opens it without
                // its own document window.
                objPres1 = objPresSet.Open(resInfo.LocalPath, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                objSlides = objPres1.Slides;
                // Show command 0 hides PowerPoint's main window; only the show window, which
                // task_Completed embeds later, stays in use.
                Win32API.ShowWindow(dsoFramer.Windows.Application.HWND, (short)0);
                objSSS = objPres1.SlideShowSettings;
                // With looping on, the show returns from the last slide to the first instead of
                // ending; ObjApp_SlideShowNextClick detects that wrap through nextPPTShow.
                objSSS.LoopUntilStopped = MsoTriState.msoTrue;

                objSSS.Run();
               
                // Assigned only after Run returns; if any earlier step throws, objSSWs stays null
                // and task_Completed gives up at once.
                objSSWs = dsoFramer.SlideShowWindows;
                Win32API.ShowWindow(objSSWs.Application.HWND, (short)0);

            }
            catch (Exception ex)
            {

                // The Office check only decides whether the user is alerted and the board is
                // restored here; every failure, with Office installed or not, removes the resource
                // from the open list, logs the exception and hides the loading indicator.
                if (bbtPublic.SystemVersion.OfficeVersion() == "未安装Office")
                {
                    mycontrol.Alert.Show("检测到本机未安装Office软件,请先安装Office软件后再使用此功能");
                    try
                    {
                        teachMain.border_res.Visibility = Visibility.Collapsed;
                        teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                        teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                        teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                        teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                        // teachMain's own pen is bound again to its current canvas, taking the
                        // board back from the presentation.
                        teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);

                        teachMain.DrawBg = 0;
                        teachMain.resInfo = null;
                        dsoFramer.Quit();
                        objPres1.Close();
                        toolLayer.Close();
                    }
                    catch
                    {
                        // PowerPoint and the tool layer were never created, so closing them fails;
                        // the resource still leaves the open list below.
                    }
                }

                teachMain.resOpenList.Remove(resInfo);

                LogText logText = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                logText.ErrWriter(ex);
                teachMain.loading.Hide();

            }




        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch
            {

            }
        }
        /// <summary>
        /// Unlike ViewTool_CloseClick, this leaves teachMain's board, the tool layer and the
        /// toolbars as they are.
        /// </summary>
        public void setPowerpoint()
        {
            // Marking the deck saved before Close means the read-only presentation closes without
            // a save prompt; PowerPoint is quit only after it, while the presentation still exists.
            objPres1.Saved = MsoTriState.msoTrue;
            objPres1.Close();
            dsoFramer.Quit();
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void task_Completed(object sender, EventArgs e)
        {
            // With no resource nothing is embedded, but the loading indicator is still hidden at
            // the end.
            if (resInfo != null)
            {
                try
                {

                    officeHHwnd = IntPtr.Zero;
                    // This polls every 100 ms until the slideshow window is found by its file name,
                    // blocking the UI thread while it waits. When OpenPPT started no show, or after
                    // 10 s without the window, the open is given up and the catch below quits
                    // PowerPoint and restores the board.
                    int waited = 0;
                    while (officeHHwnd == IntPtr.Zero)
                    {
                        if (objSSWs == null || ++waited > 100)
                        {
                            throw new InvalidOperationException("slide show window of " + resInfo.LocalPath + " not found");
                        }
                        System.Threading.Thread.Sleep(100);
                        // The window is looked up by extension and by a file name built from the
                        // resource id, not by resInfo.LocalPath: id 42 with extension PPTX gives
                        // "42.pptx".
                        officeHHwnd = PublicClass.OfficeHelper.GetOfficeHwnd(resInfo.resExt, resInfo.resId + "." + resInfo.resExt.ToLower());
                        if (officeHHwnd != IntPtr.Zero)
                        {
                            // A WinForms Panel inside a WindowsFormsHost supplies a native window
                            // handle within the WPF tree, which SetParent needs as the new parent
                            // of the PowerPoint window; the host stretches to fill addDp.
                            System.Windows.Forms.Panel p1 = new System.Windows.Forms.Panel();
                            System.Windows.Forms.Integration.WindowsFormsHost ff = new System.Windows.Forms.Integration.WindowsFormsHost();
                            ff.Child = p1;
                            addDp.Children.Add(ff);
                            ff.HorizontalAlignment = HorizontalAlignment.Stretch;
                            ff.VerticalAlignment = VerticalAlignment.Stretch;
                            long l = Win32API.SetParent((int)officeHHwnd, p1.Handle.ToInt32());//将ppt窗口设置为面板的子窗口  
                            Win32API.SetWindowLong(new System.Runtime.InteropServices.HandleRef(this, (IntPtr)officeHHwnd), -16, 0x10000000);//去掉窗体的标题，边框等非客户区的与GWL_STYLE  
                            // Sized once from border_res's current ActualWidth and ActualHeight;
                            // this method does not resize it again.
                            Win32API.MoveWindow(officeHHwnd, 0, 0, (int)(teachMain.border_res.ActualWidth), (int)(teachMain.border_res.ActualHeight), true);//移动ppt窗口到适合大小  
                            // Read after embedding; the canvases below are built from this count.
                            SlideCount = objSlides.Count;

                            //添加画笔集合，一页一只笔
                            if (listCanvas.Count <= 0)
                            {
                                // The loop runs SlideCount + 1 times, so 10 slides give 11
                                // canvases with indices 0 to 10, and slide n uses listCanvas[n -
                                // 1]. Because of the Count check, canvases and the tool layer are
                                // built only on the first success.
                                for (int i = 0; i <= SlideCount; i++)
                                {
                                    AddCanvas();
                                }

                                // InitToolLayer needs the canvases, since it puts listCanvas[0] on
                                // the tool layer; it also sets DrawBg to 1 after the AddCanvas
                                // calls above left it at 0.
                                InitToolLayer();

                                // If another tab is selected by the time loading ends, the new
                                // tool layer and toolbars are hidden so they do not sit over
                                // another resource.
                                if (((teachMain.tabControl.SelectedItem as TabItem).Tag as PublicClass.ResourseInfo).resId == resInfo.resId)
                                {
                                }
                                else
                                {
                                    toolLayer.Visibility = Visibility.Collapsed;
                                    ViewTool_Left.Visibility = Visibility.Collapsed;
                                    ViewTool_Right.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }



                }
                catch (Exception ex)
                {
                    try
                    {
                        teachMain.DrawBg = 0;
                        teachMain.border_res.Visibility = Visibility.Collapsed;
                        teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                        teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                        teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                        teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                        dsoFramer.Quit();
                        toolLayer.Close();
                        teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);
                    }
                    catch
                    {
                    }
                    teachMain.resOpenList.Remove(resInfo);

                    LogText logText = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    logText.ErrWriter(ex);
                }
                // Runs after both success and failure, so the pen binding follows whichever tab is
                // selected now.
                teachMain.tabControl_SelectionChanged(this, null);//刷新一下画笔绑定

            }
            teachMain.loading.Hide();
        }

        /// <summary>
        /// PowerPoint raises this when the show moves forward; the work is queued on the dispatcher
        /// because it reads and changes teachMain's WPF controls.
        /// </summary>
        private void ObjApp_SlideShowOnNext(SlideShowWindow Wn)
        {

            System.Windows.Threading.DispatcherOperation task = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Events are dropped unless the selected tab's Tag is this viewer's resource, so
                // only the visible presentation sends messages or refreshes the counter.
                if (((teachMain.tabControl.SelectedItem as TabItem).Tag as PublicClass.ResourseInfo).resId != resInfo.resId)
                    return;
                // pptym = 1 means a toolbar click caused this move, and that click handler calls
                // getYM itself afterwards; the flag is consumed here so the counter is not
                // refreshed twice. OnNext and NextSlide test and clear the same static flag.
                if (bbtPublic.BBTPublic.pptym == 1)
                {
                    bbtPublic.BBTPublic.pptym = 0;
                }
                else
                {
                    teachMain.getYM();
                }

                if (fristSlide != 0)
                {
                    // The message is a code and the resource id joined by a comma, and clickType
                    // decides which code is used.
                    string sendInfo = "";
                    if (clickType == "0")
                    {
                        sendInfo = "3," + resInfo.resId;

                    }
                    else if (clickType == "1")
                    {
                        sendInfo = "2," + resInfo.resId;
                    }
                    
                    // A nonzero SocketIsBusines suppresses the send; unlike NextClick and
                    // OnPrevious, this handler leaves that flag as it is.
                    if (bbtPublic.BBTPublic.SocketIsBusines == 0)
                    {
                        try
                        {
                            // A failed send is swallowed, so it does not stop slide navigation.
                            ConSocket.conSocket.sendSocket(sendInfo);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                else
                {
                    fristSlide = 1;
                }

            }));
        }

        /// <summary>
        /// PowerPoint raises this when a new slide is shown. Besides the same checks and message as
        /// ObjApp_SlideShowOnNext, it moves the tool layer to the new slide's canvas.
        /// </summary>
        private void ObjApp_SlideShowNextSlide(SlideShowWindow Wn)
        {

            System.Windows.Threading.DispatcherOperation task = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (((teachMain.tabControl.SelectedItem as TabItem).Tag as PublicClass.ResourseInfo).resId != resInfo.resId)
                    return;
                if (bbtPublic.BBTPublic.pptym == 1)
                {
                    bbtPublic.BBTPublic.pptym = 0;
                }
                else
                {
                    teachMain.getYM();
                }

                if (fristSlide != 0)
                {
                    string sendInfo = "";
                    if (clickType == "0")
                    {
                        sendInfo = "3," + resInfo.resId;

                    }
                    else if (clickType == "1")
                    {
                        sendInfo = "2," + resInfo.resId;
                    }
                    
                    if (bbtPublic.BBTPublic.SocketIsBusines == 0)
                    {
                        try
                        {
                            ConSocket.conSocket.sendSocket(sendInfo);
                            //改变画板
                            InkCanvas ccC = listCanvas[CurrentSlide - 1];
                            // The canvas is picked by CurrentSlide after the move, so on slide 4
                            // listCanvas[3] goes on the tool layer and becomes teachMain.inkCanv
                            // with the current pen colour, thickness and draw mode. The swap sits
                            // inside the SocketIsBusines check, so it is skipped while that flag
                            // is set.
                            toolLayer.border_blackboard.Child = ccC;
                            toolLayer.InitCanvas(ccC, PublicClass.HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
                            teachMain.inkCanv = ccC;
                            // The handlers are removed before they are added, so a slide visited
                            // again (or reached by a button press, which raises this event too)
                            // keeps one handler of each and each stroke event runs once.
                            teachMain.inkCanv.StrokeCollected -= teachMain.inkCanv_StrokeCollected;
                            teachMain.inkCanv.StrokeErasing -= teachMain.inkCanv_StrokeErasing;
                            teachMain.inkCanv.StrokeErased -= teachMain.inkCanv_StrokeErased;
                            teachMain.inkCanv.StrokeCollected += teachMain.inkCanv_StrokeCollected;
                            teachMain.inkCanv.StrokeErasing += teachMain.inkCanv_StrokeErasing;
                            teachMain.inkCanv.StrokeErased += teachMain.inkCanv_StrokeErased;
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                else
                {
                    fristSlide = 1;
                }



            }));
        }

      

        /// <summary>
        /// Watches for the looping show wrapping round. A click while CurrentSlide equals
        /// SlideCount sets nextPPTShow, and the first click seen on another slide after that sends
        /// one message and clears the flag; for example, slide 1 after a 5-slide show loops back
        /// from slide 5. The send is skipped when clickType is "0".
        /// </summary>
        private void ObjApp_SlideShowNextClick(SlideShowWindow Wn, Effect nEffect)
        {

            System.Windows.Threading.DispatcherOperation task = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (((teachMain.tabControl.SelectedItem as TabItem).Tag as PublicClass.ResourseInfo).resId != resInfo.resId)
                {
                    return;
                }

                // Reads through teachMain.pptview, the viewer teachMain currently holds, not
                // through this instance.
                if (teachMain.pptview.CurrentSlide == teachMain.pptview.SlideCount)
                {
                    nextPPTShow = 1;
                }
                else
                {
                    string sendInfo = "";
                    if (nextPPTShow == 1)
                    {
                        nextPPTShow = 0;
                        if (clickType != "0")
                        {
                            sendInfo = "2," + resInfo.resId;
                            if (bbtPublic.BBTPublic.SocketIsBusines == 0)
                            {
                                try
                                {
                                    ConSocket.conSocket.sendSocket(sendInfo);
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                    }
                    // Every click away from the last slide sets clickType back to "1" and clears
                    // SocketIsBusines, which re-enables sends in the other handlers.
                    clickType = "1";
                    bbtPublic.BBTPublic.SocketIsBusines = 0;
                }
            }));
        }

        /// <summary>
        /// On every previous move of the visible presentation this sends the code that OnNext uses
        /// for clickType "0", whatever clickType is now. It then clears SocketIsBusines whether or
        /// not it sent.
        /// </summary>
        private void ObjApp_SlideShowOnPrevious(SlideShowWindow Wn)
        {

            System.Windows.Threading.DispatcherOperation task = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (((teachMain.tabControl.SelectedItem as TabItem).Tag as PublicClass.ResourseInfo).resId != resInfo.resId)
                    return;
                string sendInfo = "3," + resInfo.resId;
                if (bbtPublic.BBTPublic.SocketIsBusines == 0)
                {
                    try
                    {
                        ConSocket.conSocket.sendSocket(sendInfo);
                    }
                    catch (Exception)
                    {

                    }
                }
                bbtPublic.BBTPublic.SocketIsBusines = 0;
            }));
        }

        /// <summary>
        /// Shows the resource board and builds the tool layer and two toolbars from border_res's
        /// rendered size. With a 1920 by 1080 board, the layer is 1910 by 1055 at (10, 10), and
        /// each toolbar's bottom edge sits 25 pixels above the board's bottom.
        /// </summary>
        private void InitToolLayer()
        {
            teachMain.border_res.Visibility = Visibility.Visible;
            teachMain.DrawBg = 1;
            toolLayer = new ToolLayer();
            toolLayer.Width = teachMain.border_res.RenderSize.Width - 10;
            toolLayer.Height = teachMain.border_res.RenderSize.Height - 25;
            toolLayer.Left = 10;
            toolLayer.Top = 10;
            // Owner keeps the tool layer above teachMain, and the toolbars, owned by the layer,
            // above it.
            toolLayer.Owner = teachMain;
            toolLayer.Show();
            toolLayer.ToolbarVisible(resInfo.resExt);



            ViewTool_Left = new ViewTool(resInfo.isLocalResource);
            ViewTool_Left.ButtonVisible("ppt");

            ViewTool_Left.PositionTag = "Left";
            ViewTool_Left.OwnerName = "ppt_viewer";
            ViewTool_Left.Left = 20;
            ViewTool_Left.Top = teachMain.border_res.RenderSize.Height - 25 - ViewTool_Left.Height;
            ViewTool_Left.Owner = toolLayer;
            // Both toolbars wire the same five handlers, so the buttons on either side act the
            // same.
            ViewTool_Left.CloseClick += new ViewTool.CloseClickEventHandler(ViewTool_CloseClick);
            ViewTool_Left.PreClick += new ViewTool.PreClickEventHandler(ViewTool_PreClick);
            ViewTool_Left.NextClick += new ViewTool.NextClickEventHandler(ViewTool_NextClick);
            ViewTool_Left.RefreshClick += new ViewTool.RefreshClickEventHandler(ViewTool_RefreshClick);
            ViewTool_Left.SendClick += new ViewTool.SendClickEventHandler(ViewTool_SendClick);
            ViewTool_Left.Show();

            ViewTool_Right = new ViewTool(resInfo.isLocalResource);
            ViewTool_Right.ButtonVisible("ppt");

            ViewTool_Right.PositionTag = "Right";
            ViewTool_Right.OwnerName = "ppt_viewer";
            // With a 1920-wide board and a 200-wide toolbar, Left is 1920 + 10 - 200 = 1730.
            ViewTool_Right.Left = teachMain.border_res.RenderSize.Width + 10 - ViewTool_Right.Width;
            ViewTool_Right.CloseClick += new ViewTool.CloseClickEventHandler(ViewTool_CloseClick);
            ViewTool_Right.PreClick += new ViewTool.PreClickEventHandler(ViewTool_PreClick);
            ViewTool_Right.NextClick += new ViewTool.NextClickEventHandler(ViewTool_NextClick);
            ViewTool_Right.RefreshClick += new ViewTool.RefreshClickEventHandler(ViewTool_RefreshClick);
            ViewTool_Right.SendClick += new ViewTool.SendClickEventHandler(ViewTool_SendClick);
            // Uses the left toolbar's height, so both bars share one Top.
            ViewTool_Right.Top = teachMain.border_res.RenderSize.Height - 25 - ViewTool_Left.Height;
            ViewTool_Right.Owner = toolLayer;
            ViewTool_Right.Show();

            // The pen mode is reset to drawPen before the first canvas is set up with it.
            teachMain.drawMode = "drawPen";

            // The show is run from its default settings and starts on slide 1, so slide 1's
            // canvas, listCanvas[0], goes on the board first.
            InkCanvas ccC = listCanvas[0];
            toolLayer.border_blackboard.Child = ccC;
            toolLayer.InitCanvas(ccC, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
        }
        private void CloseToollayer()
        {
            toolLayer.Close();
        }
        /// <summary>
        /// Hands the board back to teachMain: hides the resource area and switch buttons, shows
        /// teachMain's own toolbars and pen, and clears DrawBg and resInfo. It then closes
        /// PowerPoint and the tool layer, and the owned toolbars close along with the layer.
        /// </summary>
        void ViewTool_CloseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                teachMain.border_res.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);

                teachMain.DrawBg = 0;
                teachMain.resInfo = null;
                // The presentation is closed before PowerPoint quits, as it is gone after Quit. Any
                // exception is swallowed, so a failed step skips the rest, including closing the
                // tool layer.
                objPres1.Close();
                dsoFramer.Quit();
                toolLayer.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// clickType becomes "0" only when BBTPublic.SocketCout is 0; otherwise it keeps its
        /// previous value. pptym = 1 tells the next OnNext or NextSlide event to leave getYM to
        /// this method, which calls it at the end.
        /// </summary>
        public void ViewTool_PreClick(object sender, RoutedEventArgs e)
        {
            if (bbtPublic.BBTPublic.SocketCout == 0)
            {
                clickType = "0";
            }
            bbtPublic.BBTPublic.pptym = 1;
            // Both Pre buttons are disabled during the move and enabled again in finally, even
            // when SlidePre or the canvas swap throws.
            ViewTool_Left.btn_Pre.IsEnabled = false;
            ViewTool_Right.btn_Pre.IsEnabled = false;
            try
            {
                SlidePre();
                // CurrentSlide is read after the move, so going from slide 3 back to 2 selects
                // listCanvas[1].
                InkCanvas ccC = listCanvas[CurrentSlide - 1];
                toolLayer.border_blackboard.Child = ccC;
                toolLayer.InitCanvas(ccC, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
                teachMain.inkCanv = ccC;
                // Removed first, so a canvas visited again keeps one handler of each.
                teachMain.inkCanv.StrokeCollected -= teachMain.inkCanv_StrokeCollected;
                teachMain.inkCanv.StrokeErasing -= teachMain.inkCanv_StrokeErasing;
                teachMain.inkCanv.StrokeErased -= teachMain.inkCanv_StrokeErased;
                teachMain.inkCanv.StrokeCollected += teachMain.inkCanv_StrokeCollected;
                teachMain.inkCanv.StrokeErasing += teachMain.inkCanv_StrokeErasing;
                teachMain.inkCanv.StrokeErased += teachMain.inkCanv_StrokeErased;
            }
            catch
            {
            }
            finally
            {
                ViewTool_Left.btn_Pre.IsEnabled = true;
                ViewTool_Right.btn_Pre.IsEnabled = true;
            }
            teachMain.getYM();
        }

        /// <summary>
        /// Works like ViewTool_PreClick for forward moves, except that clickType is always set to
        /// "1".
        /// </summary>
        public void ViewTool_NextClick(object sender, RoutedEventArgs e)
        {
            clickType = "1";
            bbtPublic.BBTPublic.pptym = 1;
            ViewTool_Left.btn_Next.IsEnabled = false;
            ViewTool_Right.btn_Next.IsEnabled = false;
            try
            {
                SlideNext();
                // Read after SlideNext, so going from slide 2 selects listCanvas[2], and going on
                // from the last slide of the looping show selects listCanvas[0].
                InkCanvas ccC = listCanvas[CurrentSlide - 1];
                toolLayer.border_blackboard.Child = ccC;
                toolLayer.InitCanvas(ccC, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
                teachMain.inkCanv = ccC;
                // Removed first, so a canvas visited again keeps one handler of each.
                teachMain.inkCanv.StrokeCollected -= teachMain.inkCanv_StrokeCollected;
                teachMain.inkCanv.StrokeErasing -= teachMain.inkCanv_StrokeErasing;
                teachMain.inkCanv.StrokeErased -= teachMain.inkCanv_StrokeErased;
                teachMain.inkCanv.StrokeCollected += teachMain.inkCanv_StrokeCollected;
                teachMain.inkCanv.StrokeErasing += teachMain.inkCanv_StrokeErasing;
                teachMain.inkCanv.StrokeErased += teachMain.inkCanv_StrokeErased;
            }
            catch
            {
            }
            finally
            {
                ViewTool_Left.btn_Next.IsEnabled = true;
                ViewTool_Right.btn_Next.IsEnabled = true;
            }
            teachMain.getYM();
        }

        /// <summary>
        /// Sends its code with the resource id when SocketIsBusines is 0 and swallows send errors;
        /// SocketIsBusines is left unchanged.
        /// </summary>
        public void ViewTool_RefreshClick(object sender, RoutedEventArgs e)
        {
            if (bbtPublic.BBTPublic.SocketIsBusines == 0)
            {
                string sendInfo = "4," + resInfo.resId;
                try
                {
                    ConSocket.conSocket.sendSocket(sendInfo);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Needs a class list on the logged-in account and then a confirmed SelectClass dialog; a
        /// null or false dialog result ends here. The resource is sent with the class and grade
        /// values from PersonalityClass, and the text that SendRes_ToClass writes into mess is
        /// shown in a MsgBoxEx.
        /// </summary>
        void ViewTool_SendClick(object sender, RoutedEventArgs e)
        {
            if (bbtPublic.LoginInfo.classList == null)
            {
                mycontrol.Alert.Show("当前账号还没有班级，请先绑定班级信息！", teachMain);
                return;
            }

            SelectClass selectClass = new SelectClass("请选择接收班级");
            selectClass.Owner = teachMain;
            bool? b = selectClass.ShowDialog();
            if (b == null || (bool)b == false)
                return;
            string mess = "";

            PublicClass.ResourseHelper.SendRes_ToClass(PersonalityClass.ClassID, PersonalityClass.GradeID, PersonalityClass.GradeName, PersonalityClass.ClassName, resInfo, ref mess);
            mycontrol.MsgBoxEx mb = new mycontrol.MsgBoxEx(2, mess);
            mb.Show();
        }





        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch
            {
            }
        }

       

        /// <summary>
        /// Adds one stretching canvas to the end of listCanvas, with a transparent background, a
        /// 10-pixel margin and height 988, so its index equals the count before the call. Each call
        /// also sets teachMain.DrawBg to 0 and clears teachMain.resInfo; InitToolLayer, run after
        /// the canvas loop, sets DrawBg back to 1.
        /// </summary>
        public void AddCanvas()
        {
            InkCanvas ink_Canv = new InkCanvas();
            ink_Canv.HorizontalAlignment = HorizontalAlignment.Stretch;
            ink_Canv.VerticalAlignment = VerticalAlignment.Stretch;
            SolidColorBrush myBrush = new SolidColorBrush(Colors.Transparent);
            ink_Canv.Background = myBrush;
            ink_Canv.Margin = new Thickness(10, 10, 10, 10);
            ink_Canv.Height = 988;
            listCanvas.Add(ink_Canv);
            teachMain.DrawBg = 0;
            teachMain.resInfo = null;
        }


        #region 幻灯片控制事件

        /// <summary>
        /// If objPres1 has no show window this call throws, and the catch in ViewTool_NextClick
        /// absorbs the exception.
        /// </summary>
        public void SlideNext()
        {
            objPres1.SlideShowWindow.View.Next();
        }

        /// <summary>
        /// For doc and docx resources this does nothing; any other extension steps the show back
        /// one position.
        /// </summary>
        public void SlidePre()
        {
            if (resInfo.resExt.ToLower() == "doc" || resInfo.resExt.ToLower() == "docx")
            {

            }
            else
            {
                objPres1.SlideShowWindow.View.Previous();
            }
        }


        #endregion
    }
}
