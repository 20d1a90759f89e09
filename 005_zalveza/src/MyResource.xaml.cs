/*
 * Lets the user pick a lesson node from a course tree, lists the resource packages of that lesson,
 * lists the resources, homework and exercises of a chosen package, and hands the chosen items back
 * through resList with DialogResult set to true. Window_Loaded builds the tree and selects the
 * saved article. Selecting a node saves the course position, then runs LoadPackWorker while the
 * loading window is shown modally. When that worker finishes, it selects the first package, which
 * runs LoadResWorker to fill the shared LVDatas collection; the completion handlers hide the
 * loading window again. Items open by double-click through one shared worker, as a checked batch
 * with one worker per download, or as local files picked from disk. Media, homework and exercise
 * rows open by their server path, while office documents are reused from the temp folder or
 * downloaded there first.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Windows;
using System.Linq;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using bbtPublic;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using kecsz;
using System.Threading;
using System.Collections.ObjectModel;

namespace zalveza
{
    /// <summary>
    /// 资源窗口
    /// </summary>
    public partial class MyResource : Window
    {
        private JArray lessonList = new JArray();

        private int lessonTotal = 0;

        private JArray Icon_LessonList;

        private int Icon_Total;

        private Dictionary<string, object> dic = new Dictionary<string, object>();

        private JArray MyKjList = new JArray();

        private JArray MyJaList = new JArray();

        private JArray MyXtList = new JArray();

        private JArray MyTzList = new JArray();

        private JArray MyLpList = new JArray();

        private JArray MyDxaList = new JArray();

        private JArray MyTestList = new JArray();

        private JArray MyDzkbList = new JArray();

        private int Icon_Begin = 0;

        private int Icon_End = 0;

        /// <summary>
        /// Node that was selected the last time treeView_SelectedItemChanged finished. Its Tag is
        /// compared with the new node's Tag to tell a real change of lesson from the first
        /// selection, when this is still null.
        /// </summary>
        private System.Windows.Controls.TreeViewItem curTreeViewItem;

        /// <summary>
        /// Number of batch downloads that completed the read loop in the current btnOpen_Click run.
        /// It is reset at the start of each run and read when the last worker ends, to decide
        /// whether the window closes.
        /// </summary>
        private int successCount = 0;

        /// <summary>
        /// Single-item download worker used by ResListBox_MouseDoubleClick. It works on the shared
        /// resInfo field and the g_pb bar, so only one such download can run at a time.
        /// </summary>
        private BackgroundWorker downWorker = new BackgroundWorker();

        /// <summary>
        /// Runs LoadMyPackList off the UI thread. Its completion handler starts the resource load
        /// by selecting the first package.
        /// </summary>
        private BackgroundWorker LoadPackWorker = new BackgroundWorker();

        /// <summary>
        /// Loads the rows of one package. It takes the package id as its argument and fills LVDatas
        /// through the dispatcher.
        /// </summary>
        private BackgroundWorker LoadResWorker = new BackgroundWorker();

        /// <summary>
        /// Progress bar of the row being downloaded by downWorker. It is set just before
        /// RunWorkerAsync and is read by the progress and completion handlers.
        /// </summary>
        private ProgressBar g_pb;

        /// <summary>
        /// Batch download workers still running. Each worker removes itself when it completes, and
        /// the window closes only once this list is empty.
        /// </summary>
        private List<BackgroundWorker> bkWorkerList = new List<BackgroundWorker>();

        /// <summary>
        /// Progress bars of the batch downloads. Each worker looks up its own bar here by a Tag
        /// that matches its resId.
        /// </summary>
        private List<ProgressBar> g_pbList = new List<ProgressBar>();

        /// <summary>
        /// Rows of the selected package, bound to ResListBox. Only the UI thread changes it: the
        /// worker adds rows through Dispatcher.Invoke, and PackListBox_SelectionChanged clears it
        /// before each load.
        /// </summary>
        private ObservableCollection<LVData> LVDatas = new ObservableCollection<LVData>();

        /// <summary>
        /// Modal wait window reused across loads. It is hidden, not closed, when a load ends, so
        /// the same instance can be shown again.
        /// </summary>
        private WinLoading loading = new WinLoading();

        /// <summary>
        /// Shared by the double-click path: ResListBox_MouseDoubleClick fills this one instance,
        /// downWorker_DoWork reads it on the worker thread, and downWorker_RunWorkerCompleted
        /// judges success by its LocalPath.
        /// </summary>
        public zalveza.PublicClass.ResourseInfo resInfo = new zalveza.PublicClass.ResourseInfo(); //打开的资源文件信息

        /// <summary>
        /// Entries this window opens. Entries are added before their downloads start and are
        /// removed again when a download fails, so after DialogResult is true the list holds the
        /// items that are ready to open.
        /// </summary>
        public List<zalveza.PublicClass.ResourseInfo> resList = new List<zalveza.PublicClass.ResourseInfo>();

        public string localFilePath = "";

        /// <summary>
        /// Row model shared by PackListBox and ResListBox. resId holds the packageId for packages,
        /// the packageResId for resources, the workId for homework and the examId for exercises. It
        /// is the value that every per-row control lookup compares with the control's Tag.
        /// </summary>
        public class LVData
        {
            public string Name { get; set; }

            public string Pic { get; set; }

            public string Icon { get; set; }

            public string FileUrl { get; set; }

            public string ExtName { get; set; }

            public string resId { get; set; }

            /// <summary>
            /// "20" marks rows from the homework query and "21" marks rows from the exam list; both
            /// open without a download. Package resources keep the server's value, which is one of
            /// "1", "3" or "4".
            /// </summary>
            public string resType { get; set; }

            public string jyyResId { get; set; }  
            
            public string resSize { get; set; }

            public Visibility IsChosenVisible { get; set; }

            public string toolTip { get; set; }

            public string content { get; set; }

            //数据源 yunpan：云盘数据，或 res：资源数据

            public string dataSource { get; set; }

            /// <summary>
            /// Passed with jyyResId to Get_ResFilePath when the download or play path is resolved.
            /// </summary>
            public string resourceFrom { get; set; }
            public string imgPackageSrc { get; set; }
            public string imgPackageNormalSrc { get; set; }
            /// <summary>
            /// Parsed from the server field f1, where an empty value counts as 0. Type 0 always
            /// gets the plain folder icons; any other type is listed only when the user holds the
            /// LearnersDong item.
            /// </summary>
            public int packageType { get; set; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MyResource()
        {
            InitializeComponent();

            // The three workers are wired once here and reused for every load. Because a
            // BackgroundWorker throws on RunWorkerAsync while it is busy, the callers check IsBusy
            // or rely on the modal loading window to stop a second start.
            downWorker.WorkerReportsProgress = true;
            downWorker.WorkerSupportsCancellation = true;
            downWorker.DoWork += new DoWorkEventHandler(downWorker_DoWork);
            downWorker.ProgressChanged += new ProgressChangedEventHandler(downWorker_ProgressChanged);
            downWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(downWorker_RunWorkerCompleted);

            //课件包加载方法
            LoadPackWorker.WorkerReportsProgress = true;
            LoadPackWorker.WorkerSupportsCancellation = true;
            LoadPackWorker.DoWork += new DoWorkEventHandler(LoadPackWorker_DoWork);
            LoadPackWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoadPackWorker_RunWorkerCompleted);

            LoadResWorker.WorkerReportsProgress = true;
            LoadResWorker.WorkerSupportsCancellation = true;
            LoadResWorker.DoWork += new DoWorkEventHandler(LoadResWorker_DoWork);
            LoadResWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoadResWorker_RunWorkerCompleted);

            // Starts with an empty resource list and no results, so the window only returns items
            // chosen during this showing.
            ResListBox.Items.Clear();

            resList.Clear();
        }

        /// <summary>
        /// Turns the server's flat list of course nodes into at most three levels. Top nodes are
        /// rows whose ParentId equals LoginInfo.volumeId, not the volumeId argument sent in the
        /// request. Second-level nodes are rows whose ParentId is a top node's CourseListId, and
        /// third-level nodes repeat that rule one step down. Each level rescans the whole array.
        /// Top nodes carry the bare id as Tag, while the nodes below carry it prefixed with
        /// "child=".
        /// </summary>
        public void loadTreeView(string volumeId)
        {
            treeView.Items.Clear();

            ServerHelper sh = new ServerHelper();

            Json json = new Json();
            json.Add("StreamingNo", System.DateTime.Now.ToString("yyyyMMddhhmmss"));
            json.Add("TimeStamp", System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));

            Json paramJson = new Json();
            paramJson.Add("volumeId", volumeId);
            json.Add("Params", paramJson);
            json.Add("AppId", bbtPublic.BBTPublic.APPID_2);
            json.Add("Source", bbtPublic.BBTPublic.APPID_Type);

            // A result of exactly "01" is handled as a failed request. Any other text is parsed as
            // JSON without a try block, so malformed text or a missing Status throws to the
            // caller.
            string result = sh.PostData(ServerConfig.SERVER_GETCOURSETREE_URL, json);
            if (result == "01")
            {
                mycontrol.Alert.Show("获取目录树失败！");
            }
            else
            {
                object obj = JsonConvert.DeserializeObject(result);

                JObject jo = JObject.Parse(result);

                string status = jo["Status"].ToString();

                if ("0".Equals(status.Trim()))
                {
                    JArray ja = (JArray)jo["Result"];

                    foreach (JObject item in ja)
                    {
                        string text = item["CourseListName"].ToString();
                        string parentId = item["ParentId"].ToString();

                        // Rows with an empty ParentId never become top nodes. They can still
                        // appear below a parent whose CourseListId matches their ParentId.
                        if (!string.IsNullOrEmpty(parentId))
                        {
                            if (parentId.Equals(LoginInfo.volumeId))
                            {
                                TreeViewItem rootItem = new TreeViewItem();
                                rootItem.Tag = item["CourseListId"].ToString();
                                rootItem.Header = item["CourseListName"].ToString();
                                rootItem.IsExpanded = true;
                                treeView.Items.Add(rootItem);
                                //添加子章节
                                foreach (JObject child in ja)
                                {
                                    if (child["ParentId"].ToString() == item["CourseListId"].ToString())
                                    {
                                        TreeViewItem childItem = new TreeViewItem();
                                        childItem.Header = child["CourseListName"].ToString();
                                        childItem.Tag = "child=" + child["CourseListId"].ToString();
                                        childItem.IsExpanded = true;
                                        rootItem.Items.Add(childItem);

                                        //添加子节点
                                        foreach (JObject jitem in ja)
                                        {
                                            if (jitem["ParentId"].ToString() == child["CourseListId"].ToString())
                                            {
                                                TreeViewItem jchildItem = new TreeViewItem();
                                                jchildItem.Header = jitem["CourseListName"].ToString();
                                                jchildItem.Tag = "child=" + jitem["CourseListId"].ToString();
                                                jchildItem.IsExpanded = true;

                                                childItem.Items.Add(jchildItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    mycontrol.Alert.Show("获取目录树失败！");
                }
            }
        }

        //查找树中选中节点
        private bool FindItemToSelect(ItemCollection Items, string nodeText)
        {
            // Depth-first search for the node whose Tag, with "root=" and "child=" stripped,
            // equals nodeText. Nodes on the way are expanded, and a branch that did not hold the
            // match gets its earlier expansion state back. Setting IsSelected raises
            // treeView_SelectedItemChanged at once. A node that is already selected is not set
            // again, so the search goes into its children instead and can end with false, without
            // raising the event.
            foreach (TreeViewItem tviChild in Items)
            {
                string strTmp = tviChild.Tag.ToString().Replace("root=", "").Replace("child=", "");
                if (tviChild != null && strTmp.Equals(nodeText) && !tviChild.IsSelected)
                {
                    tviChild.IsSelected = true;
                    return true;
                }
                else if (tviChild != null)
                {
                    bool bInitiallyExpanded = tviChild.IsExpanded;
                    tviChild.IsExpanded = true;
                    if (tviChild.HasItems && FindItemToSelect(tviChild.Items, nodeText))
                        return true;
                    tviChild.IsExpanded = bInitiallyExpanded;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the first entry of LoginInfo.eduConfList as the current course. It builds the tree
        /// for that course's volume, then selects the saved article. That selection runs the whole
        /// package and resource load, and the modal loading window keeps this method waiting until
        /// the load finishes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            JArray al = LoginInfo.eduConfList;
            LoginInfo.CourseInfo = al[0] as JObject;
            string cvAll = LoginInfo.CourseInfo["gradeName"].ToString() + LoginInfo.CourseInfo["courseName"].ToString() + LoginInfo.CourseInfo["volumeName"].ToString() + " " + LoginInfo.CourseInfo["versionName"].ToString();
            this.versionInfo.ToolTip = cvAll;
            // 21 is a width in FormatStrLength units, where a character above code 128 counts 2.
            // The full text stays available in the tooltip.
            this.versionInfo.Content = FormatStrLength(cvAll, 21);
            
            loadTreeView(LoginInfo.CourseInfo["volumeId"].ToString());
            FindItemToSelect(treeView.Items, LoginInfo.CourseInfo["articleId"].ToString());
            // Runs only after the selection above has returned. The shared counter and lesson flag
            // are reset for this window.
            BBTPublic.resCounter = 0;
            lessonList = new JArray();
            bbtPublic.bbtConfig.lessonFlag = "my";
        }

        /// <summary>
        /// Saves the chosen article as the user's course position. On success, LoginInfo.CourseInfo
        /// is taken again from the first entry of eduConfList. Every failure ends in an alert and
        /// is not rethrown, so the caller carries on and loads packages even when the save failed.
        /// </summary>
        private void SetCourse(string articleId, string articleName)
        {
            try
            {
                ServerHelper sh = new ServerHelper();

                Json json = new Json();
                json.Add("StreamingNo", System.DateTime.Now.ToString("yyyyMMddhhmmss"));
                json.Add("TimeStamp", System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));

                Json paramJson = new Json();
                paramJson.Add("userId", LoginInfo.userInfo["userId"].ToString());
                paramJson.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString());
                paramJson.Add("custId", LoginInfo.userInfo["custId"].ToString());
                paramJson.Add("custAccount", LoginInfo.userInfo["custAccount"].ToString());
                paramJson.Add("gradeId", LoginInfo.CourseInfo["gradeId"].ToString());
                paramJson.Add("courseId", LoginInfo.CourseInfo["courseId"].ToString());
                paramJson.Add("versionId", LoginInfo.CourseInfo["versionId"].ToString());
                paramJson.Add("volumeId", LoginInfo.CourseInfo["volumeId"].ToString());
                paramJson.Add("articleId", articleId);
                json.Add("Params", paramJson);
                json.Add("AppId", bbtPublic.BBTPublic.APPID_2);
                json.Add("Source", bbtPublic.BBTPublic.APPID_Type);

                string result = sh.PostData(ServerConfig.SERVER_SAVE_COURSE_URL, json);
                // "01" is handled as a request that never got a reply, and the method ends here
                // without touching CourseInfo.
                if (result == "01")
                {
                    mycontrol.Alert.Show("保存课程进度时发送请求失败！");
                    return;
                }
                object obj = JsonConvert.DeserializeObject(result);

                JObject jo = JObject.Parse(result);

                string status = jo["Status"].ToString();

                if ("0".Equals(status.Trim()))
                {
                    JArray eduConfList = LoginInfo.eduConfList;
                    LoginInfo.CourseInfo = eduConfList[0] as JObject;
                }
                else
                {
                    mycontrol.Alert.Show("保存课程进度时发送请求失败！", this);
                    return;
                }     
            }
            catch (Exception err)
            {
                mycontrol.Alert.Show("保存课程进度失败！错误信息：" + err.ToString());
            }
        }

        //超长部分用省略号...
        public string FormatStrLength(string str, int len)
        {
            if (str == null)
            {
                return "";
            }
            int l = str.Length;
            int n = 0; //表示当前的字节数
            int i;
            for (i = 0; i < l; i++)
            {
                if (str[i] > 128)
                    n += 2;
                else
                    n += 1;
                if (n >= len)
                {
                    str = str.Substring(0, i) + "..";
                    break;
                }
            }
            return str;
        }

        /// <summary>
        /// Runs whenever the tree selection changes, including selections made by FindItemToSelect.
        /// </summary>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            try
            {
                if (treeView.SelectedItem == null)
                    return;
                // Both "no data" hints are hidden before the load; the completion handlers show
                // them again when nothing arrives.
                tbNoPack.Visibility = Visibility.Hidden;
                tbNoRes.Visibility = Visibility.Hidden;

                btnCheckAll.Content = "全选";

                TreeViewItem tempTreeViewItem = (TreeViewItem)treeView.SelectedItem;

                // Both tag forms, bare and "child=" prefixed, reduce to the bare course list id.
                string articlId = tempTreeViewItem.Tag.ToString().Replace("root=", "").Replace("child=", "");

                // The selected node is published through BBTPublic statics for use outside this
                // window.
                BBTPublic.parentId = articlId;
                BBTPublic.parentName = tempTreeViewItem.Header.ToString();

                txLessonName.Text = FormatStrLength(tempTreeViewItem.Header.ToString(), 19);
                txLessonName.ToolTip = tempTreeViewItem.Header.ToString();

                // The save runs before the package load. LoadMyPackList reads the article id from
                // LoginInfo.CourseInfo, not from the node, so it depends on that state when the
                // worker runs.
                SetCourse(articlId, tempTreeViewItem.Header.ToString());

                //加载课件包
                LVDatas.Clear();

                // ShowDialog blocks this handler until a completion handler hides the loading
                // window, which is either LoadPackWorker_RunWorkerCompleted when there are no
                // packages or LoadResWorker_RunWorkerCompleted. The code below therefore runs
                // after the lists are filled.
                LoadPackWorker.RunWorkerAsync();

                loading.ShowDialog();

                // When the lesson really changes, the owner's own owner window is closed. The
                // owner is detached from it first, because WPF closes owned windows together with
                // their owner, so this window and its owner stay open.
                if (null != curTreeViewItem && curTreeViewItem.Tag.ToString() != (treeView.SelectedItem as TreeViewItem).Tag.ToString())
                {
                    TeachMain tm = this.Owner as TeachMain;
                    if (tm.Owner != null)
                    {
                        BeikeMain pw = tm.Owner as BeikeMain;
                        tm.Owner = null;
                        pw.Close();
                    }
                }

                // Recorded after the load, so the next change is compared with the node that was
                // actually loaded.
                curTreeViewItem = (TreeViewItem)treeView.SelectedItem;
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show("切换目录节点失败！错误信息：" + ex.ToString());
            }
        }

        #region 加载课件包列表

        /// <summary>
        /// Runs off the UI thread. LoadMyPackList reaches the controls only through
        /// Dispatcher.Invoke, and any exception is shown through the dispatcher as well.
        /// </summary>
        private void LoadPackWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                LoadMyPackList();
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    mycontrol.Alert.Show("加载课件包列表失败！错误信息：" + ex.ToString());
                }));
            }
        }

        /// <summary>
        /// Runs on the UI thread. Selecting index 0 raises PackListBox_SelectionChanged, which
        /// starts the resource load, and the loading window stays up until that load ends. With no
        /// packages, the loading window is hidden here and both hints are shown.
        /// </summary>
        private void LoadPackWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (PackListBox.Items.Count > 0)
            {
                PackListBox.SelectedIndex = 0;

                tbNoPack.Visibility = Visibility.Hidden;
            }
            else
            {
                loading.Hide();

                tbNoPack.Visibility = Visibility.Visible;
                tbNoRes.Visibility = Visibility.Visible;
            }
        }

        #endregion 加载课件包列表

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Reopens the course picker. If the user confirms, the header text is rebuilt, with the
        /// version name first in this handler, and the tree is reloaded and reselected, which
        /// starts a full package load again.
        /// </summary>
        private void btnChangeCourse_Click(object sender, RoutedEventArgs e)
        {
            kecsz.CurriculumChange cc = new kecsz.CurriculumChange();
            cc.Owner = this;
            cc.ShowDialog();

            if (cc.DialogResult == true)
            {
                string cvTmp = LoginInfo.CourseInfo["versionName"].ToString() + LoginInfo.CourseInfo["gradeName"].ToString() + LoginInfo.CourseInfo["courseName"].ToString() + LoginInfo.CourseInfo["volumeName"].ToString();
                this.versionInfo.ToolTip = cvTmp;
                this.versionInfo.Content = FormatStrLength(cvTmp, 21);

                loadTreeView(LoginInfo.volumeId);

                FindItemToSelect(treeView.Items, LoginInfo.CourseInfo["articleId"].ToString());
            }
        }

        //双击加载资源课件
        private void ResListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Also reached from single clicks on a row's image or text. Returns at once when
            // nothing is selected.
            if (ResListBox.SelectedItem == null)
                return;

            // The shared downWorker, resInfo and g_pb can only serve one download at a time.
            if (downWorker.IsBusy)
            {
                mycontrol.Alert.Show("正在加载课件，请等待课件打开后再选择其他课件！");
                return;
            }

            LVData lv = (LVData)ResListBox.SelectedItem;

            // Fills the shared resInfo field. It is the same object on every call, so
            // downWorker_DoWork reads it after this handler returns.
            resInfo.resName = lv.toolTip;
            resInfo.ImageUrl = lv.Pic;
            resInfo.FileUrl = lv.FileUrl;
            resInfo.resExt = lv.ExtName;
            resInfo.resId = lv.resId;
            resInfo.resType = lv.resType;
            resInfo.resSize = lv.resSize;
            resInfo.jjyResId = lv.jyyResId;
            resInfo.toopTip = lv.content;
            resInfo.DataSources = lv.dataSource;
            resInfo.resourceFrom = lv.resourceFrom;

            //播放视频直接打开
            if (resInfo.resExt.ToLower().Equals("mp4") || resInfo.resExt.ToLower().Equals("mp3") || resInfo.resExt.ToLower().Equals("wma") || resInfo.resType == "20" || resInfo.resType == "21")
            {
                try
                {
                    if (resInfo.resType == "20")
                    {
                        // Opening homework also sends a usage statistic. BeginInvoke runs it on
                        // the delegate's asynchronous path, so the window does not wait for it.
                        bbtPublic.Delegate_Function_Action dealw = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                        dealw.BeginInvoke("SK_0036", "打开作业", "1", null, null);
                    }

                    string FileMessage = "";

                    //播放视频与播放音频
                    resInfo.LocalPath = bbtPublic.RecDetailClass.Get_ResFilePath(resInfo.jjyResId, resInfo.resourceFrom, ref FileMessage);

                    // Added only after the path lookup has succeeded. An exception from the lookup
                    // returns before anything reaches resList.
                    resList.Add(resInfo);

                    DialogResult = true;

                    Close();
                }
                catch (Exception) { return; }
            }
            else
            {
                //这边主要是为了下载完成的资源文件判断是否本地已存在，加快打开速度

                //课件本地路径
                string forderTempPath = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resId + "." + lv.ExtName;

                //备课学生端PPT资源路径
                string forderTempPath_Sec = "";

                // Documents go to BaseDirectory\temp\ as resId plus extension. For example, resId
                // "123" with extension "pptx" gives temp\123.pptx, and the PPT family also gets
                // temp\123.pps as a backup path. The open flags allow only one presentation, one
                // Word document and one workbook at a time; when one is already open, the method
                // returns with nothing added.
                if (resInfo.resExt.ToLower().Equals("ppt") || resInfo.resExt.ToLower().Equals("pptx") || resInfo.resExt.ToLower().Equals("dps"))
                {
                    forderTempPath_Sec = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resId + ".pps";

                    //为了打开时备份文件

                    if (BBTPublic.IsOpenWPS)
                    {
                        mycontrol.Alert.Show("暂时只支持打开一个PPT，请先关闭已打开的PPT");
                        return;
                    }
                }

                if (resInfo.resExt.ToLower().Equals("doc") || resInfo.resExt.ToLower().Equals("docx") || resInfo.resExt.ToLower().Equals("wps"))
                {
                    if (BBTPublic.IsOpenWord)
                    {
                        mycontrol.Alert.Show("暂时只支持打开一个WORD,请先关闭已打开的WORD");
                        return;
                    }
                }

                if (resInfo.resExt.ToLower().Equals("xls") || resInfo.resExt.ToLower().Equals("xlsx") || resInfo.resExt.ToLower().Equals("et"))
                {
                    if (BBTPublic.IsOpenExcel)
                    {
                        mycontrol.Alert.Show("暂时只支持打开一个EXCEL,请先关闭已打开的EXCEL");
                        return;
                    }
                }

                //判断是否本地文件已经存在
                if (File.Exists(forderTempPath))
                {
                    try
                    {
                        // The temp file already exists, so it is opened without a download. The
                        // backup path is only recorded here; the .pps copy itself is written only
                        // at the end of a download.
                        resInfo.LocalPath = forderTempPath;
                        resInfo.bakLocalPath = forderTempPath_Sec;

                        resList.Add(resInfo);

                        DialogResult = true;

                        Close();
                    }
                    catch (Exception) { return; }
                }
                else
                {
                    // The target paths are set before the download, because downWorker_DoWork
                    // writes to LocalPath and copies to bakLocalPath.
                    resInfo.LocalPath = forderTempPath;
                    resInfo.bakLocalPath = forderTempPath_Sec;

                    // The row's bar is found by matching its Tag with resId among all ProgressBars
                    // currently in ResListBox's visual tree. It is reset to 0, shown and kept in
                    // g_pb for the progress handler.
                    List<ProgressBar> pbList = GetChildObjects<ProgressBar>(ResListBox, "");

                    foreach (ProgressBar p in pbList)
                    {
                        if (p.Tag.ToString() == lv.resId)
                        {
                            p.Value = 0;
                            p.Visibility = Visibility.Visible;
                            g_pb = p;
                            break;
                        }
                    }
                    // Added before the download so that downWorker_RunWorkerCompleted can take it
                    // out again if the download fails.
                    resList.Add(resInfo);
                    downWorker.RunWorkerAsync(resInfo);
                }
            }
        }

        //关闭窗口
        private void Window_Closed(object sender, EventArgs e)
        {
            // The loading window is only ever hidden between loads, so it is closed here together
            // with this window.
            if (loading != null)
                loading.Close();
        }

        //下载进度
        private void downWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Downloads the shared resInfo to its LocalPath. The URL comes from Get_DiskFilePath
            // for "yunpan" data and from Get_ResFilePath for anything else, including a null
            // dataSource. The download and user parameters are appended to that URL. A non-empty
            // FileMessage means the lookup failed: the message is shown and LocalPath is cleared,
            // which the completion handler reads as failure.
            try
            {
                string FileMessage = "";
                string resPath = "";

                if (resInfo.DataSources == "yunpan")
                {
                    resPath = bbtPublic.RecDetailClass.Get_DiskFilePath(resInfo.jjyResId, ref FileMessage) + "&op=download&useraAccount=" + LoginInfo.UserId;
                }
                else
                {
                    resPath = bbtPublic.RecDetailClass.Get_ResFilePath(resInfo.jjyResId, resInfo.resourceFrom, ref FileMessage) + "&op=download&useraAccount=" + LoginInfo.UserId;
                }

                if (FileMessage == "")
                {
                    Uri url = new Uri(resPath);

                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                    req.Method = "GET";
                    req.Timeout = 30000;
                    req.ContentType = "application/x-www-form-urlencoded";

                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                    //存储流
                    Stream responseStream = res.GetResponseStream();
                    // FileMode.Create overwrites any earlier partial file at the same path.
                    FileStream stream = new FileStream(resInfo.LocalPath, FileMode.Create, FileAccess.Write);

                    long totalDownloadedByte = res.ContentLength;

                    int size = 0;
                    double fileLength = 0;
                    double totalByte = (double)totalDownloadedByte;
                    //格式化文件大小
                    string strTotal = FmtFileSize(totalByte);
                    string msg = "已下载:0/" + strTotal;

                    // The text built here travels as UserState, but downWorker_ProgressChanged
                    // uses only the percentage.
                    downWorker.ReportProgress(0, "已下载:0/" + strTotal);

                    int p = 0;
                    byte[] bArr = new byte[1024];
                    while ((size = responseStream.Read(bArr, 0, bArr.Length)) > 0)
                    {
                        // On cancellation, the streams are closed before the partial file is
                        // deleted, because the open FileStream would otherwise keep the file
                        // locked.
                        if (downWorker.CancellationPending)
                        {
                            e.Cancel = true;

                            responseStream.Close();
                            res.Close();
                            stream.Close();

                            try
                            {
                                FileInfo fi = new FileInfo(resInfo.LocalPath);

                                if (fi.Exists)
                                {
                                    fi.Delete();
                                }
                            }
                            catch (Exception ee)
                            {
                                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                                log.ErrWriter(ee);
                            }

                            return;
                        }
                        else
                        {
                            fileLength += size;
                            stream.Write(bArr, 0, size);
                            //计算百分比
                            p = (int)((fileLength / totalByte) * 100);
                            msg = FmtFileSize(fileLength) + "/" + strTotal;

                            downWorker.ReportProgress(p, msg);
                        }
                    }

                    responseStream.Close();
                    res.Close();
                    stream.Close();

                    // Only the PPT family sets bakLocalPath, so only those files are copied to the
                    // .pps path, overwriting any older copy.
                    if (resInfo.bakLocalPath != "")
                    {
                        File.Copy(resInfo.LocalPath, resInfo.bakLocalPath, true);
                    }
                }
                else
                {
                    // The alert is a UI element, so it is shown on the dispatcher thread and not
                    // on this worker thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        mycontrol.Alert.Show(FileMessage);
                    }));

                    resInfo.LocalPath = "";
                }
            }
            catch (Exception ex)
            {
                // Any network or file error shows the exception, clears LocalPath so the item
                // counts as failed, and writes it to the day's log.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    mycontrol.Alert.Show(ex.ToString());
                }));

                resInfo.LocalPath = "";

                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread and moves the bar that was set when the download started.
        /// </summary>
        private void downWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            g_pb.Value = e.ProgressPercentage;
        }

        private void downWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A usage statistic with fixed codes is sent on every completion, whether the download
            // succeeded or not.
            bbtPublic.Delegate_Resources_Action dealy = new bbtPublic.Delegate_Resources_Action(bbtPublic.FunctionStatistic.Resources_Action);
            dealy.BeginInvoke(resInfo.jjyResId, resInfo.resName, resInfo.resType, resInfo.resSize, resInfo.resExt, "0", "0002", "1", "FC_0033", null, null);

            g_pb.Visibility = Visibility.Hidden;

            // LocalPath is cleared by both failure paths of downWorker_DoWork, so the dialog only
            // returns true after a finished download. A failed item is taken out of resList, since
            // the next double-click fills the same resInfo and adds it again.
            if (resInfo.LocalPath != "")
            {
                DialogResult = true;
                Close();
            }
            else
            {
                resList.Remove(resInfo);
            }
        }

        //格式化文件大小
        private string FmtFileSize(double size)
        {
            // Divides by 1024 until the value is below 1024, then rounds to two decimals and adds
            // the unit. For example, 1536 gives "1.5KB", and 3500000 gives 3500000 / 1048576 =
            // 3.3378, which becomes "3.34MB". Values below 1024, including 0, stay in bytes, as in
            // "0B".
            string[] units = { "B", "KB", "MB", "GB", "TB", "PB" };
            double mod = 1024.0;
            int i = 0;
            while (size >= mod)
            {
                size /= mod;
                i++;
            }
            return Math.Round(size, 2) + units[i];
        }

        //子孙节点中获取组件
        public T FindFirstVisualChild<T>(DependencyObject obj, string childName) where T : DependencyObject
        {
            // Depth-first, pre-order search. It returns the first element of type T whose Name
            // equals childName, checking the children of each node before moving on to its later
            // siblings, and gives null when nothing matches.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T && child.GetValue(FrameworkElement.NameProperty).ToString() == childName)
                {
                    return (T)child;
                }

                T childOfChild = FindFirstVisualChild<T>(child, childName);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every T in the visual subtree of obj, depth-first and in pre-order. An empty
        /// name returns all of them; otherwise only those whose Name matches are kept. Only
        /// elements present in the visual tree at call time are found, so rows without a generated
        /// container are not returned.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T && (((T)child).Name == name || string.IsNullOrEmpty(name)))
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child, name));
            }

            return childList;
        }

        //在子资源框中的每一个子资源项选中更改事件
        private void ResListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Controls of the selected row are matched by Tag against its resId. The "grdOpen"
                // overlay shows only on that row, and any other row's "chkChoose" box is hidden
                // unless it is checked.
                LVData lv = (LVData)ResListBox.SelectedItem;

                List<Grid> gridList = GetChildObjects<Grid>(ResListBox, "grdOpen");

                foreach (Grid g in gridList)
                {
                    if (g.Tag.ToString() == lv.resId)
                    {
                        g.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        g.Visibility = Visibility.Collapsed;
                    }
                }

                List<CheckBox> chkList = GetChildObjects<CheckBox>(ResListBox, "chkChoose");

                foreach (CheckBox chk in chkList)
                {
                    if (chk.Tag.ToString() != lv.resId && chk.IsChecked != true)
                    {
                        chk.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover darkens the row's grid to black, and MouseLeave puts back the gray of
            // 131,131,131.
            Grid g = sender as Grid;

            g.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid g = sender as Grid;

            g.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(131, 131, 131));
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A single click on a row's image opens the item the same way a double-click does.
            ResListBox_MouseDoubleClick(sender, e);
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ResListBox_MouseDoubleClick(sender, e);
        }

        /// <summary>
        /// Each row has a "chkOver" box paired with a "chkChoose" box through the same Tag, and
        /// btnOpen_Click reads only the "chkChoose" boxes. Checking one "chkOver" checks and shows
        /// its partner, then unchecks every other "chkOver". Each of those raises
        /// chkOver_Unchecked, which clears its own partner. Tags are compared with == on object, so
        /// a pair matches only when both Tags refer to the same instance.
        /// </summary>
        private void chkOver_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox chk = sender as CheckBox;

                List<CheckBox> chkList = GetChildObjects<CheckBox>(ResListBox, "chkChoose");

                foreach (CheckBox chkTmp in chkList)
                {
                    if (chkTmp.Tag == chk.Tag)
                    {
                        chkTmp.IsChecked = true;
                        chkTmp.Visibility = Visibility.Visible;
                        break;
                    }
                }

                chkList = GetChildObjects<CheckBox>(ResListBox, "chkOver");

                foreach (CheckBox chkTmp in chkList)
                {
                    if (chkTmp.Tag != chk.Tag)
                    {
                        chkTmp.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Clears the partner "chkChoose" box and hides it unless it belongs to the selected row.
        /// When the button reads "取消选择" and no "chkChoose" box is still checked, the button goes
        /// back to "全选". The inner loop stops at the first checked box, because the test only needs
        /// one.
        /// </summary>
        private void chkOver_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox chk = sender as CheckBox;

                List<CheckBox> chkList = GetChildObjects<CheckBox>(ResListBox, "chkChoose");

                foreach (CheckBox chkTmp in chkList)
                {
                    if (chkTmp.Tag == chk.Tag)
                    {
                        chkTmp.IsChecked = false;

                        if (ResListBox.SelectedIndex >= 0)
                        {
                            LVData lv = (LVData)ResListBox.SelectedItem;

                            if (chkTmp.Tag.ToString() != lv.resId)
                            {
                                chkTmp.Visibility = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            chkTmp.Visibility = Visibility.Hidden;
                        }
                        break;
                    }
                }

                if (btnCheckAll.Content.ToString() == "取消选择")
                {
                    int selCnt = 0;

                    foreach (CheckBox chkTmp in chkList)
                    {
                        if (chkTmp.IsChecked == true)
                        {
                            selCnt++;
                            break;
                        }
                    }

                    if (selCnt == 0)
                        btnCheckAll.Content = "全选";
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Sets every "chkOver" box to the state of checkAll, and each change runs chkOver_Checked
        /// or chkOver_Unchecked.
        /// </summary>
        private void checkAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<CheckBox> chkList = GetChildObjects<CheckBox>(ResListBox, "chkOver");

                foreach (CheckBox chkTmp in chkList)
                {
                    chkTmp.IsChecked = (checkAll.IsChecked == true);
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }
        }

        //点击打开，加载所有选中的资源
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Opens every checked row at once. Each row gets its own ResourseInfo, because the
            // local here hides the shared field, so batch items do not disturb the double-click
            // path. A row whose resId appears more than once in the list is added once for each
            // match.
            try
            {
                List<CheckBox> chkList = GetChildObjects<CheckBox>(ResListBox, "chkChoose");

                //计算选中总数
                int size = 0;
                //真正加载数
                int downSize = 0;

                // Reset before any worker starts, so only this batch's successes count.
                successCount = 0;

                foreach (CheckBox chk in chkList)
                {
                    if (chk.IsChecked == true)
                    {
                        //计算选中资源总数，判断是否为0
                        size++;

                        foreach (LVData lv1 in ResListBox.Items)
                        {
                            if (lv1.resId == chk.Tag.ToString())
                            {
                                zalveza.PublicClass.ResourseInfo resInfo = new zalveza.PublicClass.ResourseInfo();

                                resInfo.resName = lv1.toolTip;
                                resInfo.ImageUrl = lv1.Pic;
                                resInfo.FileUrl = lv1.FileUrl;
                                resInfo.resExt = lv1.ExtName;
                                resInfo.resId = lv1.resId;
                                resInfo.resType = lv1.resType;
                                resInfo.resSize = lv1.resSize;
                                resInfo.jjyResId = lv1.jyyResId;
                                resInfo.toopTip = lv1.content;
                                resInfo.DataSources = lv1.dataSource;
                                resInfo.resourceFrom = lv1.resourceFrom;

                                //播放视频直接打开
                                if (resInfo.resExt.ToLower().Equals("mp4") || resInfo.resExt.ToLower().Equals("mp3") || resInfo.resExt.ToLower().Equals("wma") || resInfo.resType == "20" || resInfo.resType == "21")
                                {
                                    try
                                    {
                                        string FileMessage = "";
                                        //播放视频与播放音频
                                        resInfo.LocalPath = bbtPublic.RecDetailClass.Get_ResFilePath(resInfo.jjyResId, resInfo.resourceFrom, ref FileMessage);

                                        // Media and homework rows go straight into resList with
                                        // their server path, without a download.
                                        resList.Add(resInfo);
                                    }
                                    catch (Exception) { return; }
                                }
                                else
                                {
                                    //这边主要是为了下载完成的资源文件判断是否本地已存在，加快打开速度

                                    //课件本地路径
                                    string forderTempPath = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resId + "." + lv1.ExtName;

                                    //备课学生端PPT资源路径
                                    string forderTempPath_Sec = "";

                                    // Same temp paths and one-at-a-time office rules as a
                                    // double-click. A return here ends the whole batch: rows
                                    // handled earlier stay in resList and downloads already
                                    // started keep running.
                                    if (resInfo.resExt.ToLower().Equals("ppt") || resInfo.resExt.ToLower().Equals("pptx") || resInfo.resExt.ToLower().Equals("dps"))
                                    {
                                        forderTempPath_Sec = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resId + ".pps";

                                        //为了打开时备份文件

                                        if (BBTPublic.IsOpenWPS)
                                        {
                                            mycontrol.Alert.Show("暂时只支持打开一个PPT，请先关闭已打开的PPT");
                                            return;
                                        }
                                    }

                                    if (resInfo.resExt.ToLower().Equals("doc") || resInfo.resExt.ToLower().Equals("docx") || resInfo.resExt.ToLower().Equals("wps"))
                                    {
                                        if (BBTPublic.IsOpenWord)
                                        {
                                            mycontrol.Alert.Show("暂时只支持打开一个WORD,请先关闭已打开的WORD");
                                            return;
                                        }
                                    }

                                    if (resInfo.resExt.ToLower().Equals("xls") || resInfo.resExt.ToLower().Equals("xlsx") || resInfo.resExt.ToLower().Equals("et"))
                                    {
                                        if (BBTPublic.IsOpenExcel)
                                        {
                                            mycontrol.Alert.Show("暂时只支持打开一个EXCEL,请先关闭已打开的EXCEL");
                                            return;
                                        }
                                    }

                                    //判断是否本地文件已经存在
                                    if (File.Exists(forderTempPath))
                                    {
                                        // A cached temp file is reused, so no worker is started
                                        // and downSize does not grow.
                                        resInfo.LocalPath = forderTempPath;
                                        resInfo.bakLocalPath = forderTempPath_Sec;
                                    }
                                    else
                                    {
                                        resInfo.LocalPath = forderTempPath;
                                        resInfo.bakLocalPath = forderTempPath_Sec;

                                        List<ProgressBar> pbList = GetChildObjects<ProgressBar>(ResListBox, "");

                                        foreach (ProgressBar p in pbList)
                                        {
                                            if (p.Tag.ToString() == lv1.resId)
                                            {
                                                p.Value = 0;
                                                p.Visibility = Visibility.Visible;
                                                // The Tag is set to the resId string, so
                                                // SingledownWorker_DoWork finds this bar by
                                                // comparing Tag.ToString() with its resId.
                                                p.Tag = resInfo.resId;
                                                g_pbList.Add(p);
                                                break;
                                            }
                                        }

                                        // Each download gets its own worker, so the downloads run
                                        // side by side and each one reports to its own bar.
                                        BackgroundWorker downWorkerTmp = new BackgroundWorker();

                                        downWorkerTmp.WorkerReportsProgress = true;
                                        downWorkerTmp.WorkerSupportsCancellation = true;
                                        downWorkerTmp.DoWork += new DoWorkEventHandler(SingledownWorker_DoWork);
                                        downWorkerTmp.ProgressChanged += new ProgressChangedEventHandler(SingledownWorker_ProgressChanged);
                                        downWorkerTmp.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SingledownWorker_RunWorkerCompleted);

                                        downWorkerTmp.RunWorkerAsync(resInfo);

                                        // Adding after RunWorkerAsync is sound: RunWorkerCompleted
                                        // is posted to this UI thread and cannot run until this
                                        // handler has returned.
                                        bkWorkerList.Add(downWorkerTmp);

                                        downSize++;
                                    }
                                    // Downloads are added before they finish. A worker that fails
                                    // removes its own entry again.
                                    resList.Add(resInfo);
                                }
                            }
                        }
                    }
                }

                // No checked box at all gives a prompt, and the window stays open.
                if (size == 0)
                {
                    mycontrol.Alert.Show("请先选择要打开的资源！");
                    return;
                }

                // When nothing needed downloading, the window closes here. Otherwise,
                // SingledownWorker_RunWorkerCompleted closes it after the last worker ends.
                if (downSize == 0)
                {
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }
        }

        //下载进度
        private void SingledownWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Batch download of the ResourseInfo passed as the argument. It follows
            // downWorker_DoWork, but it reports to its own bar and marks failure by removing the
            // entry from resList.
            zalveza.PublicClass.ResourseInfo resTmp = e.Argument as zalveza.PublicClass.ResourseInfo;

            BackgroundWorker bgw = sender as BackgroundWorker;

            ProgressBar pbTmp = null;

            LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));

            try
            {
                string FileMessage = "";
                string resPath = "";

                if (resTmp.DataSources == "yunpan")
                {
                    resPath = bbtPublic.RecDetailClass.Get_DiskFilePath(resTmp.jjyResId, ref FileMessage) + "&op=download&useraAccount=" + LoginInfo.UserId;
                }
                else
                {
                    resPath = bbtPublic.RecDetailClass.Get_ResFilePath(resTmp.jjyResId, resTmp.resourceFrom, ref FileMessage) + "&op=download&useraAccount=" + LoginInfo.UserId;
                }

                if (FileMessage == "")
                {
                    Uri url = new Uri(resPath);

                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                    req.Method = "GET";
                    req.Timeout = 30000;
                    req.ContentType = "application/x-www-form-urlencoded";

                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                    //存储流
                    Stream responseStream = res.GetResponseStream();
                    FileStream stream = new FileStream(resTmp.LocalPath, FileMode.Create, FileAccess.Write);

                    long totalDownloadedByte = res.ContentLength;

                    int size = 0;
                    // The names are the other way round from downWorker_DoWork: here fileLength is
                    // the total from ContentLength and totalByte is the running count of bytes
                    // downloaded.
                    double totalByte = 0;
                    double fileLength = (double)totalDownloadedByte;

                    //格式化文件大小
                    string strTotal = FmtFileSize(fileLength);
                    string msg = "已下载:0/" + strTotal;

                    // The bar lookup runs on the UI thread, because a ProgressBar's Tag can only
                    // be read on the thread that owns it. The bar goes into e.Result so that the
                    // completion handler can hide it.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (ProgressBar p1 in g_pbList)
                        {
                            if (p1.Tag.ToString() == resTmp.resId)
                            {
                                pbTmp = p1;
                                e.Result = pbTmp;
                                break;
                            }
                        }
                    }));

                    // The bar travels as UserState, so SingledownWorker_ProgressChanged knows
                    // which bar to move without any shared field.
                    bgw.ReportProgress(0, pbTmp);

                    int p = 0;
                    byte[] bArr = new byte[1024];
                    while ((size = responseStream.Read(bArr, 0, bArr.Length)) > 0)
                    {
                        if (bgw.CancellationPending)
                        {
                            e.Cancel = true;

                            responseStream.Close();
                            res.Close();
                            stream.Close();

                            try
                            {
                                FileInfo fi = new FileInfo(resTmp.LocalPath);

                                if (fi.Exists)
                                {
                                    fi.Delete();
                                }
                            }
                            catch (Exception ee)
                            {
                                log.ErrWriter(ee);
                            }

                            return;
                        }
                        else
                        {
                            totalByte += size;
                            stream.Write(bArr, 0, size);
                            //计算百分比
                            p = (int)((totalByte / fileLength) * 100);
                            msg = FmtFileSize(totalByte) + "/" + strTotal;

                            bgw.ReportProgress(p, pbTmp);
                        }
                    }

                    // Counted only when the read loop ends without cancellation. Success here
                    // means the whole response stream was read.
                    successCount++;

                    responseStream.Close();
                    res.Close();
                    stream.Close();

                    if (resTmp.bakLocalPath != "")
                    {
                        File.Copy(resTmp.LocalPath, resTmp.bakLocalPath, true);
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        mycontrol.Alert.Show(FileMessage);
                    }));

                    // A lookup failure takes the item out of resList. The bar is still looked up,
                    // so the completion handler can hide it.
                    resList.Remove(resTmp);

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (ProgressBar p1 in g_pbList)
                        {
                            if (p1.Tag.ToString() == resTmp.resId)
                            {
                                pbTmp = p1;
                                e.Result = pbTmp;
                                break;
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    mycontrol.Alert.Show("加载课件<" + resTmp.resName + ">时出错。\r\n信息：" + ex.ToString());
                }));

                // An exception also takes the item out of resList and is written to the day's log.
                resList.Remove(resTmp);

                log.ErrWriter(ex);
            }
        }

        private void SingledownWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressBar pb = e.UserState as ProgressBar;

            pb.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Runs on the UI thread once per worker. When the last worker is gone, the window closes
        /// with DialogResult true if at least one download succeeded. For example, with three
        /// downloads of which two fail, successCount is 1, so the window closes after the third
        /// completes, and resList keeps the successful one together with any media or cached rows.
        /// </summary>
        private void SingledownWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                bkWorkerList.Remove(sender as BackgroundWorker);

                ProgressBar pb = e.Result as ProgressBar;

                if (pb != null)
                {
                    pb.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }

            if (bkWorkerList.Count == 0)
            {
                if (successCount > 0)
                {
                    DialogResult = true;
                    Close();
                }
            }
        }

        #region 加载课件包

        /// <summary>
        /// Asks the server for the packages of the current article, using form fields taken from
        /// LoginInfo. A "200" code with a result array replaces PackListBox's items on the UI
        /// thread. On any failure, ItemsSource is left as it was, and
        /// LoadPackWorker_RunWorkerCompleted judges by whatever items PackListBox still holds.
        /// </summary>
        private void LoadMyPackList()
        {
            // This local collection hides the LVDatas field, so the package list never shares rows
            // with the resource list.
            ObservableCollection<LVData> LVDatas = new ObservableCollection<LVData>();

            LVDatas.Clear();

            ServerHelper sh = new ServerHelper();

            string parm = "";
            parm += "userAccount=" + LoginInfo.userInfo["userAccount"].ToString();
            parm += "&courseListId=" + LoginInfo.CourseInfo["articleId"].ToString();

            string result = sh.PostData_test(ServerConfig.SERVER_getPackageList, parm);

            if (result == "01")
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    mycontrol.Alert.Show("获取课件包列表失败！");
                }));
            }
            else
            {
                object obj = JsonConvert.DeserializeObject(result);

                JObject jo = JObject.Parse(result);

                string code = jo["code"].ToString();

                if ("200".Equals(code.Trim()))
                {
                    JArray ja = (JArray)jo["result"];

                    if (ja != null)
                    {
                        foreach (JObject item in ja)
                        {
                            zalveza.PublicClass.ResourseInfo resInfo = new zalveza.PublicClass.ResourseInfo();

                            LVData data = new LVData();
                            data.resId = item["packageId"].ToString();
                            data.Name = FormatStrLength(item["packageName"].ToString(), 13);
                            data.toolTip = item["packageName"].ToString();
                            data.IsChosenVisible = Visibility.Collapsed;

                            // An empty f1 counts as 0. Any other text that is not a number makes
                            // Convert.ToInt32 throw, which LoadPackWorker_DoWork shows as an
                            // alert.
                            data.packageType = System.Convert.ToInt32(item["f1"].ToString() == "" ? "0" : item["f1"].ToString());

                            if (data.packageType == 0)
                            {
                                data.imgPackageNormalSrc = "skin/FileType/Icon_Folder_normal.png";
                                data.imgPackageSrc = "skin/FileType/Icon_Folder_open.png";

                                LVDatas.Add(data);
                            }
                            else
                            {
                                if(UserItemsClass.IsItemsHave(UserItemsClass.LearnersDong))
                                {
                                    data.imgPackageNormalSrc = "skin/FileType/Icon_Folder_normal1.png";
                                    data.imgPackageSrc = "skin/FileType/Icon_Folder_open1.png";

                                    LVDatas.Add(data);
                                }
                            }
                        }

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // The whole collection is bound in one step on the UI thread after the
                            // loop, so the worker never touches a bound collection.
                            PackListBox.ItemsSource = LVDatas;
                        }));
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        mycontrol.Alert.Show("获取课件包列表失败！");
                    }));
                }
            }
        }

        #endregion 加载课件包


        /// <summary>
        /// 比较number。根据大小比较
        /// </summary>
        /// <param name="number1"></param>
        /// <param name="number2"></param>
        /// <returns></returns>
        private int Comparison(zalveza.PublicClass.ResourseInfo number1, zalveza.PublicClass.ResourseInfo number2)
        {
            // Comparison for List.Sort that orders by succesNumber, smallest first. For example, 3
            // against 5 gives -2, so the entry with 3 sorts earlier.
            return number1.succesNumber - number2.succesNumber;
        }

        /// <summary>
        /// Number of rows LoadResWorker added, counted over resources, homework and exercises
        /// together. It is reset before each load, and the completion handler reads it to choose
        /// between showing the list and showing the empty hint.
        /// </summary>
        int cnt = 0;

        //课件包选中更改事件
        private void PackListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared or reset selection gives index -1 and loads nothing.
            if (PackListBox.SelectedIndex < 0)
                return;

            // The rows are cleared on the UI thread before the worker starts, so rows from the
            // previous package vanish from ResListBox at once.
            LVDatas.Clear();

            btnCheckAll.Content = "全选";

            cnt = 0;

            try
            {
                LVData lv = (LVData)PackListBox.SelectedItem;
                lv.IsChosenVisible = Visibility.Visible;

                // The open-folder image shows only on the selected package and the normal image on
                // all the others, matched by Tag against the package id.
                List<Image> imgList = GetChildObjects<Image>(PackListBox, "imgPackage");

                foreach (Image chk in imgList)
                {
                    if (chk.Tag.ToString() == lv.resId)
                    {
                        chk.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        chk.Visibility = Visibility.Hidden;
                    }
                }

                imgList.Clear();

                imgList = GetChildObjects<Image>(PackListBox, "imgPackageNormal");

                foreach (Image chk in imgList)
                {
                    if (chk.Tag.ToString() == lv.resId)
                    {
                        chk.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        chk.Visibility = Visibility.Visible;
                    }
                }

                // RunWorkerAsync throws while an earlier load is still busy; that case ends in the
                // alert below.
                LoadResWorker.RunWorkerAsync(lv.resId);

                // When this runs from LoadPackWorker_RunWorkerCompleted, the loading window is
                // already up and active, and a second ShowDialog on a visible window would throw.
                if (!loading.IsActive)
                {
                    loading.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }
        }

        #region 加载资源列表

        /// <summary>
        /// Makes three requests in order: the package's resources, keeping resType "1", "3" and "4"
        /// only, then its homework, then its exercises. A failed resource request skips the other
        /// two, and a failed homework request skips the exercises. There is no try block here, so
        /// an exception ends the load and reaches the completion handler, which still hides the
        /// loading window. Rows already added stay in the list.
        /// </summary>
        private void LoadResWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string packageId = e.Argument.ToString();

            ServerHelper sh = new ServerHelper();

            string parm = "";
            parm += "userAccount=" + LoginInfo.userInfo["userAccount"].ToString();
            parm += "&packageId=" + packageId;

            string result = sh.PostData_test(ServerConfig.PackResList_URL, parm);

            if (result == "01")
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    mycontrol.Alert.Show("资源加载失败！");
                }));
            }
            else
            {
                object obj = JsonConvert.DeserializeObject(result);

                JObject jo = JObject.Parse(result);

                string code = jo["code"].ToString();

                if ("200".Equals(code.Trim()))
                {
                    JArray ja = (JArray)jo["result"];

                    if (ja != null)
                    {
                        foreach (JObject item in ja)
                        {
                            // Only these three resource types are listed; rows of any other type
                            // are skipped and not counted.
                            if (item["resType"].ToString() == "1" || item["resType"].ToString() == "4" || item["resType"].ToString() == "3")
                            {
                                cnt++;

                                zalveza.PublicClass.ResourseInfo resInfo = new zalveza.PublicClass.ResourseInfo();

                                LVData data = new LVData();

                                string tt = item["resName"].ToString();

                                data.Name = FormatStrLength(tt, 13);

                                string ext = item["extName"].ToString().ToLower();

                                // Pic is assigned again at the end of this block with the raw
                                // icoUrl, and that later value is the one kept.
                                data.Pic = ServerHelper.Set_ImagePath(item["icoUrl"].ToString(), ext);

                                data.FileUrl = item["downloadUrl"].ToString();
                                data.ExtName = ext;
                                data.resId = item["packageResId"].ToString();
                                data.resType = item["resType"].ToString();
                                data.resSize = item["resSize"].ToString();
                                data.jyyResId = item["jyyResId"].ToString();
                                data.toolTip = tt + "." + ext;
                                data.resourceFrom = item["resourceFrom"].ToString();
                                data.Pic = item["icoUrl"].ToString();

                                // dataSource is optional. Leaving it null sends later downloads
                                // through Get_ResFilePath.
                                if (item["dataSource"] != null)
                                {
                                    data.dataSource = item["dataSource"].ToString();
                                }

                                // The extension was lowercased above, so the cases match
                                // regardless of the server's casing. Any extension not listed
                                // leaves Icon null.
                                switch (ext)
                                {
                                    case "doc":
                                    case "docx":
                                        data.Icon = "skin/beike/word.png";
                                        break;

                                    case "xls":
                                    case "xlsx":
                                        data.Icon = "skin/beike/X.png";
                                        break;

                                    case "pdf":
                                        data.Icon = "skin/beike/PDF.png";
                                        break;

                                    case "ppt":
                                    case "pptx":
                                        data.Icon = "skin/beike/ppt.png";
                                        break;

                                    case "swf":
                                    case "flv":
                                        data.Icon = "skin/beike/flash.png";
                                        break;

                                    case "jpg":
                                    case "jpeg":
                                    case "png":
                                    case "gif":
                                    case "bmp":
                                        data.Icon = "skin/beike/tp.png";
                                        break;

                                    case "mp4":
                                    case "mpg":
                                    case "wav":
                                    case "3gp":
                                    case "wmv":
                                    case "rm":
                                    case "asf":
                                    case "avi":
                                        data.Icon = "skin/beike/sp.png";
                                        break;

                                    case "rar":
                                    case "zip":
                                        data.Icon = "skin/beike/ysb.png";
                                        break;

                                    case "mp3":
                                    case "wma":
                                        data.Icon = "skin/beike/yp.png";
                                        break;

                                    case "txt":
                                        data.Icon = "skin/FileType/txt.gif";
                                        break;
                                }

                                // Each row is added on the UI thread, because LVDatas may already
                                // be bound to ResListBox.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    LVDatas.Add(data);
                                }));
                            }
                        }
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        mycontrol.Alert.Show("资源加载失败！");
                    }));
                    return;
                }

                sh = new ServerHelper();

                StringBuilder parmB = new StringBuilder();
                parmB.Append("packageId=" + packageId);
                result = sh.PostData_test(ServerConfig.SERVER_HOMEWORK_QUERY_URL, parmB.ToString());

                if (result == "01")
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        mycontrol.Alert.Show("作业加载失败！");
                    }));
                }
                else
                {
                    JObject joW = JObject.Parse(result);

                    code = joW["code"].ToString();

                    if ("200".Equals(code.Trim()))
                    {
                        JArray hwList = (JArray)joW["result"];

                        if (hwList != null)
                        {
                            foreach (JObject item in hwList)
                            {
                                // Homework rows get resType "20", with no file or extension, and
                                // keep workContent for the tooltip.
                                cnt++;
                                LVData data = new LVData();
                                data.resId = item["workId"].ToString();
                                string tt3 = item["workTitle"].ToString();
                                data.Name = FormatStrLength(tt3, 13);
                                data.FileUrl = "";
                                data.ExtName = "";
                                data.resType = "20";
                                data.resSize = "";
                                data.toolTip = tt3;
                                data.content = item["workContent"].ToString();
                                data.Icon = "skin/FileType/homework_Icon.png";
                                // resInfo here is the window's field, because the local of that
                                // name only exists inside the resource loop. Each row overwrites
                                // its CreateTime, and a createTime that does not parse as a date
                                // throws, ending the load.
                                resInfo.CreateTime = System.Convert.ToDateTime(item["createTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                                data.Pic = "skin/FileType/homework.png";

                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    LVDatas.Add(data);
                                }));
                            }
                        }
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            mycontrol.Alert.Show("作业加载失败！");
                        }));
                        return;
                    }

                    sh = new ServerHelper();

                    StringBuilder parmE = new StringBuilder();
                    // The exam list is queried with the package id passed as courseListId.
                    parmE.Append("courseListId=" + packageId);
                    result = sh.PostData_test(ServerConfig.SERVER_examList_URL, parmE.ToString());

                    if (result == "01")
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            mycontrol.Alert.Show("习题加载失败！");
                        }));
                    }
                    else
                    {
                        JObject joE = JObject.Parse(result);

                        code = joE["code"].ToString();

                        if ("200".Equals(code.Trim()))
                        {
                            JArray examList = (JArray)joE["result"];

                            if (examList != null)
                            {
                                foreach (JObject item in examList)
                                {
                                    // Exercise rows get resType "21" and share the homework icon
                                    // but use a different picture.
                                    cnt++;
                                    LVData data = new LVData();
                                    data.resId = item["examId"].ToString();
                                    string tt3 = item["examTitle"].ToString();
                                    data.Name = FormatStrLength(tt3, 13);
                                    data.FileUrl = "";
                                    data.ExtName = "";
                                    data.resType = "21";
                                    data.resSize = "";
                                    data.toolTip = tt3;
                                    data.Icon = "skin/FileType/homework_Icon.png";
                                    resInfo.CreateTime = System.Convert.ToDateTime(item["createTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                                    data.Pic = "skin/FileType/exercise.png";

                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        LVDatas.Add(data);
                                    }));
                                }
                            }
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                mycontrol.Alert.Show("习题加载失败！");
                            }));
                        }
                    }
                }
            }
        }

        //添加资源列表
        private void LoadResWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread. The list is bound only when rows arrived; otherwise the empty
            // hint shows. Hiding the loading window ends the ShowDialog wait in whichever handler
            // started the load.
            if (cnt > 0)
            {
                ResListBox.ItemsSource = LVDatas;

                tbNoRes.Visibility = Visibility.Hidden;
            }
            else
            {
                tbNoRes.Visibility = Visibility.Visible;
            }

            loading.Hide();
        }

        //资源选中事件
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click on a row flips that row's "chkOver" box, and when the box becomes checked,
            // every other "chkOver" box is unchecked. The row is found by Tag.ToString(), but the
            // other boxes are compared by reference on Tag.
            try
            {
                LVData lv = (LVData)ResListBox.SelectedItem;

                List<CheckBox> chkList = GetChildObjects<CheckBox>(ResListBox, "chkOver");

                foreach (CheckBox chk in chkList)
                {
                    if (chk.Tag.ToString() == lv.resId)
                    {
                        chk.IsChecked = !(chk.IsChecked == true);

                        if (chk.IsChecked == true)
                        {
                            foreach (CheckBox chkTmp in chkList)
                            {
                                if (chkTmp.Tag != chk.Tag)
                                {
                                    chkTmp.IsChecked = false;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }
        }

        #endregion 加载资源列表

        //全选、取消全选
        private void btnCheckAll_Click(object sender, RoutedEventArgs e)
        {
            // The button label holds the state: "全选" means select all is offered next and "取消选择"
            // means clear is offered next. The label is toggled first and then decides the state
            // of every "chkOver" box. An empty list changes nothing.
            if (ResListBox.Items.Count <= 0)
                return;

            if (btnCheckAll.Content.ToString() == "全选")
            {
                btnCheckAll.Content = "取消选择";
            }
            else
            {
                btnCheckAll.Content = "全选";
            }

            try
            {
                List<CheckBox> chkList = GetChildObjects<CheckBox>(ResListBox, "chkOver");

                foreach (CheckBox chk in chkList)
                {
                    chk.IsChecked = (btnCheckAll.Content.ToString() == "取消选择");
                }
            }
            catch (Exception ex)
            {
                mycontrol.Alert.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as btnChangeCourse_Click, with the grade first and the version last, and a
        /// width of 30 for the header.
        /// </summary>
        private void change_lesson_MouseUp(object sender, MouseButtonEventArgs e)
        {
            kecsz.CurriculumChange cc = new kecsz.CurriculumChange();
            cc.Owner = this;
            cc.ShowDialog();

            if (cc.DialogResult == true)
            {
                string cvTmp = LoginInfo.CourseInfo["gradeName"].ToString() + LoginInfo.CourseInfo["courseName"].ToString() + LoginInfo.CourseInfo["volumeName"].ToString() + " " + LoginInfo.CourseInfo["versionName"].ToString();
                this.versionInfo.ToolTip = cvTmp;
                this.versionInfo.Content = FormatStrLength(cvTmp, 30);

                loadTreeView(LoginInfo.volumeId);

                FindItemToSelect(treeView.Items, LoginInfo.CourseInfo["articleId"].ToString());
            }
        }

        private void change_lesson_MouseEnter(object sender, MouseEventArgs e)
        {
            // Orange highlight while hovering; MouseLeave restores the lighter orange.
            this.change_lesson.Foreground = new SolidColorBrush(Color.FromRgb((byte)255, (byte)80, (byte)00));
        }

        private void change_lesson_MouseLeave(object sender, MouseEventArgs e)
        {
            this.change_lesson.Foreground = new SolidColorBrush(Color.FromRgb((byte)255, (byte)144, (byte)00));
        }

        /// <summary>
        /// Same as change_lesson_MouseUp, but the header is cut to a width of 21.
        /// </summary>
        private void change_lesson_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            kecsz.CurriculumChange cc = new kecsz.CurriculumChange();
            cc.Owner = this;
            cc.ShowDialog();

            if (cc.DialogResult == true)
            {
                string cvTmp = LoginInfo.CourseInfo["gradeName"].ToString() + LoginInfo.CourseInfo["courseName"].ToString() + LoginInfo.CourseInfo["volumeName"].ToString() + " " + LoginInfo.CourseInfo["versionName"].ToString();
                this.versionInfo.ToolTip = cvTmp;
                this.versionInfo.Content = FormatStrLength(cvTmp, 21);

                loadTreeView(LoginInfo.volumeId);

                FindItemToSelect(treeView.Items, LoginInfo.CourseInfo["articleId"].ToString());
            }
        }

        private void grdTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by its title area. DragMove only works while the left
            // button is pressed, which is why it is called from MouseLeftButtonDown.
            this.DragMove();
        }

        //打开本地文件
        private void btnOpenLoad_Click(object sender, RoutedEventArgs e)
        {
            // Adds files picked from disk as resources. Each file gets a 32-character GUID id,
            // resType "99" and its own path as LocalPath, and the window closes with DialogResult
            // true after the loop.
            System.Windows.Forms.OpenFileDialog opfDialog = new System.Windows.Forms.OpenFileDialog();
            opfDialog.Filter = "文档文件|*.doc;*.docx;*.ppt;*.pptx;*.xls;*.xlsx;*.wps;*.et;*.dps;|视频文件|*.mp4;*.mp3;*.mpg;*.wam;*.wav;*.3gp;*.wmv;*.rm;*.rmvb;*.asf;*.avi;|图片文件|*.jpg; *.jpeg;*.bmp;*.png;*.gif;";
            opfDialog.Multiselect = true;

            if (opfDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                for (int i = 0; i < opfDialog.FileNames.Length; i++)
                {
                    zalveza.PublicClass.ResourseInfo resInfo = new zalveza.PublicClass.ResourseInfo();

                    FileInfo fi = new FileInfo(opfDialog.FileNames[i]);

                    resInfo.resName = fi.Name;
                    resInfo.ImageUrl = "";
                    resInfo.FileUrl = fi.FullName;
                    resInfo.resExt = fi.Extension.Replace(".", "").ToLower();
                    resInfo.resId = Guid.NewGuid().ToString().Replace("-", "");
                    resInfo.resType = "99";
                    // The byte length goes through FmtFileSize; for example, 2621440 bytes becomes
                    // "2.5MB".
                    resInfo.resSize = FmtFileSize(fi.Length);
                    resInfo.toopTip = "";

                    string toFileName = fi.FullName;
                    resInfo.LocalPath = toFileName;
                    resInfo.isLocalResource = true;

                    string forderTempPath_Sec = "";

                    //为了打开时备份文件
                    if (resInfo.resExt.ToLower().ToString() == "ppt" || resInfo.resExt.ToLower().ToString() == "pptx" || resInfo.resExt.ToLower().ToString() == "dps")
                    {
                        if (BBTPublic.IsOpenWPS)
                        {
                            mycontrol.Alert.Show("暂时只支持打开一个PPT，请先关闭已打开的PPT");
                            return;
                        }

                        // The backup name is the file name up to its first dot. For example,
                        // "Unit1.v2.pptx" gives "Unit1" and so temp\Unit1.pps; Word and Excel
                        // files keep their own extension instead of .pps.
                        forderTempPath_Sec = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resName.Substring(0, resInfo.resName.IndexOf(".")) + ".pps";

                        // The copy is made only when no file with that name exists yet, so an
                        // earlier temp file with the same base name is kept and used.
                        if (!File.Exists(forderTempPath_Sec))
                        {
                            File.Copy(fi.FullName, forderTempPath_Sec, true);
                        }

                        resInfo.bakLocalPath = forderTempPath_Sec;
                        resInfo.isOpenLoaclPPT = resInfo.resName.Substring(0, resInfo.resName.IndexOf("."));
                    }

                    if (resInfo.resExt.ToLower().ToString() == "doc" || resInfo.resExt.ToLower().ToString() == "docx" || resInfo.resExt.ToLower().ToString() == "wps")
                    {
                        if (BBTPublic.IsOpenWord)
                        {
                            mycontrol.Alert.Show("暂时只支持打开一个WORD，请先关闭已打开的WORD");
                            return;
                        }

                        forderTempPath_Sec = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resName.Substring(0, resInfo.resName.IndexOf(".")) + "." + resInfo.resExt;

                        if (!File.Exists(forderTempPath_Sec))
                        {
                            File.Copy(fi.FullName, forderTempPath_Sec, true);
                        }

                        resInfo.bakLocalPath = forderTempPath_Sec;
                        resInfo.isOpenLoaclPPT = resInfo.resName.Substring(0, resInfo.resName.IndexOf("."));
                    }

                    if (resInfo.resExt.ToLower().ToString() == "xls" || resInfo.resExt.ToLower().ToString() == "xlsx" || resInfo.resExt.ToLower().ToString() == "et")
                    {
                        if (BBTPublic.IsOpenExcel)
                        {
                            mycontrol.Alert.Show("暂时只支持打开一个EXCEL，请先关闭已打开的EXCEL");
                            return;
                        }

                        forderTempPath_Sec = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resName.Substring(0, resInfo.resName.IndexOf(".")) + "." + resInfo.resExt;

                        if (!File.Exists(forderTempPath_Sec))
                        {
                            File.Copy(fi.FullName, forderTempPath_Sec, true);
                        }

                        resInfo.bakLocalPath = forderTempPath_Sec;
                        resInfo.isOpenLoaclPPT = resInfo.resName.Substring(0, resInfo.resName.IndexOf("."));
                    }

                    resList.Add(resInfo);
                }

                // Reached only when every picked file was added.
                DialogResult = true;

                Close();
            }
        }
    }
}
