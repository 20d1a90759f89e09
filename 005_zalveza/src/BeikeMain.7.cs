using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// BeikeMain's constructor, fields, start-up and chapter tree, and the Win32 declarations its
    /// window hook (WndProc, WmGetMinMaxInfo) uses.
    /// </summary>
    public partial class BeikeMain : Window
    {
        #region 字段
        private TeachMain teachMain;
        private ClassroomQuiz.QuizWindow quizWindow;

        /// <summary>
        /// 传输列表: the package downloads (also used by CloudDisk.PackageResPage).
        /// </summary>
        public RecordList recordList;
        public WinLoading loading;

        private BackgroundWorker loadTreeWorker;
        private BackgroundWorker loadPackgeResWorker;
        private BackgroundWorker uploadWorker;
        private BackgroundWorker delWorker;
        private BackgroundWorker delPackageWorker;
        private BackgroundWorker packageDownWorker;
        private BackgroundWorker uploadCloudhostWorker;

        /// <summary>
        /// Watches the files of OpenList (closedOfficeDocument).
        /// </summary>
        private DispatcherTimer closeDocument;

        private ObservableCollection<ResourseInfo> packageList;
        private int tmpID;
        private int cnt;
        private int HomeworkCount;
        private int daoXueCount;

        /// <summary>
        /// Kind of the next package AddPackage creates: 0 normal, 1 导学.
        /// </summary>
        public int packageType;

        /// <summary>
        /// The Office/WPS files opened for editing and not yet saved back.
        /// </summary>
        private List<bbtPublic.ResInfo> OpenList = new List<bbtPublic.ResInfo>();
        private bbtPublic.ResInfo EditResInfo;
        private bbtPublic.ResInfo deleteResInfo;
        private ProgressBar g_pb;
        private Point posold;
        private AdornerLayer mAdornerLayer;
        private ResViewWindow frm;
        private ObservableCollection<ResourseInfo> resTJViewList;
        private bool packNameOpen;
        private string packSavePath;
        private string downLessonName = "";
        private List<ResourseInfo> HomeworkList;
        private List<ResourseInfo> daoXueList;
        private double rectW;
        private Uri imgUrl;
        private PowerPoint.Application objApp;
        private PowerPoint._Presentation objPresSet;

        /// <summary>
        /// The exercise chosen for class (CheckHomeworkClick, resType "21"), read by TeachMain.
        /// </summary>
        public List<ResourseInfo> resList = new List<ResourseInfo>();
        private ResourseInfo ResourseInfo;
        #endregion

        public BeikeMain(TeachMain teach, ClassroomQuiz.QuizWindow quiz)
        {
            InitializeComponent();
            throw new NotImplementedException();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 选择章节: saves the chapter (SetCourse) and shows its packages.
        /// </summary>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 查询习题: the exercise tiles (resType "21") of the package packageId in list_xt.
        /// </summary>
        private void queryExercise(string packageId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// str cut to the weight len (characters above 0x80 count 2) with "..." appended.
        /// </summary>
        public string FormatStrLength(string str, int len)
        {
            throw new NotImplementedException();
        }

        #region Win32
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor = new RECT();
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
        #endregion
    }
}
