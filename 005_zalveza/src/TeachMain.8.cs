using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using bbtPublic;
using bbtPublic.App.DAL;
using zalveza.PublicClass;
using zalveza.ResView;

namespace zalveza
{
    /// <summary>
    /// TeachMain's constructor, fields, Win32 imports, the board and viewer helpers the other halves
    /// call, and the handlers TeachMain.xaml names.
    /// </summary>
    public partial class TeachMain : Window
    {
        #region 常量与Win32
        /// <summary>Low-level mouse hook id for SetWindowsHookEx.</summary>
        public const int WH_MOUSE_LL = 14;
        public const int WM_LBUTTONDOWN = 0x201;

        [DllImport("user32.dll")]
        private static extern int ShowCursor(bool bShow);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
        #endregion

        #region 字段
        /// <summary>"drawPen", "mouse" or "erase".</summary>
        public string drawMode;
        /// <summary>Where the pen draws: 0 = the board, 1 = the ink layer of the selected resource tab.</summary>
        public int DrawBg;
        /// <summary>The board pages.</summary>
        public List<InkCanvas> listCanvas;
        /// <summary>Index of the board page on show.</summary>
        public int canvasIndex;
        /// <summary>The canvas drawn on now (a board page or a viewer's ink layer).</summary>
        public InkCanvas inkCanv;
        /// <summary>The pen shared by the canvases (InitPen_2).</summary>
        private DrawingAttributes inkDA;
        private Color _PanColor;
        private int _PenThickness;
        /// <summary>True once the teacher chose a pen colour since the last board reset.</summary>
        private bool IsNewUpdate;
        /// <summary>True while a pad is connected (pad command 13).</summary>
        private bool isConnectionPad;
        /// <summary>True while an online quiz runs.</summary>
        private bool IsStart;
        /// <summary>"pad" or "PC": where the last input came from.</summary>
        public string PreOperateFrom;
        /// <summary>The last CursorModel value ("show" or "hide").</summary>
        private string PreStart;
        /// <summary>Picture id of the pad's picture-annotation mode (pad command 12).</summary>
        private string socketImgID;
        private int currentSlide;
        /// <summary>Background grid of the board: 0 none, 1 田字格, 2 米字格, 3 四线格.</summary>
        private int squareType;

        /// <summary>The resources open in tabs.</summary>
        public List<ResourseInfo> resOpenList;
        /// <summary>The resource of the viewer whose tool layer is in use.</summary>
        public ResourseInfo resInfo;
        private MyResource wpf;
        private Login login;
        private ClassroomQuiz.QuizWindow quizWindow;
        private ClassroomQuiz.ExerciseTesting exerWindow;
        private ClassInfo classInfo;
        private WebSocketSharp.WebSocket webSocket;
        private DispatcherTimer timerLoginState;
        /// <summary>Reads the slide number after a click while the mouse hook is on (setPPTYm).</summary>
        private DispatcherTimer mouseHookTimer;
        /// <summary>Kept in a field so the hook delegate lives while the hook is installed.</summary>
        private HookProc MouseHookProcedure;
        private List<MyApp> appList;
        private List<MyApp> noBookList;
        private ToolBooxView toolBooxView;
        /// <summary>The floating "receive homework" button.</summary>
        private ReceivingHomework recvHomework;

        public ppt_viewer pptview;
        private word_viewer wordview;
        private excel_viewer excelviewer;
        private PictureViewer PicViewer;
        private TaskViewer taskViewer;
        private AnswerViewer answerViewer;
        private flash_viewer flashview;
        private SKVideoPlay VideoPlay;
        private kthd.ObjectiveResult objectiveResult;
        private ppt_YM ppt_ym;
        /// <summary>The board's page buttons at the left and right edge.</summary>
        public ViewTool ViewTool_Left;
        public ViewTool ViewTool_Right;
        public WinLoading loading;
        #endregion

        public TeachMain(ClassroomQuiz.QuizWindow quizWindow)
        {
            InitializeComponent();
            this.quizWindow = quizWindow;
            listCanvas = new List<InkCanvas>();
            resOpenList = new List<ResourseInfo>();
            appList = new List<MyApp>();
            noBookList = new List<MyApp>();
            inkDA = new DrawingAttributes();
            drawMode = "drawPen";
            PreOperateFrom = "PC";
            PanColor = Colors.White;
            PenThickness = 5;
            loginButton.Content = "登录";
            AddCavas();
            ShowCanvas();
            loading = new WinLoading();
            // The board's page buttons at the bottom corners; shown with the window (Window_Loaded).
            ViewTool_Left = new ViewTool();
            ViewTool_Right = new ViewTool();
            recvHomework = new ReceivingHomework();
            // Armed by a left click while the mouse hook is on; setPPTYm then reads the slide.
            mouseHookTimer = new DispatcherTimer();
            mouseHookTimer.Interval = TimeSpan.FromMilliseconds(500);
            mouseHookTimer.Tick += setPPTYm;
        }

