using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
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
        private word_viewer wordview_2;
        private word_viewer excelviewer;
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
            throw new NotImplementedException();
        }

        #region 白板
        /// <summary>Adds a board page to listCanvas.</summary>
        private void AddCavas()
        {
            throw new NotImplementedException();
        }

        /// <summary>Previous board page.</summary>
        private void ViewTool_PreClick(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>Next board page (a new one after the last).</summary>
        private void ViewTool_NextClick(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>Point eraser on the current canvas.</summary>
        private void UIElement_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>Clears every stroke of the current canvas.</summary>
        private void UIElement_DoubleClick(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>Mouse mode: clicks go through to the desktop.</summary>
        private void imgMouse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region 资源
        /// <summary>Downloads resInfo.FileUrl to resInfo.LocalPath.</summary>
        private void SingledownWorker_DoWork(ResourseInfo resInfo)
        {
            throw new NotImplementedException();
        }

        public void Close_VideoPlayViwer()
        {
            throw new NotImplementedException();
        }

        public void ReleasePPT_Viwer()
        {
            throw new NotImplementedException();
        }

        public void ReleaseFlash_Viwer()
        {
            throw new NotImplementedException();
        }

        public void Release_PicViewer()
        {
            throw new NotImplementedException();
        }
        #endregion

        #region 窗体事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Window1_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void inkCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void timeLb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region 工具栏
        private void Mouse_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void PenDraw_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void Eraser_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void imgJt_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>我的课件</summary>
        private void imgKj_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>我的试卷</summary>
        private void imgSj_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>我的资源</summary>
        private void imgDc_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>答题结果</summary>
        private void ImgDtqssf_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>我的笔记</summary>
        private void imgXjb_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>多媒体参考</summary>
        private void imgDmt_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>课堂测验</summary>
        private void imgKthd_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
