/*
 * Sets up the lesson-preparation window and its chapter tree. The constructor creates the
 * background workers through NewWorker, wires a one-second document timer, and adds the window
 * hook once a handle exists. Window_Loaded takes the first saved course, sets the button images,
 * and calls shuaxing. loadTreeWorker posts the course's volume id to the server, and its
 * completion handler nests the returned flat chapter array with AddTreeItems and then selects a
 * chapter. Selecting a chapter stores it in BBTPublic and LoginInfo and rebuilds the sorted
 * package list; if the chapter has no package, the resource lists are emptied instead.
 * queryExercise fills list_xt with exercise tiles, and Exercise_Click runs it again after the
 * editor saves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Threading;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.beike;
using zalveza.mycontrol;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// BeikeMain's constructor, fields, start-up and chapter tree, and the Win32 imports its
    /// window hook (WndProc, WmGetMinMaxInfo) uses.
    /// </summary>
    public partial class BeikeMain : Window
    {
        #region 字段
        /// <summary>
        /// Both may be null; App opens this window with BeikeMain(null, null).
        /// </summary>
        private TeachMain teachMain;
        private ClassroomQuiz.QuizWindow quizWindow;

        /// <summary>
        /// 传输列表: the package downloads (also used by CloudDisk.PackageResPage).
        /// </summary>
        public RecordList recordList;
        /// <summary>
        /// Created in the constructor and owned by this window from Window_Loaded on;
        /// loadTreeWorker_RunWorkerCompleted hides it whether the load succeeded or failed.
        /// </summary>
        public WinLoading loading;

        /// <summary>
        /// Each worker is built once in the constructor by NewWorker. All of them can be cancelled,
        /// but only those given a progress handler report progress.
        /// </summary>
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

        /// <summary>
        /// Replaced with a new collection on every chapter change, so bindings must take the
        /// current instance from package_name.ItemsSource rather than keep an old reference.
        /// </summary>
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
        private string packSaveFile;
        private string downLessonName = "";
        private List<ResourseInfo> HomeworkList;
        private List<ResourseInfo> daoXueList;
        /// <summary>
        /// Primary screen width, read once in Window_Loaded before the button images are set.
        /// </summary>
        private double rectW;
        private Uri imgUrl;
        private PowerPoint.Application objApp;
        private PowerPoint._Presentation objPresSet;

        /// <summary>
        /// The exercise chosen for class (CheckHomeworkClick, resType "21"), read by TeachMain.
        /// </summary>
        public List<ResourseInfo> resList = new List<ResourseInfo>();
        /// <summary>
        /// Field named the same as its type; inside this class the bare name refers to this field,
        /// not to the type.
        /// </summary>
        private ResourseInfo ResourseInfo;
        #endregion

        /// <summary>
        /// Opened directly by App with no teach or quiz, and by the toolbox as a dialog with an
        /// Owner; queryExercise checks Owner to tell these cases apart.
        /// </summary>
        public BeikeMain(TeachMain teach, ClassroomQuiz.QuizWindow quiz)
        {
            InitializeComponent();
            teachMain = teach;
            quizWindow = quiz;
            recordList = new RecordList();
            loading = new WinLoading("正在加载，请稍后");
            loadTreeWorker = NewWorker(loadTreeWorker_DoWork, loadTreeWorker_RunWorkerCompleted, null);
            loadPackgeResWorker = NewWorker(loadPackgeResWorker_DoWork, loadPackgeResWorker_RunWorkerCompleted, null);
            uploadWorker = NewWorker(uploadWorker_DoWork, uploadWorker_RunWorkerCompleted, uploadWorker_ProgressChanged);
            delWorker = NewWorker(delWorker_DoWork, delWorker_RunWorkerCompleted, null);
            delPackageWorker = NewWorker(delPackageWorker_DoWork, delPackageWorker_RunWorkerCompleted, delPackageWorker_ProgressChanged);
            packageDownWorker = NewWorker(packageDown_Worker_DoWork, packageDownWorker_RunWorkerCompleted, packageDownWorker_ProgressChanged);
            uploadCloudhostWorker = NewWorker(uploadCloudhostWorker_DoWork, uploadCloudhostWorker_RunWorkerCompleted, null);
            // Wired here but not started; closedOfficeDocument runs once a second only after Start
            // is called.
            closeDocument = new DispatcherTimer();
            closeDocument.Interval = TimeSpan.FromSeconds(1);
            closeDocument.Tick += closedOfficeDocument;
            AttachEvents();
            // HwndSource needs the window handle, which does not exist until SourceInitialized, so
            // the hook cannot be added directly in the constructor.
            SourceInitialized += delegate { HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc); };
        }

        /// <summary>
        /// A null progress handler leaves WorkerReportsProgress false. Calling ReportProgress on
        /// such a worker would throw InvalidOperationException.
        /// </summary>
        private static BackgroundWorker NewWorker(DoWorkEventHandler work, RunWorkerCompletedEventHandler done, ProgressChangedEventHandler progress)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = progress != null;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += work;
            worker.RunWorkerCompleted += done;
            if (progress != null)
                worker.ProgressChanged += progress;
            return worker;
        }

        /// <summary>
        /// Start-up: the saved course, the jd/dx button images for the screen width, then the
        /// caption and the chapter tree (shuaxing).
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // eduConfList must hold at least one course; index 0 is the one the chapter tree and
            // selection below read volumeId and articleId from.
            LoginInfo.CourseInfo = LoginInfo.eduConfList[0] as JObject;
            rectW = SystemParameters.PrimaryScreenWidth;
            // The leave handlers are called with null arguments only to put the buttons into their
            // idle images.
            jdBtn_MouseLeave(null, null);
            dxBtn_MouseLeave(null, null);
            dxBtn.Visibility = UserItemsClass.IsItemsHave(UserItemsClass.LearnersDong) ? Visibility.Visible : Visibility.Collapsed;
            loading.Owner = this;
            shuaxing();
        }

        /// <summary>
        /// 加载目录树: the chapters of the course's volume (SERVER_GETCOURSETREE_URL).
        /// </summary>
        private void loadTreeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The request envelope: a stream number and time stamp from DateTime.Now, Params with
            // the volume id, and the app id and source type.
            Json json = new Json();
            json.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            json.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            Json paramJson = new Json();
            paramJson.Add("volumeId", LoginInfo.CourseInfo["volumeId"].ToString());
            json.Add("Params", paramJson);
            json.Add("AppId", BBTPublic.APPID_2);
            json.Add("Source", BBTPublic.APPID_Type);
            string result = new ServerHelper().PostData(ServerConfig.SERVER_GETCOURSETREE_URL, json);
            // A reply of "01" counts as failure and is not parsed. Any other text must be JSON, or
            // Parse throws; BackgroundWorker hands that exception to the completed handler as
            // e.Error.
            JObject jo = result == "01" ? null : JObject.Parse(result);
            // The chapter array is returned only when Status is "0". Every other outcome yields
            // null, which the completed handler reports as a failure.
            e.Result = jo != null && "0".Equals(jo["Status"].ToString().Trim()) ? jo["Result"] as JArray : null;
        }

        /// <summary>
        /// Builds the tree and selects the saved chapter (else the first one), which loads its packages.
        /// </summary>
        private void loadTreeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loading.Hide();
            // e.Result throws when e.Error is set, so the error is tested before Result is read.
            JArray chapters = e.Error == null ? e.Result as JArray : null;
            if (chapters == null)
            {
                Alert.Show("获取目录树失败！", this);
                return;
            }
            // Top-level chapters are those whose ParentId equals the volume id itself.
            AddTreeItems(treeView.Items, chapters, LoginInfo.CourseInfo["volumeId"].ToString());
            // When FindItemToSelect returns false, the first top-level chapter is selected
            // instead. Setting IsSelected raises treeView_SelectedItemChanged, which loads that
            // chapter's packages.
            if (!FindItemToSelect(treeView.Items, LoginInfo.CourseInfo["articleId"].ToString()) && treeView.Items.Count > 0)
                ((TreeViewItem)treeView.Items[0]).IsSelected = true;
        }

        /// <summary>
        /// Scans the whole flat array at each level and recurses with each match's CourseListId.
        /// Example: with volume V, chapters A (ParentId V) and B (ParentId A) give A at the top and
        /// B under A. Tags get the "child=" prefix that treeView_SelectedItemChanged removes.
        /// </summary>
        private void AddTreeItems(ItemCollection items, JArray chapters, string parentId)
        {
            foreach (JObject chapter in chapters)
            {
                if (chapter["ParentId"].ToString() == parentId)
                {
                    TreeViewItem item = new TreeViewItem();
                    item.Header = chapter["CourseListName"].ToString();
                    item.Tag = "child=" + chapter["CourseListId"].ToString();
                    item.IsExpanded = true;
                    items.Add(item);
                    AddTreeItems(item.Items, chapters, chapter["CourseListId"].ToString());
                }
            }
        }

        /// <summary>
        /// 选择章节: saves the chapter (SetCourse) and shows its packages.
        /// </summary>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem item = treeView.SelectedItem as TreeViewItem;
            if (item == null)
                return;
            // Tags may carry either a "root=" or a "child=" prefix; both are removed to get the
            // bare chapter id.
            string articleId = item.Tag.ToString().Replace("root=", "").Replace("child=", "");
            BBTPublic.parentId = articleId;
            BBTPublic.parentName = item.Header.ToString();
            LoginInfo.CourseInfo["articleId"] = articleId;
            LoginInfo.CourseInfo["articleName"] = item.Header.ToString();
            SetCourse(articleId, item.Header.ToString());
            // packageList is sorted right after LoadPackList returns, so the packages must already
            // be in it by then; package_name is bound only to the sorted copy.
            packageList = new ObservableCollection<ResourseInfo>();
            LoadPackList();
            packageList = new ObservableCollection<ResourseInfo>(packageList.OrderBy(p => p, Comparer<ResourseInfo>.Create(Comparison)));
            package_name.ItemsSource = packageList;
            TJ_View.O_courseId = articleId;
            bool hasPack = packageList.Count > 0;
            // other is true only when the chapter has no package and the user has the LearnersDong
            // item; then dpRightOther takes dpRight's place.
            bool other = !hasPack && UserItemsClass.IsItemsHave(UserItemsClass.LearnersDong);
            tbNoPack.Visibility = hasPack ? Visibility.Collapsed : Visibility.Visible;
            dpRight.Visibility = other ? Visibility.Collapsed : Visibility.Visible;
            dpRightOther.Visibility = other ? Visibility.Visible : Visibility.Collapsed;
            if (hasPack)
            {
                // With packages, the first one is selected and the empty-state reset below is
                // skipped.
                package_name.SelectedIndex = 0;
                return;
            }
            // No package: empty lists (hidden, so they do not cover their tips) with their tips, and no exercise/导学 part.
            foreach (ItemsControl list in new ItemsControl[] { list_ja, list_kj, list_sc, list_xt, list_dx })
            {
                list.ItemsSource = null;
                list.Visibility = Visibility.Hidden;
            }
            tips_ja.Visibility = tips_kj.Visibility = tips_sc.Visibility = Visibility.Visible;
            // The package-resource completion handler is reused with an empty ResourseInfo and no
            // error, so it shows the nothing-selected state.
            loadPackgeResWorker_RunWorkerCompleted(null, new RunWorkerCompletedEventArgs(new ResourseInfo(), null, false));
            TJ_View.Cance_XuanYong("", "");
        }

        /// <summary>
        /// 查询习题: the exercise tiles (resType "21") of the package packageId in list_xt.
        /// </summary>
        private void queryExercise(string packageId)
        {
            List<ResourseInfo> exercises = new List<ResourseInfo>();
            // Posted as form text. Because the UI work goes through Dispatcher.Invoke, this method
            // can run on a worker thread; on the UI thread Invoke runs the action inline.
            string json = new ServerHelper().PostData_test(ServerConfig.SERVER_examList_URL, "courseListId=" + packageId);
            JObject jo = json == "01" ? null : JObject.Parse(json);
            // Only code "200" with a result array adds tiles. Any other reply leaves exercises
            // empty, so list_xt shows just the add tile and tips_xt becomes visible.
            if (jo != null && "200".Equals(jo["code"].ToString().Trim()) && jo["result"] is JArray)
            {
                foreach (JObject item in (JArray)jo["result"])
                {
                    ResourseInfo res = new ResourseInfo();
                    res.resId = item["examId"].ToString();
                    res.resName = item["examTitle"].ToString();
                    res.toopTip = res.resName;
                    res.resExt = "";
                    res.resType = "21";
                    res.jjyResId = "";
                    // createTime is parsed with the current culture and rewritten in 24-hour form;
                    // a value that cannot be parsed throws here.
                    res.CreateTime = Convert.ToDateTime(item["createTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                    res.ImageUrl_2 = "skin/FileType/exercise.png";
                    exercises.Add(res);
                }
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                List<object> _List = new List<object>();
                foreach (ResourseInfo temp in exercises)
                {
                    LessonView view = new LessonView(temp);
                    view.Height = 130;
                    view.Width = 100;
                    view.Margin = new Thickness(20, 20, 20, 40);
                    view.Tag = temp;
                    view.resType = "21";
                    view.ImageClick += new LessonView.ImageClickEventHandler(Image_Click);
                    view.EditClick += new LessonView.EditClickEventHandler(Exercise_Click);
                    view.DoubleClick += new LessonView.DoubleClickEventHandler(Exercise_Click);
                    // "练习" hands the exercise back to TeachMain through DialogResult, so it is
                    // offered only when this window was opened as its dialog (toolbox 备课中心).
                    if (Owner != null)
                        view.CheckClick += new LessonView.CheckClickEventHandler(CheckHomeworkClick);
                    view.IsloadImage = true;
                    view.txCheck.Text = "练习";
                    _List.Add(view);
                }
                // The add tile is always appended last, even when there are no exercises.
                UploadControl addView = new UploadControl();
                addView.AddTxtName = "点击添加习题";
                addView.MouseUpEvent += new UploadControl.MouseUpEventHandler(Exercise_Click);
                addView.UploadEvent += new UploadControl.ClickRoutedEventArgs(Exercise_Click);
                addView.Height = 130;
                addView.Width = 100;
                addView.Margin = new Thickness(20, 20, 20, 40);
                _List.Add(addView);
                // Hidden, rather than Collapsed, keeps the list's layout space so the tip sits in
                // the same place.
                list_xt.Visibility = exercises.Count == 0 ? Visibility.Hidden : Visibility.Visible;
                tips_xt.Visibility = exercises.Count == 0 ? Visibility.Visible : Visibility.Hidden;
                list_xt.ItemsSource = _List;
            }));
        }

        /// <summary>
        /// 新建/编辑习题 in the web exercise editor (beike.Exercise): a LessonView tile edits its
        /// exercise, the add tile or tip creates one in the current package.
        /// </summary>
        private void Exercise_Click(object sender, RoutedEventArgs e)
        {
            // Only a LessonView sender edits an existing exercise; the add tile, the tip, or any
            // other sender creates a new exercise in the current package.
            LessonView view = sender as LessonView;
            string url = ServerConfig.ServerAddress + "/ExerciseEdit";
            Exercise win = view != null ? new Exercise(url, ((ResourseInfo)view.Tag).resId)
                : new Exercise(url + "?packageId=" + BBTPublic.PackID + "&userAccount=" + LoginInfo.UserId);
            win.Owner = this;
            // The mask covers this window for as long as the modal editor is open and is removed
            // on every close.
            gridMask.Visibility = Visibility.Visible;
            // Only a true DialogResult from the editor reloads the tiles, for whatever PackID
            // holds at that moment.
            if (win.ShowDialog() == true)
                queryExercise(BBTPublic.PackID);
            gridMask.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 选用 from TJ_View, ResViewWindow or ResourceWindow (sender the resource): a package is
        /// created first when there is none.
        /// </summary>
        public void XuanYong(object sender, EventArgs e)
        {
            // AddPackage is called only when PackID is empty, because of the short-circuit. If it
            // returns false, the 选用 stops before XuanYong_Click.
            if (BBTPublic.PackID == "" && !AddPackage())
                return;
            XuanYong_Click(sender, e);
        }

        /// <summary>
        /// str cut to the weight len (characters above 0x80 count 2) with "..." appended.
        /// </summary>
        public string FormatStrLength(string str, int len)
        {
            // Example with len 5: "abcdef" reaches weight 5 at i = 4 and returns "abcd...", and
            // "abcde" gives the same result. For "中文字" with len 4, the weight reaches 4 at i = 1,
            // giving "中..." because the character that reaches the limit is dropped. A string
            // lighter than len comes back unchanged. A len of 0 or less turns any non-empty string
            // into "...".
            if (str == null)
                return "";
            for (int i = 0, n = 0; i < str.Length; i++)
            {
                // The test is a strict greater-than, so U+0080 itself still weighs 1.
                n += str[i] > 0x80 ? 2 : 1;
                if (n >= len)
                    return str.Substring(0, i) + "...";
            }
            return str;
        }

        #region Win32
        // The structs are TeachMain's (BeikeMain.xaml.cs imports them).
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, TeachMain.MONITORINFO lpmi);

        /// <summary>
        /// Returns the monitor handle that GetMonitorInfo takes; flags is a Win32 MONITOR_DEFAULTTO
        /// value.
        /// </summary>
        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);
        #endregion
    }
}