        #region 白板
        /// <summary>Adds a board page to listCanvas.</summary>
        private void AddCavas()
        {
            InkCanvas canvas = new InkCanvas();
            // Transparent, not null: the page takes the pen over whatever lies behind the window.
            canvas.Background = Brushes.Transparent;
            canvas.DefaultDrawingAttributes = inkDA;
            canvas.StrokeCollected += inkCanv_StrokeCollected;
            canvas.StrokeErasing += inkCanv_StrokeErasing;
            canvas.StrokeErased += inkCanv_StrokeErased;
            listCanvas.Add(canvas);
        }

        /// <summary>Shows board page canvasIndex in the current drawMode, with the page counter.</summary>
        private void ShowCanvas()
        {
            border_blackboard.Child = listCanvas[canvasIndex];
            if (DrawBg == 0)
            {
                inkCanv = listCanvas[canvasIndex];
            }
            topPageInfo.lblPageInfo.Text = (canvasIndex + 1) + "/" + listCanvas.Count;
            InitDrawMode_2();
        }

        /// <summary>Previous board page.</summary>
        private void ViewTool_PreClick(object sender, RoutedEventArgs e)
        {
            if (canvasIndex > 0)
            {
                canvasIndex--;
                ShowCanvas();
            }
        }

        /// <summary>Next board page (a new one after the last).</summary>
        private void ViewTool_NextClick(object sender, RoutedEventArgs e)
        {
            if (canvasIndex == listCanvas.Count - 1)
            {
                AddCavas();
            }
            canvasIndex++;
            ShowCanvas();
        }

        /// <summary>Point eraser on the current canvas.</summary>
        private void UIElement_Click(object sender, RoutedEventArgs e)
        {
            SetCanvasMode("erase");
        }

        /// <summary>Clears every stroke of the current canvas.</summary>
        private void UIElement_DoubleClick(object sender, RoutedEventArgs e)
        {
            (DrawBg == 0 ? listCanvas[canvasIndex] : inkCanv).Strokes.Clear();
            SaveGesture();
        }

        /// <summary>Mouse mode: clicks go through to the desktop.</summary>
        private void imgMouse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetCanvasMode("mouse");
        }

        /// <summary>
        /// Puts the current canvas in mode "erase" or "mouse": the board page, or the ink layer of
        /// the selected resource through its ToolLayer (which hides itself in mouse mode).
        /// </summary>
        private void SetCanvasMode(string mode)
        {
            drawMode = mode;
            ToolLayer layer = inkCanv == null ? null : Window.GetWindow(inkCanv) as ToolLayer;
            if (DrawBg == 0)
            {
                InitDrawMode_2();
            }
            else if (layer != null)
            {
                layer.InitCanvas(inkCanv, HandWritingClass.PanColor, HandWritingClass.PenThickness, mode);
            }
            else if (inkCanv != null)
            {
                inkCanv.EditingMode = mode == "erase" ? InkCanvasEditingMode.EraseByPoint : InkCanvasEditingMode.None;
            }
            InitPen_2(null);
        }
        #endregion

