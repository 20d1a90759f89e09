/*
 * Shows one homework package inside the teaching main window. On first load it fetches the
 * package's work items from the server through the dispatcher, then builds a drawing layer with
 * two floating tool bars, a file list and one read-only HomeworkControl per item. The tool bars'
 * send button asks the server whether the package already went to the chosen class and sends it if
 * not, updating isSend. Opening a file either plays media straight from its URL or uses a copy
 * cached in the temp folder beside the executable. A file not yet cached is fetched on the single
 * shared downWorker, and its completion handler applies the Office single-instance checks and
 * hands the file to teachMain.OpenRes through resList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using zalveza.ResView;

using zalveza.PublicClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;

using bbtPublic;

namespace zalveza
{
    /// <summary>
    /// TaskViewer.xaml 的交互逻辑
    /// </summary>
    public partial class TaskViewer : UserControl
    {
        /// <summary>
        /// Window that hosts the ink canvas over the resource area. Both ViewTool windows are owned
        /// by it, so closing it in ViewTool_CloseClick closes them as well.
        /// </summary>
        public ToolLayer toolLayer;
        /// <summary>
        /// The two bars are configured alike and share the same close, zoom and send handlers; only
        /// their PositionTag and horizontal placement differ.
        /// </summary>
        public ViewTool ViewTool_Left;
        public ViewTool ViewTool_Right;
        WinLoading loading = new WinLoading("正在打开作业");
        /// <summary>
        /// Busy window that OpenAttachment shows modally while a download runs;
        /// downWorker_RunWorkerCompleted hides it whichever handler started the download.
        /// </summary>
        WinLoading loadingAtt = new WinLoading("正在打开附件");
        /// <summary>
        /// Main window hosting this control. task_Completed and every tool-bar handler call into it
        /// without a null check, so it must be set, as the two-argument constructor does, before
        /// Loaded fires.
        /// </summary>
        public TeachMain teachMain { get; set; }
        /// <summary>
        /// The package being shown. Its resId is sent as workPackageId when loading and as workId
        /// when checking or sending, and task_Completed builds nothing while it is null.
        /// </summary>
        public ResourseInfo resInfo
        {
            get;
            set;
        }
        /// <summary>
        /// Filled by LoadWorkTask and read by task_Completed, which the dispatcher runs only after
        /// LoadWorkTask has finished.
        /// </summary>
        List<ResourseInfo> WorkList = new List<ResourseInfo>();
        public double srcWidth = 0;
        public double srcHeight = 0;
        /// <summary>
        /// Stays null until InitToolLayer creates it, so UserControl_Loaded treats a non-null
        /// canvas as "already loaded" and skips a second fetch when the control is loaded again.
        /// </summary>
        public InkCanvas inkCanvas ;
        private Point dragStart;
        List<ProgressBar> g_pbList = new List<ProgressBar>();
        /// <summary>
        /// Progress bar of the row whose file is downloading, found by matching the bar's Tag
        /// against the resource id.
        /// </summary>
        private ProgressBar g_pb;
        /// <summary>
        /// List passed to teachMain.OpenRes. Each open handler clears it first, so it normally
        /// holds only the resource just clicked.
        /// </summary>
        public List<ResourseInfo> resList = new List<ResourseInfo>();

        private int successCount = 0;
        List<System.ComponentModel.BackgroundWorker> bkWorkerList = new List<System.ComponentModel.BackgroundWorker>();
        /// <summary>
        /// The only download worker. It reports progress and supports cancellation, and its three
        /// handlers are attached only in the two-argument constructor.
        /// </summary>
        BackgroundWorker downWorker = new System.ComponentModel.BackgroundWorker();
        //是否为发送作业
        public bool isSend
        {
            set;
            get;
        }
        
        /// <summary>
        /// Leaves teachMain and resInfo null and the download handlers unattached.
        /// </summary>
        public TaskViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// resInfo must be non-null here because its name and tooltip are copied into the header at
        /// once.
        /// </summary>
        public TaskViewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            downWorker.WorkerReportsProgress = true;
            downWorker.WorkerSupportsCancellation = true;
            downWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(downWorker_DoWork);
            downWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(downWorker_ProgressChanged);
            downWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(downWorker_RunWorkerCompleted);
            this.teachMain = teachMain;
            this.resInfo = resInfo;
            tbTitle.Text = this.resInfo.resName;
            tbContent.Text = this.resInfo.toopTip;

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A second Loaded event, after the canvas exists, leaves the current view in place.
            if (inkCanvas == null)
            {
                try
                {
                    // BeginInvoke queues LoadWorkTask on the application dispatcher, so the server
                    // request runs on the UI thread after Loaded returns, not on a background
                    // thread. The surrounding try covers only the queuing call, not LoadWorkTask
                    // itself. Completed then runs task_Completed once the fetch is over.
                    DispatcherOperation workTaskUp = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        LoadWorkTask();
                                    }));
                    workTaskUp.Completed += task_Completed;
                }
                catch
                {
                }
            }
        }

        private void task_Completed(object sender, EventArgs e)
        {
            // The drawing layer, file list and homework controls are built only when a package is
            // set, but the tab refresh and the hiding of teachMain's loading window below run in
            // both cases.
            if (resInfo != null)
            {
                InitToolLayer();
                lvFileList.ItemsSource = Get_DetailList();

                // Numbers come from the item's position, not from a count of the items shown. If
                // the second of three items has an empty resId, the controls are labelled 1 and 3.
                for (int i = 0; i < WorkList.Count; i++)
                {

                    if (WorkList[i].resId != "")
                    {
                        HomeworkControl hw = new HomeworkControl((i + 1).ToString(), WorkList[i]);
                        // Editing controls are hidden and the text is read-only, leaving opening
                        // an attachment as the only action. Those clicks go to OpenAttachment with
                        // the attachment as the TextBlock's Tag.
                        hw.btnDelete.Visibility = Visibility.Collapsed;
                        hw.imgAtt.Visibility = Visibility.Collapsed;
                        hw.txAddAtt.Visibility = Visibility.Collapsed;
                        hw.txtZYType.Visibility = Visibility.Collapsed;
                        hw.rbPaper.Visibility = Visibility.Collapsed;
                        hw.rbAudio.Visibility = Visibility.Collapsed;
                        hw.rbPicture.Visibility = Visibility.Collapsed;
                        hw.rbVideo.Visibility = Visibility.Collapsed;
                        hw.CanOpen = true;
                        hw.tbContent.IsReadOnly = true;
                        hw.lvFileList.Background = new SolidColorBrush(Color.FromRgb(239, 239, 239));

                        hw.Width = 614;
                        hw.Height = 140;
                        hw.OpenClick += new HomeworkControl.OpenClickEventHandler(OpenAttachment);
                        panelMain.Children.Add(hw);

                    }
                }
            }

            // Runs whether or not resInfo was set, so the main window's tab state and loading
            // overlay are updated in every case.
            teachMain.tabControl_SelectionChanged(this, null);

            teachMain.loading.Hide();


        }

        private void LoadWorkTask()
        {
            // Posts the package id and turns each element of the result array into a ResourseInfo.
            // A reply of "01", or any code other than 200, returns with WorkList unchanged, so no
            // homework controls are built.
            string resourceid = resInfo.resId;
            List<ResourseInfo> work = new List<ResourseInfo>();
            ServerHelper ht = new ServerHelper();
            StringBuilder httpParams = new StringBuilder();
            httpParams.Append("workPackageId=" + resourceid);
            string showBookUrl = ht.PostData_test(ServerConfig.GetHomeworkDetail_URL, httpParams.ToString());

            if (showBookUrl == "01")
            {
                return;
            }
            var jsonResult = JsonConvert.DeserializeObject(showBookUrl);
            // JObject.Parse throws on a reply that is not a JSON object. That exception is raised
            // on the dispatcher, outside UserControl_Loaded's try.
            JObject jsonObject = JObject.Parse(showBookUrl);
            string code = jsonObject["code"].ToString();

            if ("200".Equals(code.Trim()))
            {
                #region
                JArray itemList = (JArray)jsonObject["result"];
                if (itemList != null)
                {

                    foreach (JObject jsob in itemList)
                    {
                        ResourseInfo res = new ResourseInfo();
                        // Each item must carry WORK_TITLE, WORK_CONTENT, WORKDETAIL_ID,
                        // CREATE_TIME and WORK_NO. A missing key makes the indexer return null,
                        // and ToString then throws.
                        res.resName = jsob["WORK_TITLE"].ToString();
                        res.toopTip = jsob["WORK_CONTENT"].ToString();

                        // An empty resExt with resType "20" is the exact combination the list open
                        // handlers send to the FileUrl branch instead of the temp cache.
                        res.resExt = "";
                        res.resType = "20";
                        res.resId = jsob["WORKDETAIL_ID"].ToString();
                        res.jjyResId = "";
                        // The timestamp is reparsed with the current culture and reformatted to
                        // minute precision, so any seconds are dropped.
                        res.CreateTime = Convert.ToDateTime(jsob["CREATE_TIME"].ToString()).ToString("yyyy-MM-dd HH:mm");
                        // WORK_NO must be an integer string, since int.Parse throws on anything
                        // else.
                        res.SerialNumber = int.Parse(jsob["WORK_NO"].ToString());
                        work.Add(res);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            WorkList.Add(res);
                        }));
                    }

                }
                #endregion
            }
        }

        /// <summary>
        /// Asks ResourseHelper for the package's resources with type "12", the same resType that
        /// OpenAttachment posts. The result becomes lvFileList's ItemsSource, and the open handlers
        /// match row Tags against its resId values.
        /// </summary>
        private List<ResourseInfo> Get_DetailList()
        {
            //把作业资源转为资源列表
            return ResourseHelper.loadResourse_2(resInfo.resId, "12");
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void InitToolLayer()
        {
            // The transparent brush keeps the canvas hit-testable over its whole area while the
            // content beneath stays visible.
            inkCanvas = new InkCanvas();
            inkCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            inkCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            SolidColorBrush bground = new SolidColorBrush(Colors.Transparent);
            inkCanvas.Background = bground;
            inkCanvas.Margin = new Thickness(10, 10, 10, 10);

            // DrawBg is set to 1 here and reset to 0 in ViewTool_CloseClick.
            teachMain.border_res.Visibility = Visibility.Visible;
            teachMain.DrawBg = 1;
            toolLayer = new ToolLayer();
            // The layer follows border_res's last rendered size. A 1000×700 border gives a 990×675
            // layer placed at (10,10).
            toolLayer.Width = teachMain.border_res.RenderSize.Width - 10;
            toolLayer.Height = teachMain.border_res.RenderSize.Height - 25;
            toolLayer.Left = 10;
            toolLayer.Top = 10;
            toolLayer.Owner = teachMain;
            toolLayer.Show();
            
            ViewTool_Left = new ViewTool();
            ViewTool_Left.ButtonVisible("task");
            ViewTool_Left.PositionTag = "Left";
            ViewTool_Left.OwnerName = "TaskViewer";
            ViewTool_Left.Left = 30;
            // Both bars sit 25 pixels above the border's bottom edge, minus the bar height. With a
            // 700-high border and a 60-high bar, Top is 615. The right bar's Top also uses
            // ViewTool_Left.Height, so the two share one baseline.
            ViewTool_Left.Top = teachMain.border_res.RenderSize.Height - 25 - ViewTool_Left.Height;
            // Being owned by toolLayer keeps the bar above the layer and closes it together with
            // the layer.
            ViewTool_Left.Owner = toolLayer;
            ViewTool_Left.CloseClick += new ViewTool.CloseClickEventHandler(ViewTool_CloseClick);
            ViewTool_Left.ZoomInClick += new ViewTool.ZommInClickEventHandler(ViewTool_ZoomInClick);
            ViewTool_Left.ZoomOutClick += new ViewTool.ZommOutClickEventHandler(ViewTool_ZoomOutClick);            
            ViewTool_Left.SendClick +=new ViewTool.SendClickEventHandler(ViewTool_SendClick);
            ViewTool_Left.Show();

            ViewTool_Right = new ViewTool();
            ViewTool_Right.ButtonVisible("task");
            ViewTool_Right.PositionTag = "Right";
            ViewTool_Right.OwnerName = "TaskViewer";
            // The right edge is aligned by subtracting the bar's own width. A 1000-wide border and
            // an 80-wide bar give Left = 930.
            ViewTool_Right.Left = teachMain.border_res.RenderSize.Width + 10 - ViewTool_Right.Width;
            ViewTool_Right.CloseClick += new ViewTool.CloseClickEventHandler(ViewTool_CloseClick);
            ViewTool_Right.ZoomInClick += new ViewTool.ZommInClickEventHandler(ViewTool_ZoomInClick);
            ViewTool_Right.ZoomOutClick += new ViewTool.ZommOutClickEventHandler(ViewTool_ZoomOutClick);    
            ViewTool_Right.SendClick += new ViewTool.SendClickEventHandler(ViewTool_SendClick);
            ViewTool_Right.Top = teachMain.border_res.RenderSize.Height - 25 - ViewTool_Left.Height;
            ViewTool_Right.Owner = toolLayer;
            ViewTool_Right.Show();

            // drawMode must be set before InitCanvas reads it, so the canvas starts in mouse mode
            // with the shared pen colour and thickness.
            teachMain.drawMode = "mouse";
            InkCanvas canvas = inkCanvas;

            // The canvas is placed in the layer's blackboard before InitCanvas configures it.
            toolLayer.border_blackboard.Child = canvas;            

            toolLayer.InitCanvas(canvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
        }

        void ViewTool_SendClick(object sender, RoutedEventArgs e)
        {
            
            // Three guards run in order: the account must have classes, the user must confirm a
            // class in the dialog, and that class must have students. PersonalityClass.ClassID and
            // StudentList are read only after the dialog returns true.
            if (LoginInfo.classList == null)
            {
                Alert.Show("当前账号还没有班级，请先绑定班级信息！", teachMain);
                return;
            }

            string message = "";

            SelectClass selectClass = new SelectClass("请选择接收班级");
            selectClass.Owner = teachMain;
           bool? result= selectClass.ShowDialog();
            if (result != true)
            {
                return;
            }
            if (PersonalityClass.StudentList == null || !(PersonalityClass.StudentList.Count > 0))
            {

                Alert.Show("当前班级还没有学生，请先绑定学生信息！", teachMain);
            }
            else if (!IsSendWrok(PersonalityClass.ClassID, resInfo.resId, ref message))
            {
                //记录发送作业功能的使用次数
                Delegate_Function_Action functionAction = new Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                // Delegate BeginInvoke runs the usage statistic on a thread-pool thread, so
                // sending does not wait for it.
                functionAction.BeginInvoke("SK_0037", "发送作业", "1", null, null);
                // IsSendWrok also returns false on a network failure or a non-200 code, so those
                // cases also reach Send_Work, which shows its own result box.
                Send_Work(ref message);
            }
            else
            {
                // Reached only when the server reports the package as already sent; message then
                // holds that notice.
                MsgBoxEx mb = new MsgBoxEx(2, message);
                mb.Show();
            }
        }

        public bool Send_Work(ref string refMess)
        {
            // Builds a form body from the selected class, the package id, the user, and the lesson
            // and course in LoginInfo.CourseInfo. All four CourseInfo keys must be present, or
            // ToString on a missing entry throws. Success and failure are shown to the user here,
            // and refMess carries the same text back.
            ServerHelper ht = new ServerHelper();
            StringBuilder httpParams = new StringBuilder();
            httpParams.Append("classId=" + PersonalityClass.ClassID);
            httpParams.Append("&className=" + PersonalityClass.ClassName);
            httpParams.Append("&workId=" + resInfo.resId);
            httpParams.Append("&userId=" + LoginInfo.UserId);
            httpParams.Append("&lessonId=" + LoginInfo.CourseInfo["articleId"].ToString());
            httpParams.Append("&lessonName=" + LoginInfo.CourseInfo["articleName"].ToString());
            httpParams.Append("&courseId=" + LoginInfo.CourseInfo["courseId"].ToString());
            httpParams.Append("&courseName=" + LoginInfo.CourseInfo["courseName"].ToString());
            string httpResult = ht.PostData_test(ServerConfig.SendHomework, httpParams.ToString());

            // "01" from PostData_test is treated as a failed request. isSend is left unchanged and
            // false is returned.
            if (httpResult == "01")
            {
                refMess = "网络不畅，稍后重试";
                MsgBoxEx mm = new MsgBoxEx(2, "网络不畅，稍后重试");
                mm.Show();
                return false;
            }
            dynamic jsonResult = JsonConvert.DeserializeObject(httpResult);
            JObject jsonObject = JObject.Parse(httpResult);
            string code = jsonObject["code"].ToString();
            // A success box (type 1) is shown and isSend becomes true. Any other code shows the
            // server's msg as a type-2 box and sets isSend false.
            if ("200".Equals(code.Trim()))
            {
                refMess = "作业发送成功";
                MsgBoxEx mm = new MsgBoxEx(1, "作业发送成功");
                mm.Show();
                isSend = true;
                return true;
            }
            else
            {
                // Non-200 replies must carry msg, which becomes both refMess and the box text.
                refMess = jsonObject["msg"].ToString();
                MsgBoxEx mm = new MsgBoxEx(2, jsonObject["msg"].ToString());

                mm.Show();
                isSend = false;
                return false;
            }
        }

        public bool IsSendWrok(string ClassID, string WorkID,ref string refMess)
        {
            // Returns true only when the server answers 200 with a result other than "0". For
            // example, "0" gives false with "not sent" and isSend false, while "1" gives true and
            // isSend true. A network failure or any other code returns false and leaves isSend
            // untouched. A non-200 code also leaves refMess as the caller passed it.
            ServerHelper ht = new ServerHelper();
            StringBuilder httpParams = new StringBuilder();
            httpParams.Append("classId=" + PersonalityClass.ClassID);
            httpParams.Append("&workId=" + resInfo.resId);
            string httpResult = ht.PostData_test(ServerConfig.GetIsSendWork_URL, httpParams.ToString());

            if (httpResult == "01")
            {
                refMess = "网络不畅，稍后重试";
                return false;
            }
            dynamic jsonResult = JsonConvert.DeserializeObject(httpResult);
            JObject jsonObject = JObject.Parse(httpResult);
            string code = jsonObject["code"].ToString();
            if ("200".Equals(code.Trim()))
            {
                if(jsonObject["result"].ToString()=="0")
                {
                    refMess = "未发送";
                    isSend = false;
                    return false;
                }
                else
                {
                    refMess = "作业已发送";
                    isSend = true;
                    return true;
                }
            }
            return false;
        }

        public void ViewTool_ZoomOutClick(object sender, RoutedEventArgs e)
        {
            // Each click shrinks taskGrid by 30 in both dimensions, and zoom-in grows it by the
            // same step. One click of each therefore returns it to its starting size.
            taskGrid.Width += -30;
            taskGrid.Height += -30;

        }

        public void ViewTool_ZoomInClick(object sender, RoutedEventArgs e)
        {
            taskGrid.Width += 30;
            taskGrid.Height += 30;
        }

        public void ViewTool_CloseClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {

                // Hands the screen back to teachMain. It hides the resource border and switch
                // buttons, shows teachMain's own tool bars, rebinds its pen to this canvas, clears
                // DrawBg and teachMain.resInfo, and finally closes the layer, which takes both
                // ViewTools with it. Exceptions are swallowed, so a failure partway leaves the
                // remaining steps undone.
                teachMain.border_res.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
                teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
                teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                teachMain.ViewTool_Right.Visibility = Visibility.Visible;
                teachMain.InitPen_2(inkCanvas);
                teachMain.DrawBg = 0;
                teachMain.resInfo = null;
                this.toolLayer.Close();
            }
            catch
            {
            }
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void txOpen_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Finds the row whose resId equals the clicked TextBlock's Tag and opens it in one of
            // three ways. The break after handling stops the search at the first match.
            resList.Clear();
            string fileId = (sender as TextBlock).Tag.ToString();
            ResourseInfo res = null;
            if (this.lvFileList.Items.Count > 0)
            {
                for (int i = 0; i < this.lvFileList.Items.Count; i++)
                {
                    res = this.lvFileList.Items[i] as ResourseInfo;
                    if (res != null)
                    {
                        if (fileId == res.resId)
                        {
                            // Audio, video, and entries with no extension and resType "20" open
                            // directly from FileUrl, with no download and no cache file.
                            if (res.resExt.ToLower().Equals("mp4") || res.resExt.ToLower().Equals("mp3") || res.resExt.ToLower().Equals("wma")||(res.resExt.ToString()==""&& res.resType=="20"))
                            {
                                try
                                {
                                    res.LocalPath = res.FileUrl;
                                    resList.Add(res);
                                    teachMain.OpenRes(resList, "");                                    
                                }
                                catch (Exception ex)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // The cache file is temp\<resId>.<resExt> with the extension as
                                // stored. The completion handler rebuilds this path with the
                                // extension lowercased.
                                string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\temp\\" + res.resId + "." + res.resExt;
                                if (File.Exists(filePath))
                                {
                                    try
                                    {
                                        res.LocalPath = filePath;
                                        resList.Add(res);
                                        teachMain.OpenRes(resList, "");
                                    }
                                    catch (Exception ex)
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    // There is one shared downWorker, so only one download can run
                                    // at a time.
                                    if (downWorker.IsBusy)
                                    {
                                        Alert.Show("正在下载文件，请等待文件打开后再选择其他文件！", teachMain);
                                        return;
                                    }
                                    // LocalPath is the file downloaded by downWorker_DoWork.
                                    res.LocalPath = filePath;

                                    // Only progress bars currently in the list's visual tree are
                                    // searched. The bar whose Tag equals the resource id is reset
                                    // to 0 and made visible.
                                    List<ProgressBar> childAry = this.GetChildObjects<ProgressBar>(this.lvFileList, "");
                                    foreach (ProgressBar pb in childAry)
                                    {
                                        if (pb.Tag.ToString() == res.resId)
                                        {
                                            pb.Value = 0;
                                            pb.Visibility = Visibility.Visible;
                                            g_pb = pb;
                                            break;
                                        }
                                    }
                                    resList.Add(res);
                                    downWorker.RunWorkerAsync(res);
                                }
                            }
                            break;
                        }
                    }

                }
            }

        }

        private void OpenAttachment(object sender, MouseButtonEventArgs e)
        {
            // The HomeworkControl's TextBlock carries the whole ResourseInfo as its Tag, not just
            // an id.
            resList.Clear();
            ResourseInfo res = (sender as TextBlock).Tag as ResourseInfo;

            ServerHelper ht = new ServerHelper();
            StringBuilder httpParams = new StringBuilder();
            httpParams.Append("packageId=" + res.resId);
            httpParams.Append("&resType=12");
            httpParams.Append("&userAccount=" + LoginInfo.UserId);
            string showBookUrl = ht.PostData_test(ServerConfig.PackResList_URL, httpParams.ToString());
            // Unlike the list handlers, there is no streaming branch here: every attachment goes
            // through the temp cache, under its lowercased extension.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\temp\\" + res.resId + "."+res.resExt.ToLower();
            res.LocalPath = filePath;
            string FilePath = "";

            if (File.Exists(filePath))
            {
               
             
                // PowerPoint-type files open from a .pps copy named after resId, created once and
                // reused afterwards, and bakLocalPath points to it. resName must contain a dot,
                // because the Substring keeps everything before the first one. "lesson.pptx" gives
                // "lesson", and a name with no dot makes Substring throw.
                if (res.resExt.ToLower() == "ppt" || res.resExt.ToLower() == "pptx" || res.resExt.ToLower() == "dps")
                {
                    if (BBTPublic.IsOpenWPS)
                    {
                        Alert.Show("暂时只支持打开一个PPT，请先关闭已打开的PPT");
                        return;
                    }
                    FilePath = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + res.resId + ".pps";

                    if (!File.Exists(FilePath))
                    {
                        File.Copy(filePath, FilePath, true);
                    }

                    res.bakLocalPath = FilePath;
                    res.isOpenLoaclPPT = res.resName.Substring(0, res.resName.IndexOf("."));
                    
                }
                // Word- and Excel-type files have no copy step. They are only refused while
                // BBTPublic reports one already open.
                if (res.resExt.ToLower().Equals("doc") || res.resExt.ToLower().Equals("docx") || res.resExt.ToLower().Equals("wps"))
                {
                    if (BBTPublic.IsOpenWord)
                    {
                        Alert.Show("暂时只支持打开一个WORD,请先关闭已打开的WORD");
                        return;
                    }
                }
                if (res.resExt.ToLower().Equals("xls") || res.resExt.ToLower().Equals("xlsx") || res.resExt.ToLower().Equals("et"))
                {
                    if (BBTPublic.IsOpenExcel)
                    {
                        Alert.Show("暂时只支持打开一个EXCEL,请先关闭已打开的EXCEL");
                        return;
                    }
                }
                resList.Add(res);
                teachMain.OpenRes(resList, "");
            }
            else
            {
                // File not cached: the shared worker starts and the modal loading window blocks
                // here. downWorker_RunWorkerCompleted hides it and opens the file.
                if (downWorker.IsBusy)
                {
                    Alert.Show("正在下载文件，请等待文件打开后再选择其他文件！", teachMain);
                    return;
                }
                downWorker.RunWorkerAsync(res);
                loadingAtt.ShowDialog();
            }
        }

        #region 下载

        void downWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so alerts go through Dispatcher.Invoke. e.Result is the
            // resource on success and null otherwise, which tells the completion handler whether
            // to open anything.
            ResourseInfo res = e.Argument as ResourseInfo;
            FileStream fs = null;
            try
            {
                string FileMessage = "";
                // An empty FileMessage means the lookup produced a download URL. Any returned text
                // is shown to the user instead, and no request is made.
                string FileServerUrl = RecDetailClass.Get_ResFilePath(res.jjyResId, res.resourceFrom, ref FileMessage);
                if(FileMessage=="")
                { 
                Uri itemUri = new Uri(FileServerUrl + "&op=download&useraAccount=" + LoginInfo.UserId);
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(itemUri);
                request.Method = "GET";
                // The 30-second timeout applies to obtaining the response; a timeout ends in the
                // catch below.
                request.Timeout = 30000;
                request.ContentType = "application/x-www-form-urlencoded";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                Stream stream = response.GetResponseStream();
                // FileMode.Create truncates any earlier file at LocalPath before writing.
                fs = new FileStream(res.LocalPath, FileMode.Create, FileAccess.Write);
                long totalBytes = response.ContentLength;

                int size = 0;
                double alreadyDown = 0;
                // Progress and the size text are computed from the Content-Length header, so they
                // are only as accurate as that header.
                double d = totalBytes;
                string total = FmtFileSize(d);

                string downInfo = "已下载:0/" + total;
                downWorker.ReportProgress(0, "已下载:0/" + total);
                int currProress = 0;
                byte[] bytes = new byte[1024];

                while ((size = stream.Read(bytes, 0, bytes.Length)) > 0)
                {
                    // Cancellation is checked once per 1024-byte chunk. A cancelled run closes
                    // both streams, deletes the partial file and leaves e.Result unset.
                    if (downWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        stream.Close();
                        response.Close();
                        fs.Close();
                        try
                        {
                            FileInfo file = new FileInfo(res.LocalPath);
                            if (file.Exists)
                            {
                                file.Delete();
                            }
                        }
                        catch (Exception ex)
                        {

                            LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                            log.ErrWriter(ex);
                        }
                        return;
                    }
                    alreadyDown += size;
                    fs.Write(bytes, 0, size);

                    // Example: for a 2,048,000-byte file, total is "1.95MB". After 1,024,000
                    // bytes, progress is 50 and downInfo is "1000KB/1.95MB".
                    currProress = (int)(alreadyDown / d * 100);
                    downInfo = FmtFileSize(alreadyDown) + "/" + total;
                    downWorker.ReportProgress(currProress, downInfo);
                }

                stream.Close();
                response.Close();
                fs.Close();
                // Result is set only after every chunk is written and the file is closed, so the
                // completion handler never opens a file that is still being written.
                e.Result = res;
            }
            else
            {
                // Invoke waits while the alert call runs on the UI thread before the worker
                // finishes.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Alert.Show(FileMessage, teachMain);
                    
                }));

                e.Result = null;
                res.LocalPath = "";
                }
            }
            catch (Exception ex)
            {
                // A download broken off after the file was created removes the partial file, as
                // a cancelled one does, so a later open does not treat it as cached.
                try
                {
                    if (fs != null)
                    {
                        fs.Close();
                        File.Delete(res.LocalPath);
                    }
                }
                catch
                {
                }
                // The full exception text is shown and logged. LocalPath is cleared and Result
                // stays null, so nothing is opened.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Alert.Show(ex.ToString(), teachMain);
                    
                }));
                res.LocalPath = "";
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
            }
        }

        void downWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        void downWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this on the thread that called RunWorkerAsync, the UI thread
            // here, so controls can be touched directly.
            loadingAtt.Hide();
           
            ResourseInfo res = e.Result as ResourseInfo;
            if (res != null)
            {
                // Only a resource with a non-empty LocalPath is recorded in the usage statistic
                // and opened.
                if (res.LocalPath != "")
                {
                    //记录资料使用次数
                    Delegate_Resources_Action resAction = new Delegate_Resources_Action(bbtPublic.FunctionStatistic.Resources_Action);
                    resAction.BeginInvoke(res.jjyResId, res.resName, res.resType, res.resSize, res.resExt, "0", "0002", "1", "FC_0033", null, null);

                    //检查文档
                    string FilePath = "";
                    // The path is rebuilt from resId and the lowercased extension, the form
                    // OpenAttachment and btnOpen_Click use.
                    string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\temp\\" + res.resId + "." + res.resExt.ToLower();
                    res.LocalPath = filePath;
                    // Same PowerPoint copy step as in OpenAttachment. For a download started from
                    // btnOpen_Click, this replaces the resName-based bakLocalPath with the
                    // resId-based copy.
                    if (res.resExt.ToLower() == "ppt" || res.resExt.ToLower() == "pptx" || res.resExt.ToLower() == "dps")
                    {
                        // When a single-instance check refuses the file, it stays cached in temp,
                        // so a later click opens it without downloading again.
                        if (BBTPublic.IsOpenWPS)
                        {
                            Alert.Show("暂时只支持打开一个PPT，请先关闭已打开的PPT");
                            return;
                        }

                        FilePath = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + res.resId + ".pps";

                        if (!File.Exists(FilePath))
                        {
                            File.Copy(filePath, FilePath, true);
                        }

                        res.bakLocalPath = FilePath;
                        res.isOpenLoaclPPT = res.resName.Substring(0, res.resName.IndexOf("."));
                        
                    }
                    if (res.resExt.ToLower().Equals("doc") || res.resExt.ToLower().Equals("docx") || res.resExt.ToLower().Equals("wps"))
                    {
                        if (BBTPublic.IsOpenWord)
                        {
                            Alert.Show("暂时只支持打开一个WORD,请先关闭已打开的WORD");
                            return;
                        }
                    }
                    if (res.resExt.ToLower().Equals("xls") || res.resExt.ToLower().Equals("xlsx") || res.resExt.ToLower().Equals("et"))
                    {
                        if (BBTPublic.IsOpenExcel)
                        {
                            Alert.Show("暂时只支持打开一个EXCEL,请先关闭已打开的EXCEL");
                            return;
                        }
                    }

                    resList.Add(res);
                    teachMain.OpenRes(resList, "");
                }
            }
        }

        private string FmtFileSize(double size)
        {
            // Divides by 1024 until the value is under 1024, counting the steps to pick the unit,
            // then rounds to two decimals. 1536 gives "1.5KB" and 5,242,880 gives "5MB". A value
            // of 1024 PB or more runs past the unit table and throws.
            string[] Size = { "B", "KB", "MB", "GB", "TB", "PB" };
            double radix = 1024;
            int i = 0;
            while (size >= radix)
            {
                size /= radix;
                i++;
            }

            return Math.Round(size, 2) + Size[i];
        }
        #endregion


        /// <summary>
        /// 获取对象的子对象
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            // Depth-first walk of the visual tree that collects every T at any depth, each parent
            // before its descendants. An empty name matches all elements; otherwise Name must be
            // equal. Matches are still searched below, so a T nested in another T is returned too.
            // Only elements currently in the visual tree are visited, so list rows not yet
            // generated are not found.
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

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Same row lookup as txOpen_MouseLeftButtonUp, keyed by a Button's Tag. Here, though,
            // the Office single-instance checks and the PowerPoint copy run before the cache test,
            // so a busy editor refuses the click before any download starts.
            resList.Clear();
            string fileId = (sender as Button).Tag.ToString();
            ResourseInfo res = null;
            if (this.lvFileList.Items.Count > 0)
            {
                for (int i = 0; i < this.lvFileList.Items.Count; i++)
                {
                    res = this.lvFileList.Items[i] as ResourseInfo;
                    if (res != null)
                    {
                        if (fileId == res.resId)
                        {
                            //视频文件为播放，所以，不需要下载,还有部分作业是video类型的
                            if (res.resExt.ToLower().Equals("mp4")|| res.resExt.ToLower().Equals("mp3")|| res.resExt.ToLower().Equals("wma")|| (res.resExt.ToString()==""&& res.resType=="20"))
                            {
                                try
                                {
                                    res.LocalPath = res.FileUrl;
                                    resList.Add(res);
                                    teachMain.OpenRes(resList, "");
                                }
                                catch (Exception ex)
                                {
                                    return;
                                }
                            }
                            else
                            {

                                // The path uses resId and the lowercased extension. Setting
                                // LocalPath here also makes it the target of a download started
                                // below.
                                string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\temp\\" + res.resId + "." + res.resExt.ToLower();
                                res.LocalPath = filePath;
                                    string FilePath = "";
                                   
                                    if (res.resExt.ToLower() == "ppt" || res.resExt.ToLower() == "pptx" || res.resExt.ToLower() == "dps")
                                    {
                                        if (BBTPublic.IsOpenWPS)
                                        {
                                            Alert.Show("暂时只支持打开一个PPT，请先关闭已打开的PPT");
                                            return;
                                        }
                                        
                                        // This copy is named after resName, not resId as in the
                                        // other handlers, so the same file can have two .pps
                                        // copies. A file not downloaded yet is copied by the
                                        // download's completion instead.
                                        FilePath = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + res.resName.Substring(0,res.resName.IndexOf(".")) + ".pps";

                                        if (!File.Exists(FilePath) && File.Exists(filePath))
                                        {
                                            File.Copy(filePath, FilePath, true);
                                        }

                                        res.bakLocalPath = FilePath;
                                        res.isOpenLoaclPPT = res.resName.Substring(0, res.resName.IndexOf("."));
                                        
                                    }

                                    if (res.resExt.ToLower().Equals("doc") || res.resExt.ToLower().Equals("docx") || res.resExt.ToLower().Equals("wps"))
                                    {
                                        if (BBTPublic.IsOpenWord)
                                        {
                                            Alert.Show("暂时只支持打开一个WORD,请先关闭已打开的WORD");
                                            return;
                                        }
                                    }
                                    if (res.resExt.ToLower().Equals("xls") || res.resExt.ToLower().Equals("xlsx") || res.resExt.ToLower().Equals("et"))
                                    {
                                        if (BBTPublic.IsOpenExcel)
                                        {
                                            Alert.Show("暂时只支持打开一个EXCEL,请先关闭已打开的EXCEL");
                                            return;
                                        }
                                    }
                                            // A cached file opens at once. Otherwise the download
                                            // starts as in txOpen_MouseLeftButtonUp, and the
                                            // completion handler opens it after the same checks.
                                            if (File.Exists(filePath))
                                            {
                                                try
                                                {
                                                    resList.Add(res);
                                                    teachMain.OpenRes(resList, "");
                                                }
                                                catch (Exception ex)
                                                {
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                if (downWorker.IsBusy)
                                                {
                                                    Alert.Show("正在下载文件，请等待文件打开后再选择其他文件！", teachMain);
                                                    return;
                                                }
                                                res.LocalPath = filePath;

                                                List<ProgressBar> childAry = this.GetChildObjects<ProgressBar>(this.lvFileList, "");
                                                foreach (ProgressBar pb in childAry)
                                                {
                                                    if (pb.Tag.ToString() == res.resId)
                                                    {
                                                        pb.Value = 0;
                                                        pb.Visibility = Visibility.Visible;
                                                        g_pb = pb;
                                                        break;
                                                    }
                                                }
                                                resList.Add(res);
                                                downWorker.RunWorkerAsync(res);
                                            }

                            }
                            break;
                        }
                    }

                }
            }
        }
    }
}
