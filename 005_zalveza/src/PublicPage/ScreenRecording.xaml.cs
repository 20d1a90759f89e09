/*
 * Runs a screen-recording window. After a three-second countdown the user records full screen or
 * not, pauses or resumes, then saves the mp4 locally, uploads it, or shares it to classes. The
 * IsVideoRecord string is the state machine: its setter switches buttons, grids, message text and
 * the shared RecordInterface.Status together, while bbtRecord.isParsing is the pause flag. During
 * recording this window hides and a ToolMostPage toolbar slides to the work area's bottom right.
 * recordStop runs before saving or uploading, and a BackgroundWorker posts the file as a multipart
 * form, reporting true or false.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using System.IO;
using bbtPublic;

using System.Runtime.InteropServices;
using System.Collections;

using System.ComponentModel;
using System.Timers;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;
using Microsoft.Win32;

namespace zalveza.PublicPage
{
    public partial class ScreenRecording : Window
    {
        #region 定义变量
        /// <summary>
        /// Filled from the server's JSON reply on the upload worker thread, whether or not
        /// UploadData reported success.
        /// </summary>
        private ResInfo resinfo;
        /// <summary>
        /// A new instance is made on each fresh start in btnBegin_Click. It stays null until then.
        /// isParsing true means paused, and fileKey names the mp4 under live_screen.
        /// </summary>
        public BBTRecord bbtRecord;
        /// <summary>
        /// Recreated on every start and every resume, each time with this window's handle and the
        /// caller tag.
        /// </summary>
        private ToolMostPage toolMostPage;
        private BackgroundWorker uploadWorker;
        private Login login;
        private System.Windows.Forms.NotifyIcon notifyIcon;//托盘图标
        #endregion

        #region 绑定'录制状态'属性
        /// <summary>
        /// Only "Begin" and "Pause" are distinguished. Any other value, including "" and "End",
        /// takes the idle branch. The setter rewrites the UI on every assignment, even with an
        /// unchanged value, and touches controls, so it must run on the UI thread.
        /// </summary>
        public string IsVideoRecord
        {
            get { return _IsVideoRecord; }
            set
            {
                _IsVideoRecord = value;
                if (_IsVideoRecord == "Begin")
                {
                    btnBegin_2.IsEnabled = false;
                    btnBegin.IsEnabled = false;
                    btnStop.IsEnabled = true;
                    OneGrid.Visibility = System.Windows.Visibility.Collapsed;
                    TwoGrid.Visibility = System.Windows.Visibility.Visible;
                    lblMessage.Content = "正在录制。。。";
                    RecordInterface.Status = RecordInterface.RecordStatus.正在录制;
                }
                else if (_IsVideoRecord == "Pause")
                {
                    btnBegin.IsEnabled = true;
                    btnBegin_2.IsEnabled = true;
                    btnStop.IsEnabled = true;
                    OneGrid.Visibility = System.Windows.Visibility.Collapsed;
                    TwoGrid.Visibility = System.Windows.Visibility.Visible;
                    lblMessage.Content = "录制已暂停，请选择下一步操作";
                    RecordInterface.Status = RecordInterface.RecordStatus.录制暂停;
                }
                else
                {
                    btnBegin.IsEnabled = true;
                    btnBegin_2.IsEnabled = true;
                    btnStop.IsEnabled = false;
                    OneGrid.Visibility = System.Windows.Visibility.Visible;
                    TwoGrid.Visibility = System.Windows.Visibility.Collapsed;
                    lblMessage.Content = "录制已完成，请选择下一步操作";
                    RecordInterface.Status = RecordInterface.RecordStatus.未录制;
                }
            }
        }
        /// <summary>
        /// The getter returns "" before Window_Loaded runs, but the controls are only synced once
        /// Loaded assigns through the setter.
        /// </summary>
        private string _IsVideoRecord = "";
        #endregion

        private string _resousId = "";
        private string shareType = "";
        /// <summary>
        /// The caller tag. Only the value "备课" lets some exits clear the owning BeikeMain's
        /// gridMask. The save and failed-start paths clear it for any BeikeMain owner.
        /// </summary>
        private string O_strFrom = "";
        /// <summary>
        /// One dialog is reused for every upload. The completion handler hides it rather than
        /// closing it, so it can be shown again.
        /// </summary>
        private WinLoading uploading = new WinLoading("正在上传");
        private IntPtr FromPagehwnd = IntPtr.Zero;//消息发出方句柄（源）
        /// <summary>
        /// Captured in Window_Loaded. It is handed to each ToolMostPage and sent as wParam by
        /// SendMessageTo_OpenForm.
        /// </summary>
        private IntPtr thisHandle = IntPtr.Zero;//消息接收方句柄（目标）
        public ScreenRecording(string strFrom)
        {
            InitializeComponent();
            //订阅窗体初始化完成事件
            this.SourceInitialized += new EventHandler(MainWindow_SourceInitialized);
            this.O_strFrom = strFrom;
            // Marks the recorder as open but idle before the window is shown. The Closed handler
            // later resets it to Unstart.
            RecordInterface.Status = RecordInterface.RecordStatus.未录制;
            // The recorder can be opened again (TeachMain waits for Unstart) once this window is gone.
            this.Closed += delegate { notifyIcon.Dispose(); RecordInterface.Status = RecordInterface.RecordStatus.Unstart; };

            #region 托盘图标
            // Shown by btn_min_Click; its menu and double-click call the Show/Hide/Close handlers below.
            notifyIcon = new System.Windows.Forms.NotifyIcon();
            // The tray shows the running executable's own icon.
            notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            notifyIcon.Text = "教学录屏";
            notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(new System.Windows.Forms.MenuItem[] {
                new System.Windows.Forms.MenuItem("显示", Show), new System.Windows.Forms.MenuItem("隐藏", Hide), new System.Windows.Forms.MenuItem("退出", Close) });
            // Double-clicking the tray icon restores the window the same way the "显示" menu item
            // does.
            notifyIcon.DoubleClick += Show;
            #endregion

            #region 上传视频
            uploadWorker = new BackgroundWorker();
            uploadWorker.WorkerReportsProgress = true;
            uploadWorker.WorkerSupportsCancellation = true;
            uploadWorker.DoWork += new DoWorkEventHandler(uploadWorker_DoWork);
            uploadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(uploadWorker_RunWorkerCompleted);
            #endregion
        }
        /// <summary>
        /// Hides the tray icon again, then makes the window visible and focused. ShowInTaskbar,
        /// cleared by btn_min_Click, is not restored here.
        /// </summary>
        private void Show(object sender, EventArgs e)
        {
            notifyIcon.Visible = false;
            this.Visibility = Visibility.Visible;
            this.Activate();
        }
        private void Hide(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Routes the tray's exit item through btnClose_Click, so an active or paused recording
        /// still asks for confirmation before closing.
        /// </summary>
        private void Close(object sender, EventArgs e)
        {
            this.btnClose_Click(null, null);
        }
        /// <summary>
        /// 停止录制并合成视频
        /// </summary>
        public void recordStop()
        {
            try
            {
                if (bbtRecord.RecordStop())
                {
                    bbtRecord.isParsing = false;
                    LiveScreen.InitScreenUploadInfo(bbtRecord.fileKey);
                }
            }
            catch (Exception) { }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Assigning "" runs the setter, so buttons and grids start in the idle layout.
            IsVideoRecord = "";
            // The HWND exists by Loaded, because SourceInitialized has already fired.
            thisHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Confirmation is needed only while recording or paused. In the idle state the else
            // branch closes at once.
            if (IsVideoRecord != "" && IsVideoRecord != "End")
            {
                if (MessageBoxX.Show("系统提示", "正在录制，确定放弃录制吗？") == true)
                {
                    // The temporary mp4 is deleted only when the stop succeeds. If the user
                    // declines the prompt, the window and the recording stay as they were.
                    if (bbtRecord.RecordStop())//停止录制并合产视频
                    {
                        IsVideoRecord = "End";
                        bbtRecord.isParsing = false;
                        //这里删除临时视频文件
                        string removeFile = AppDomain.CurrentDomain.BaseDirectory + "\\live_screen\\" + bbtRecord.fileKey + ".mp4";
                        File.Delete(removeFile);
                    }
                    // The Closed handler then overwrites this status with Unstart, so 录制完成 is only
                    // visible to code that runs before Close returns.
                    RecordInterface.Status = RecordInterface.RecordStatus.录制完成;
                    this.Close();
                        // Owner is still readable after Close, and the mask is cleared only for
                        // the "备课" caller.
                        if ((this.Owner != null) && (O_strFrom == "备课"))
                        {
                            BeikeMain beike = this.Owner as BeikeMain;
                            if (beike != null)
                            {
                                beike.gridMask.Visibility = Visibility.Collapsed;
                            }
                        }
                }
            }
            else
            {
                RecordInterface.Status = RecordInterface.RecordStatus.录制完成;
                this.Close();
            }
        }
        private void btn_min_Click(object sender, RoutedEventArgs e)
        {
            // The window is hidden, not minimized. It comes back through the show message handled
            // in WndProc or through the Show handler (tray icon).
            notifyIcon.Visible = true;
            // With the taskbar entry removed and the window hidden, the tray icon or the show
            // message are the only ways back.
            this.ShowInTaskbar = false;
            this.Visibility = Visibility.Hidden; //最小化到托盘
        }
        /// <summary>
        /// 开始或暂停录屏
        /// </summary>
        private void btnBegin_Click(object sender, RoutedEventArgs e)
        {
            #region 判断是否是继续录制或开始录制
            //判断是否是继续录制或开始录制 
            if ((IsVideoRecord != "") && (IsVideoRecord != "End"))
            {
                // Resuming hides this window and rebuilds the toolbar. The setter already updated
                // the hidden window's controls.
                if (bbtRecord.isParsing)
                {
                    IsVideoRecord = "Begin";
                    bbtRecord.isParsing = false;//停止该线程 

                    if ((this.Owner != null) && (O_strFrom == "备课"))
                    {
                        BeikeMain beike = this.Owner as BeikeMain;
                        if (beike != null)
                        {
                            beike.gridMask.Visibility = Visibility.Collapsed;
                        }
                    }
                    // 初始化录屏的工具页
                    this.toolMostPage = new ToolMostPage(thisHandle, this, bbtRecord, O_strFrom);
                    toolMostPage.Show();
                    this.Hide();

                    //移动动画
                    Size appSize = new Size(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height);
                    System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                    Size screenSize = new Size(rect.Width, rect.Height);
                    Size taskbarSize = new Size(screenSize.Width - (screenSize.Width - appSize.Width), screenSize.Height - appSize.Height);
                    DoubleAnimation daTran = new DoubleAnimation();
                    daTran.From = this.Left + this.Width / 2;
                    daTran.To = appSize.Width - this.toolMostPage.Width;
                    daTran.Duration = new Duration(TimeSpan.FromSeconds(0.8));
                    DoubleAnimation daTran1 = new DoubleAnimation();
                    daTran1.From = this.Top + this.Height / 2;
                    daTran1.To = appSize.Height - toolMostPage.Height;
                    daTran1.Duration = new Duration(TimeSpan.FromSeconds(0.8));
                    toolMostPage.BeginAnimation(Window.TopProperty, daTran1);
                    toolMostPage.BeginAnimation(Window.LeftProperty, daTran);
                }
                else
                {
                    // Pausing only flips the flag and the UI state. The toolbar and this window's
                    // visibility are left alone.
                    IsVideoRecord = "Pause".ToString();
                    bbtRecord.isParsing = true;
                }
            }
            #endregion
            else
            {
                // The window is hidden first, so the countdown and the recording do not capture
                // it. ShowDialog blocks until TimerPage closes.
                this.Hide();
                TimerPage cm = new TimerPage();
                cm.seconds = 3; //定时3秒
                cm.ShowDialog();
                try
                {
                    // The radio button's nullable state is compared with true, so an unset rbFull
                    // counts as not full screen.
                    bbtRecord = new BBTRecord();
                    if (rbFull.IsChecked == true)
                        bbtRecord.IsFull = true;
                    else
                        bbtRecord.IsFull = false;

                    // A GUID without hyphens gives 32 hex characters, used as the temporary file
                    // name under live_screen.
                    bbtRecord.fileKey = Guid.NewGuid().ToString().ToString().Replace("-", "");
                    
                    #region
                    // If RecordStart returns false, IsVideoRecord stays idle and the hidden window
                    // is shown again, so the user can retry.
                    if (bbtRecord.RecordStart())
                    {
                        IsVideoRecord = "Begin";//开始录制

                        #region 启动录制工具条
                        toolMostPage = new ToolMostPage(thisHandle, this, bbtRecord, O_strFrom);
                        toolMostPage.Show();

                        //移动动画
                        Size appSize = new Size(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height);
                        System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                        Size screenSize = new Size(rect.Width, rect.Height);
                        Size taskbarSize = new Size(screenSize.Width - (screenSize.Width - appSize.Width), screenSize.Height - appSize.Height);
                        DoubleAnimation daTran = new DoubleAnimation();
                        daTran.From = this.Left + this.Width / 2;
                        daTran.To = appSize.Width - toolMostPage.Width;
                        daTran.Duration = new Duration(TimeSpan.FromSeconds(0.8));
                        DoubleAnimation daTran1 = new DoubleAnimation();
                        daTran1.From = this.Top + this.Height / 2;
                        daTran1.To = appSize.Height - toolMostPage.Height;
                        daTran1.Duration = new Duration(TimeSpan.FromSeconds(0.8));
                        toolMostPage.BeginAnimation(Window.TopProperty, daTran1);
                        toolMostPage.BeginAnimation(Window.LeftProperty, daTran);

                        #endregion
                    }
                    else
                    {
                        if (this.Owner != null)
                        {
                            BeikeMain beike = this.Owner as BeikeMain;
                            if (beike != null)
                            {
                                beike.gridMask.Visibility = Visibility.Collapsed;
                            }
                        }
                        this.Show();
                        this.Activate();//使该窗体获取焦点
                    }
                    #endregion
                }
                catch (Exception exp)
                {
                    // Errors go to a log named by the current day in yyyy-MM-dd form. The window
                    // is then restored so the user is not left without a visible window.
                    LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    log.ErrWriter(exp);
                    this.Show();
                    this.Activate();//使该窗体获取焦点
                }
            }
        }
        /// <summary>
        /// 完成并保存视频到本地
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            #region 判断用户是否登录
            // The login check comes before recordStop. Cancelling the login dialog therefore
            // leaves the recording running or paused exactly as it was.
            if (BBTPublic.IsLogin == false) //没有登录
            {
                login = new Login();
                login.ShowDialog();
                if (BBTPublic.IsLogin == false)
                    return;
            }
            #endregion

            //停止录制并合成视频
            recordStop();

            // The suggested name is the course's articleName, an underscore and a 14-digit
            // yyyyMMddHHmmss timestamp.
            string fileName = bbtPublic.LoginInfo.CourseInfo["articleName"].ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            
            System.Windows.Forms.SaveFileDialog d = new System.Windows.Forms.SaveFileDialog();
            d.Filter = "媒体文件|*.mp4;";
            d.FileName = fileName;
            d.OverwritePrompt = true;
            // Cancelling keeps the window open with its state unchanged. The stopped recording
            // remains in live_screen under fileKey, so a later save or upload can still find it.
            if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                    if (this.Owner != null)
                    {
                        BeikeMain beike = this.Owner as BeikeMain;
                        if (beike != null)
                        {
                            beike.gridMask.Visibility = Visibility.Collapsed;
                        }
                    }
                
                string source = AppDomain.CurrentDomain.BaseDirectory + "\\live_screen\\" + bbtRecord.fileKey + ".mp4";
                string target = d.FileName;
                bool overwrite = true;
                // Overwriting is allowed here because the dialog has already asked the user about
                // an existing target.
                File.Copy(source, target, overwrite);

                RecordInterface.Status = RecordInterface.RecordStatus.录制完成;
                this.Close();//新关闭当前窗口
            }
        }
        /// <summary>
        /// 暂停录制
        /// </summary>
        public void btnPause_Click(object sender, RoutedEventArgs e)
        {
            if (bbtRecord.isParsing)
            {
                IsVideoRecord = "Begin";//继续录制
                bbtRecord.isParsing = false;//停止该线程 
            }
            else
            {
                IsVideoRecord = "Pause";//暂停录制
                bbtRecord.isParsing = true;//暂停录制
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="openFormHandle">消息发送句柄（源）</param>
        /// <param name="intFlag">有意义的自定义消息</param>
        private void SendMessageTo_OpenForm(IntPtr openFormHandle, int intFlag)
        {
            // A zero handle is skipped. SendMessage is synchronous, and this window's handle is
            // sent as an Int32 in wParam.
            if (IntPtr.Zero != openFormHandle)
            {
                SendMessage(openFormHandle, intFlag, (Int32)thisHandle, 0);//参数：消息发送句柄（源）,进度(利用第三个参数发送参数)，发送信息
            }
        }


        /// <summary>
        ///导入系统API函数
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, Int32 wParam, Int32 lParam);
        /// <summary>
        /// 异步发送消息的委托
        /// </summary>
        private delegate void AsyncSentMessage(IntPtr openFormHandle, int intFlag);
        /// <summary>
        /// 订阅来自其他进程的消息,处理来自已经初始化包含在HwndSource 对象内的Win32窗口的窗口消息。
        /// 初始化完成后，新窗口的窗口句柄即可Hwnd 使用属性进行检索。
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // The hook can only be added once the HWND exists, which is why it runs on
            // SourceInitialized and not in the constructor.
            IntPtr handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            System.Windows.Interop.HwndSource.FromHwnd(handle).AddHook(WndProc);
        }
        /// <summary>
        /// 处理消息函数WndProc是固定的,定义是一个回调函数
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,IntPtr lParam, ref bool handled)
        {
            // Per the inline comments, 0x0074 and 0x0077 hide and show this window, leaving
            // handled false. Message 0x0024 is marked handled after
            // WindowdrawHelper.RepairBehavior runs, so later hooks and the default window
            // procedure do not get it.
            switch (msg)
            {
                case 0x0074://视图隐藏
                    {
                        this.Hide();
                        break;
                    }
                case 0x0077://视图显示
                    {
                        this.Show();
                        this.Activate();//使该窗体获取焦点
                        break;
                    }
                case 0x0024:
                    WindowdrawHelper wHelper = new WindowdrawHelper(this);
                    wHelper.RepairBehavior();
                    handled = true;
                    break;
            }
            return IntPtr.Zero;
        }

        #region 上传视频
        /// <summary>
        /// 上传视频到服务器
        /// </summary>
        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            #region 判断用户是否登录
            if (BBTPublic.IsLogin == false) //没有登录
            {
                login = new Login();
                login.ShowDialog();
                if (BBTPublic.IsLogin == false)
                    return;
            }
            #endregion

            // The recording must be stopped and merged before its file can be moved.
            recordStop();//录制停止

            //重命名
            string tmpFile = AppDomain.CurrentDomain.BaseDirectory + "\\live_screen\\" + bbtRecord.fileKey + ".mp4";
            // The renamed file's name becomes the uploaded file name. After the move, fileKey names
            // the moved file, so a retry, save or close after a failed upload finds it.
            string moveFile = AppDomain.CurrentDomain.BaseDirectory + "\\live_screen\\" + bbtPublic.LoginInfo.CourseInfo["articleName"].ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".mp4";
            // From here on the renamed path is authoritative. The temporary GUID name no longer
            // exists on disk.
            File.Move(tmpFile, moveFile);
            bbtRecord.fileKey = Path.GetFileNameWithoutExtension(moveFile);
            
            // The path is passed as the worker argument. The modal loading dialog blocks this
            // window until the completion handler hides it.
            uploadWorker.RunWorkerAsync(moveFile);
            uploading.ShowDialog();
        }
        private void uploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string moveFile = e.Argument.ToString();
            string serverUrl = ServerConfig.SERVER_diskUpload;
            try
            {
                HttpUploader h = new HttpUploader();
                FileInfo fi = new FileInfo(moveFile);
                // A missing or empty file returns without setting e.Result. The completion handler
                // treats that null as a failure.
                if (!fi.Exists)//检查文件是否存在
                {
                    return;
                }
                if (fi.Length == 0)//文件长度为0 
                {
                    return;
                }
                // The whole file is read into one byte array, which becomes the Filedata part of
                // the multipart body.
                var stream = new FileStream(moveFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                var contentType = "application/octet-stream";
                var data = new byte[stream.Length];
                stream.Read(data, 0, Convert.ToInt32(stream.Length));
                stream.Close();
                var uploader = new HttpUploader();
                var items = new ArrayList();
                var fileName = Path.GetFileName(moveFile);

                // These values come from the logged-in course and user data. Some form field names
                // differ from the keys read, for example courseId is sent as coursesId and classId
                // as classid.
                var versionId = bbtPublic.LoginInfo.CourseInfo["versionId"].ToString();
                var gradeId = bbtPublic.LoginInfo.CourseInfo["gradeId"].ToString();
                var courseId = bbtPublic.LoginInfo.CourseInfo["courseId"].ToString();
                var classId = bbtPublic.LoginInfo.CourseInfo["classId"].ToString();
                var userAccount = bbtPublic.LoginInfo.userInfo["userAccount"].ToString();

                items.Add(uploader.CreateFieldData("versionId", versionId));
                items.Add(uploader.CreateFieldData("gradeId", gradeId));
                items.Add(uploader.CreateFieldData("coursesId", courseId));
                items.Add(uploader.CreateFieldData("classid", classId));
                items.Add(uploader.CreateFieldData("courseListId", "video_directory"));
                items.Add(uploader.CreateFieldData("userAccount", userAccount));
                items.Add(uploader.CreateFieldData("AppId", BBTPublic.APPID));
                items.Add(uploader.CreateFieldData("Source", BBTPublic.APPID_Type));
                items.Add(uploader.CreateFieldData("Filedata", fileName, contentType, data));

                // JoinBytes concatenates the field parts and the file part into the request body
                // sent by UploadData.
                var mpContents = uploader.JoinBytes(items);

                //上传文件
                byte[] lpRsponseData;
                var result = uploader.UploadData(serverUrl, mpContents, out lpRsponseData);
                // The reply is decoded as UTF-8 and parsed as JSON. A malformed reply throws into
                // the catch block and the upload counts as failed.
                string rsponseData = System.Text.Encoding.UTF8.GetString(lpRsponseData);

                JObject jo = JObject.Parse(rsponseData);
                if (jo != null)
                {
                    resinfo = new ResInfo();
                    resinfo.fileKey = jo.Value<string>("resourceId");
                    resinfo.fileName = jo.Value<string>("resName");
                    resinfo.fileExt = jo.Value<string>("extensionName");
                    resinfo.fileSize = jo.Value<string>("size");
                    resinfo.fileUrl = jo.Value<string>("downloadUrl");
                    resinfo.IconUrl = jo.Value<string>("iconUrl");
                }
                // Success is decided by UploadData's return value alone, not by the parsed fields.
                if (result)
                {
                    e.Result = true;
                }
                else
                {
                    e.Result = false;
                }
            }
            catch (Exception exp)
            {
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(exp,false);
                e.Result = false;
            }
        }
        /// <summary>
        /// Runs on the UI thread. A null Result, from the early returns, is reported like false.
        /// </summary>
        private void uploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            uploading.Hide();
            if (e.Result != null)
            {
                bool flag = (bool)e.Result;
                if (flag)
                {
                    RecordInterface.Status = RecordInterface.RecordStatus.录制完成;
                    // The window closes before the alert appears. The mask is cleared only when
                    // the owner is a BeikeMain and the caller tag is "备课".
                    this.Close();//新关闭当前窗口
                    zalveza.mycontrol.Alert.Show("上传成功");
                        if ((this.Owner != null) && ((O_strFrom.Equals("备课"))))
                        {
                            BeikeMain beike = this.Owner as BeikeMain;
                            if (beike != null)
                            {
                                beike.gridMask.Visibility = Visibility.Collapsed;
                            }
                        }
                }
                else
                {
                    zalveza.mycontrol.Alert.Show("上传失败");
                }
            }
            else
            {
                zalveza.mycontrol.Alert.Show("上传失败");
            }
        }
        #endregion

        /// <summary>
        /// 发送到班级终端
        /// </summary>
        private void btnUploadClass_Click(object sender, RoutedEventArgs e)
        {
            #region 判断用户是否登录
            // Same login gate as save and upload. Without a login nothing is shared.
            if (BBTPublic.IsLogin == false) //没有登录
            {
                login = new Login();
                login.ShowDialog();
                if (BBTPublic.IsLogin == false)
                    return;
            }
            #endregion
            // The share dialog receives this window. Only a DialogResult of true marks the
            // recording complete and closes.
            BatchlotShareClass bsc = new BatchlotShareClass(this);
            bsc.ShowDialog();
            if (bsc.DialogResult == true)
            {
                RecordInterface.Status = RecordInterface.RecordStatus.录制完成;
                this.Close();//新关闭当前窗口
                    if ((this.Owner != null) && (O_strFrom.Equals("备课")))
                    {
                        BeikeMain beike = this.Owner as BeikeMain;
                        if (beike != null)
                        {
                            beike.gridMask.Visibility = Visibility.Collapsed;
                        }
                    }
            }
        }
   }
}