        #region 资源
        /// <summary>Downloads resInfo.FileUrl to resInfo.LocalPath.</summary>
        private void SingledownWorker_DoWork(ResourseInfo resInfo)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(resInfo.FileUrl, resInfo.LocalPath);
                }
            }
            catch (Exception ex)
            {
                new LogText(DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter(ex, "资源下载失败=" + resInfo.FileUrl);
                // No half file may stay in the cache: the next open would take it as downloaded.
                if (File.Exists(resInfo.LocalPath))
                {
                    File.Delete(resInfo.LocalPath);
                }
            }
        }

        /// <summary>
        /// Closes the tab that shows viewer, as its close button does. It runs after the caller
        /// (the viewer's ToolLayer, which the close shuts) has finished its click.
        /// </summary>
        private void CloseViewerTab(object viewer)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (TabItem item in tabControl.Items)
                {
                    if (item.Content == viewer)
                    {
                        CloseTabItem_Event(FindFirstVisualChild<Button>(item, "btnClose"), null);
                        return;
                    }
                }
            }));
        }

        public void Close_VideoPlayViwer()
        {
            CloseViewerTab(VideoPlay);
        }

        public void ReleasePPT_Viwer()
        {
            CloseViewerTab(pptview);
        }

        public void ReleaseFlash_Viwer()
        {
            CloseViewerTab(flashview);
        }

        public void Release_PicViewer()
        {
            CloseViewerTab(PicViewer);
        }
        #endregion

        #region 窗体事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loading.Owner = this;
            foreach (ViewTool tool in new[] { ViewTool_Left, ViewTool_Right })
            {
                tool.Owner = this;
                tool.PreClick += ViewTool_PreClick;
                tool.NextClick += ViewTool_NextClick;
                tool.Show();
            }
            recvHomework.Owner = this;
            recvHomework.ShowActivated = false;
            recvHomework.Show();
            PlaceTools();
            // The ink-sharing service and the pad listeners, which act on this window.
            Login.StartServer(this);
            if (BBTPublic.IsLogin)
            {
                loginButton.Content = "退出";
                lblUserInfo.Visibility = Visibility.Visible;
                lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                lblUserInfo.ToolTip = LoginInfo.UserName;
            }
        }

        /// <summary>Puts the page buttons and the homework button at the bottom edge of the window.</summary>
        private void PlaceTools()
        {
            ViewTool_Left.Left = 20;
            ViewTool_Right.Left = ActualWidth - ViewTool_Right.Width - 20;
            ViewTool_Left.Top = ActualHeight - ViewTool_Left.Height - 20;
            ViewTool_Right.Top = ViewTool_Left.Top;
            recvHomework.Left = ActualWidth - recvHomework.ActualWidth - ViewTool_Right.Width - 40;
            recvHomework.Top = ActualHeight - recvHomework.ActualHeight - 20;
        }

        /// <summary>
        /// Closed while shown, not hidden behind lesson preparation: the program is exited from the
        /// teaching window, which config.ini records as the window to show at the next start.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (IsVisible)
            {
                IniFiles ini = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + @"\config.ini");
                ini.WriteString("ShowWindowTag", "CurrentWindow", @"Teach");
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ExitChat();
            mouseHookStop();
            if (webSocket != null)
            {
                webSocket.Close();
            }
            Application.Current.Shutdown();
        }

        /// <summary>Another window took the focus: the toolbar popups close.</summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            pop_Color.IsOpen = false;
            pop_erase.IsOpen = false;
            pop_square.IsOpen = false;
            pop_Help.IsOpen = false;
            pop_Note.IsOpen = false;
            pop_ToolBoox.IsOpen = false;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PlaceTools();
        }

        /// <summary>While the window is disabled the mask dims it.</summary>
        private void Window1_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            gridMask.Visibility = IsEnabled ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>Input from this PC after pad input: the cursor comes back.</summary>
        private void ShowPcCursor()
        {
            if (PreOperateFrom != "PC")
            {
                PreOperateFrom = "PC";
                CursorModel = "show";
            }
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ShowPcCursor();
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowPcCursor();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            ShowPcCursor();
        }

        private void inkCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            inkCanvas.DefaultDrawingAttributes = inkDA;
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ShowPcCursor();
        }

        /// <summary>课堂倒计时</summary>
        private void timeLb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TimerPage timer = new TimerPage();
            timer.Owner = this;
            timer.Show();
        }
        #endregion

        #region 工具栏
        private void Mouse_Click(object sender, RoutedEventArgs e)
        {
            imgMouse_MouseLeftButtonDown(sender, null);
        }

        private void PenDraw_Click(object sender, RoutedEventArgs e)
        {
            blackPen_Click(sender, e);
        }

        private void Eraser_Click(object sender, RoutedEventArgs e)
        {
            pop_erase.IsOpen = true;
        }

        /// <summary>返回桌面: the window goes to the taskbar.</summary>
        private void imgJt_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>我的课件: the lesson packages, in lesson preparation.</summary>
        private void imgKj_Click(object sender, RoutedEventArgs e)
        {
            TransToBeike_Click(sender, e);
        }

        /// <summary>我的试卷: an exercise chosen in the lesson-preparation centre.</summary>
        private void imgSj_Click(object sender, RoutedEventArgs e)
        {
            RunTool("备课中心");
        }

        /// <summary>我的资源</summary>
        private void imgDc_Click(object sender, RoutedEventArgs e)
        {
            btnOpenMyRes_Click(sender, e);
        }

        /// <summary>答题结果: the answer-card quiz.</summary>
        private void ImgDtqssf_Click(object sender, RoutedEventArgs e)
        {
            RunTool("课堂互动");
        }

        /// <summary>我的笔记: save or open the board (pop_Note).</summary>
        private void imgXjb_Click(object sender, RoutedEventArgs e)
        {
            pop_Note.IsOpen = true;
        }

        /// <summary>多媒体参考: the cloud resources.</summary>
        private void imgDmt_Click(object sender, RoutedEventArgs e)
        {
            btnSelectRes_Click(sender, e);
        }

        /// <summary>课堂测验</summary>
        private void imgKthd_Click(object sender, RoutedEventArgs e)
        {
            RunTool("课堂互动");
        }

        /// <summary>Runs the toolbox entry name (ShowAppList).</summary>
        private void RunTool(string name)
        {
            ShowAppList(new ToolBooxView(new MyApp { plugName = name, plugExePath = "", plugExeName = "" }), null);
        }

        /// <summary>Shows or hides the QR code a pad scans to connect.</summary>
        private void btnPadQRC_Click(object sender, RoutedEventArgs e)
        {
            Pad_QRC.IsShowQRC = !Pad_QRC.IsShowQRC;
            Pad_QRC.Visibility = Pad_QRC.IsShowQRC ? Visibility.Visible : Visibility.Hidden;
        }
        #endregion
    }
}
