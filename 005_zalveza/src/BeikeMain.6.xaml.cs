/*
 * Drives part of the lesson-preparation main window: opening a local copy in PowerPoint and
 * watching its folder, uploading edited open files, hover and click handlers that swap brushes and
 * images, a jump to an external platform through the default browser, and the guidance (导学) list.
 * Server calls go through ServerHelper.PostData_test, and its literal reply "01" is treated as a
 * failed request before any JSON is parsed. The guidance endpoints report success as code "200",
 * while the platform jump expects "0". Adding, sending and opening guidance each open a modal
 * dialog with gridMask shown behind it; these, and a successful delete, end in queryDaoXueList,
 * which rebuilds the LessonView tiles of list_dx. Each tile carries its ResourseInfo in Tag, and
 * the delete, send and open handlers cast it back.
 */
using bbtPublic;
using zalveza.beike;
using zalveza.mycontrol;
using zalveza.PublicClass;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Diagnostics;
using System.Windows.Interop;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using Excel = Microsoft.Office.Interop.Excel;

namespace zalveza
{
    /// <summary>
    /// BeikeMain.xaml 的交互逻辑
    /// </summary>
    public partial class BeikeMain : Window
    {
        #region 二级页面跳入新窗口
        /// <summary>
        /// Opens the resource's local file in PowerPoint through interop and stores the application
        /// and presentation in objApp and objPresSet. It then watches the file's folder for changes
        /// to that file. The whole sequence shares one catch, so a failure in the watcher setup
        /// shows the same "error opening ppt" box as a failure to open the file.
        /// </summary>
        private void OpenPPT(ResInfo resInfo)
        {
            try
            {
                // Creates the PowerPoint application through the interop class; any failure from
                // here to the watcher setup ends in the same error box.
                objApp = new PowerPoint.Application();
                // The three msoFalse flags are ReadOnly, Untitled and WithWindow. The presentation
                // therefore opens editable, keeps its own file name and has no window; NewWindow
                // below supplies the visible window after Activate brings PowerPoint forward.
                objPresSet = objApp.Presentations.Open(resInfo.localPath, PowerPoint.MsoTriState.msoFalse, PowerPoint.MsoTriState.msoFalse, PowerPoint.MsoTriState.msoFalse);
                objApp.Activate();
                objPresSet.NewWindow();
                // The filter is the file key plus the lower-cased extension, so fileKey 123 with
                // fileExt "PPTX" watches only "123.pptx" inside FilesPath.
                WatcherStrat(resInfo.FilesPath, resInfo.fileKey.ToString() + "." + resInfo.fileExt.ToString().ToLower());
            }
            catch (Exception)
            {
                // Shown with Show rather than ShowDialog, so the error box does not block the
                // caller.
                MsgBoxEx alert = new MsgBoxEx(1, "打开ppt文档出错,请重新打开!");
                alert.Show();
            }
        }

        /// <summary>
        /// Builds a FileSystemWatcher for one file name inside one directory and routes its Changed
        /// events to OnChanged. The watcher lives only in a local variable, so nothing else in the
        /// class can reach it to stop or dispose it.
        /// </summary>
        private void WatcherStrat(string path, string filter)
        {
            System.IO.FileSystemWatcher watcher = new System.IO.FileSystemWatcher();
            watcher.Path = path;
            watcher.Filter = filter;
            // WaitForChanged is synchronous: the calling thread waits until the filtered file
            // changes or 1000 ms pass, and the returned result is discarded.
            watcher.WaitForChanged(System.IO.WatcherChangeTypes.Changed, 1000);
            watcher.Changed += new System.IO.FileSystemEventHandler(OnChanged);
            watcher.EnableRaisingEvents = true;
            // This mask covers write, access and creation times, name, size, attributes and
            // security, so nearly any metadata change to the matching file raises Changed.
            watcher.NotifyFilter = System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName | System.IO.NotifyFilters.Attributes | System.IO.NotifyFilters.Size | System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.LastAccess | System.IO.NotifyFilters.CreationTime | System.IO.NotifyFilters.Security;
            watcher.IncludeSubdirectories = false;
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
        }

        /// <summary>
        /// Has the signature of Excel's before-save event. Cancel is left untouched, so the save
        /// goes ahead; the only effect is to show btnSavePackRes.
        /// </summary>
        private void excel_Save(Excel.Workbook Wb, bool SaveAsUI, ref bool Cancel)
        {
            // Dispatcher.Invoke runs the visibility change on the window's UI thread and waits for
            // it, because the handler may be called on a thread that does not own btnSavePackRes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                btnSavePackRes.Visibility = System.Windows.Visibility.Visible;
            }), null);
        }

        private void excel_WorkbookBeforeClose(Excel.Workbook Wb, ref bool Cancel)
        {
        }

        /// <summary>
        /// Queues a pass over OpenList on the UI dispatcher and returns at once, because
        /// BeginInvoke does not wait. The pass uploads each open file that was edited and drops it
        /// from the list. An empty or null list queues nothing.
        /// </summary>
        private void SaveOpenFile(string strType)
        {
            if (OpenList != null && OpenList.Count > 0)
            {
                var temp = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    for (int i = 0; i < OpenList.Count; i++)
                    {
                        ResInfo resInfo = OpenList[i];
                        FileInfo info = new FileInfo(resInfo.localPath);
                        FileInfo infoBak = new FileInfo(resInfo.localPath_bak);

                        // A working copy counts as edited only when it was written after its
                        // backup copy; the inequality test is already implied by the greater-than
                        // test. For example, a local copy written at 10:05 with a backup written
                        // at 10:00 is uploaded. Equal times or an older local copy are skipped and
                        // stay in the list. A missing file reports the earliest file time, so a
                        // missing backup makes any existing local copy count as newer.
                        if (info.LastWriteTime != infoBak.LastWriteTime && info.LastWriteTime > infoBak.LastWriteTime)
                        {
                            if (upload(resInfo))
                            {
                                // Removing an item shifts the later ones down by one, so --i makes
                                // the loop check the same index again. With three items, removing
                                // index 0 moves the old index 1 to 0, and the next pass checks it.
                                // Files whose upload fails keep their entries, so a later call
                                // tries them again.
                                OpenList.Remove(resInfo);
                                --i;
                            }
                        }
                    }

                }));
            }
        }
        #endregion

        #region 公用的点击方法：打开页面

        /// <summary>
        /// Clears the operational highlight on every course tile first.
        /// WrapPanel_MouseLeftButtonDown ignores its arguments, so passing nulls is safe. The
        /// handler then opens cm above the settings button.
        /// </summary>
        private void btn_Setting_Click(object sender, RoutedEventArgs e)
        {
            WrapPanel_MouseLeftButtonDown(null, null);
            cm.PlacementTarget = btn_Setting;
            cm.Placement = PlacementMode.Top;
            cm.IsOpen = true;
        }

        /// <summary>
        /// ShowDialog blocks until the about window closes, so gridMask covers the main window
        /// exactly while the dialog is open. The add, send, open and share handlers below use the
        /// same pattern.
        /// </summary>
        private void About_Click(object sender, RoutedEventArgs e)
        {
            settings.DevelopersInfo developerInfo = new settings.DevelopersInfo();
            developerInfo.Owner = this;
            gridMask.Visibility = System.Windows.Visibility.Visible;
            developerInfo.ShowDialog();
            gridMask.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Opened with Show, so it stays modeless and no mask is shown. The window also receives
        /// this main window in its constructor.
        /// </summary>
        private void Disk_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloudDisk.DiskMain dm = new CloudDisk.DiskMain(this);
            dm.Owner = this;
            dm.Show();
        }

        /// <summary>
        /// Each hover handler here has a matching leave handler that restores a different color, so
        /// change the two together.
        /// </summary>
        private void change_lesson_MouseEnter(object sender, MouseEventArgs e)
        {
            change_lesson.Foreground = new SolidColorBrush((Color.FromRgb(255, 80, 0)));
        }

        private void change_lesson_MouseLeave(object sender, MouseEventArgs e)
        {
            change_lesson.Foreground = new SolidColorBrush((Color.FromRgb(255, 144, 0)));
        }

        private void Capacity_MouseEnter(object sender, MouseEventArgs e)
        {
            borderCapacity.BorderBrush = new SolidColorBrush(Colors.Gray);
        }

        private void Capacity_MouseLeave(object sender, MouseEventArgs e)
        {
            borderCapacity.BorderBrush = new SolidColorBrush(Colors.White);
        }

        #endregion

        #region 云平台

        #region 传输列表
        /// <summary>
        /// recordList is not recreated here; the same instance is shown on every click, so whatever
        /// state it holds carries over between clicks.
        /// </summary>
        private void TransList_Click(object sender, RoutedEventArgs e)
        {
            recordList.ShowInTaskbar = true;
            recordList.Show();
        }
        #endregion

        #region 跳转尚课云
        /// <summary>
        /// 跳转尚课云
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCloudDisk_Click(object sender, RoutedEventArgs e)
        {
            // Signs in to the external platform with the current account, then opens its login
            // page with the returned token in the user's default browser. A failed request is
            // logged and reported. A code other than "0" ends silently. The "not ordered" message
            // stops with an alert.
            ServerHelper server = new ServerHelper();
            string body = "";
            // The body is plain form text, for example "userAccount=u1&passWord=p1", and is posted
            // as-is.
            body = body + "userAccount=" + UserAuth.UserId;
            body = body + "&passWord=" + BBTPublic.LoginPassword;

            string resultStr = server.PostData_test(ServerConfig.SKY_returnLogin_URL, body);

            // "01" is checked before parsing because it is not JSON; JObject.Parse would throw on
            // it.
            if (resultStr == "01")
            {
                LogText writer = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                writer.LogWriter("获取尚课云跳转参数时接口异常", false);
                Alert.Show("网络异常，请重试", this);
            }
            else
            {
                JObject jObject = JObject.Parse(resultStr);
                string code = jObject["code"].ToString();
                string msg = jObject["msg"].ToString();
                if ("0".Equals(code.Trim()))
                {
                    // The server signals "user has not ordered the product" through an exact msg
                    // text under a success code, so this string must match the server's text
                    // exactly.
                    if (msg == "用户未订购该产品")
                    {
                        Alert.Show("您未订购尚课云产品", this);
                        return;
                    }

                    // The result object must hold both token and openId; a missing key makes
                    // ToString throw on null.
                    JObject resultObj = jObject["result"] as JObject;
                    string token = resultObj["token"].ToString();
                    string openId = resultObj["openId"].ToString();

                    ServerHelper server1 = new ServerHelper();
                    string body1 = "";
                    // The query starts with "?" so it can be appended directly to the login URL,
                    // for example URL + "?userId=abc&token=xyz&userType=2&isPoint=sk".
                    body1 = body1 + "?userId=" + openId;
                    body1 = body1 + "&token=" + token;
                    body1 = body1 + "&userType=2";
                    body1 = body1 + "&isPoint=sk";

                    //默认浏览器path
                    RegistryKey FirefoxKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command\\");
                    // The default value of this key is the command line registered for http links,
                    // usually a quoted executable path followed by arguments.
                    string FirefoxPath = FirefoxKey.GetValue("").ToString();

                    // The command line is cut off just before the last ".exe", and ".exe" plus a
                    // closing quote is added back. For example, "\"C:\\B\\b.exe\" -- \"%1\""
                    // becomes "\"C:\\B\\b.exe\"". The opening quote is kept, so paths with spaces
                    // still work.
                    try
                    {
                        //浏览器path操作
                        string erStr = FirefoxPath.Substring(0, FirefoxPath.LastIndexOf(".exe")) + ".exe\"";
                        // The browser executable is started with the full URL as its argument. The
                        // log lines after this call are written only if the start succeeded.
                        Process.Start(erStr, ServerConfig.SKY_getLogin_URL + body1);

                        LogText writerttt = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                        writerttt.LogWriter("browerPath:" + erStr.ToString(), false);
                        writerttt.LogWriter("地址" + ServerConfig.SKY_getLogin_URL, false);
                    }
                    catch
                    {
                        // Any failure in the try block lands here. That includes a command with no
                        // ".exe", where LastIndexOf gives -1 and Substring throws. The URL itself
                        // is then started, so the shell opens it with whatever program handles
                        // http.
                        Process.Start(ServerConfig.SKY_getLogin_URL + body1);

                        LogText writer2 = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                        writer2.LogWriter("地址" + ServerConfig.SKY_getLogin_URL, false);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 课件资源鼠标单击事件
        /// <summary>
        /// Sets IsOperational to false on every LessonView in the five lists, which turns off every
        /// tile's operation state. Items that are not LessonView, such as the add tile, fail the
        /// as-cast and are skipped. It never reads sender or e, so it can be called with nulls.
        /// </summary>
        private void WrapPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            for (int i = 0; i < list_kj.Items.Count; i++)
            {
                LessonView view = list_kj.Items[i] as LessonView;
                if (view != null)
                {
                    view.IsOperational = false;
                }
            }

            for (int i = 0; i < list_sc.Items.Count; i++)
            {
                LessonView view = list_sc.Items[i] as LessonView;
                if (view != null)
                {
                    view.IsOperational = false;
                }
            }

            for (int i = 0; i < list_ja.Items.Count; i++)
            {
                LessonView view = list_ja.Items[i] as LessonView;
                if (view != null)
                {
                    view.IsOperational = false;
                }
            }

            for (int i = 0; i < list_dx.Items.Count; i++)
            {
                LessonView view = list_dx.Items[i] as LessonView;
                if (view != null)
                {
                    view.IsOperational = false;
                }
            }

            for (int i = 0; i < list_xt.Items.Count; i++)
            {
                LessonView view = list_xt.Items[i] as LessonView;
                if (view != null)
                {
                    view.IsOperational = false;
                }
            }

        }
        #endregion

        #region 导学相关

        /// <summary>
        /// 新增导学按钮文字鼠标进入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // The enter and leave handlers swap addDX between two close greens.
            addDX.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#37A010"));
        }

        /// <summary>
        /// 新增导学按钮文字鼠标点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //导学新增按钮
            LearnersMain lnm = new LearnersMain();
            lnm.Owner = this;
            gridMask.Visibility = System.Windows.Visibility.Visible;
            lnm.ShowDialog();
            gridMask.Visibility = System.Windows.Visibility.Hidden;
            // The guidance list is reloaded only when the dialog set DialogResult to true; any
            // other outcome leaves the current tiles in place.
            if (lnm.DialogResult == true)
            {
                queryDaoXueList();
            }
        }

        /// <summary>
        /// 新增导学按钮文字鼠标离开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeave(object sender, MouseEventArgs e)
        {
            addDX.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#49A029"));
        }

        /// <summary>
        /// 分享备课包
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgShare_Click(object sender, RoutedEventArgs e)
        {
            SharePackageRes();
        }

        /// <summary>
        /// 分享备课包
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SharePack_Click(object sender, RoutedEventArgs e)
        {
            SharePackageRes();
        }

        /// <summary>
        /// Opens the share dialog for the current package id, BBTPublic.PackID, with the mask shown
        /// while it is open. No Owner is set here, unlike the other dialogs in this file.
        /// </summary>
        public void SharePackageRes()
        {
            ShareResInfo sr = new ShareResInfo(BBTPublic.PackID);
            gridMask.Visibility = System.Windows.Visibility.Visible;
            sr.ShowDialog();
            gridMask.Visibility = System.Windows.Visibility.Hidden;
        }

        private void btnMoreRes_Click(object sender, RoutedEventArgs e)
        {
            Delegate_Function_Action Delegate_function = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            // BeginInvoke on the delegate runs FunctionStatistic.Function_Action on a thread-pool
            // thread so the click does not wait for it. The callback and state are null, so its
            // outcome is never observed.
            Delegate_function.BeginInvoke("SK_0047", "查看全部资源", "1", null, null);
            ResourceWindow window = new ResourceWindow(this, BBTPublic.parentId, TJ_View.ResFrom);
            gridMask.Visibility = System.Windows.Visibility.Visible;
            window.ShowDialog();
            gridMask.Visibility = System.Windows.Visibility.Hidden;
            // Runs after the resource window closes, whatever the result, so the item source is
            // refreshed even when nothing changed.
            AfterItemsSource("", null);
        }

        /// <summary>
        /// Same flow as AddDaoXuework_Click: statistics, then the Learners dialog in add mode, then
        /// a reload on a true result. Label_MouseDown opens LearnersMain instead.
        /// </summary>
        private void tips_dx_AddResClick(object sender, RoutedEventArgs e)
        {
            Delegate_Function_Action Delegate_function = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            Delegate_function.BeginInvoke("SK_0043", "新增导学", "1", null, null);
            Learners lnm = new Learners();
            lnm.Owner = this;
            gridMask.Visibility = System.Windows.Visibility.Visible;
            lnm.ShowDialog();
            gridMask.Visibility = System.Windows.Visibility.Hidden;
            if (lnm.DialogResult == true)
            {
                queryDaoXueList();
            }
        }


        /// <summary>
        /// 查询导学资源
        /// </summary>
        private void queryDaoXueList()
        {
            // Loads the current package's guidance items from the server and rebuilds list_dx. It
            // also overwrites daoXueCount and daoXueList. The HTTP post runs synchronously on the
            // calling thread; every UI change goes through Dispatcher.Invoke, so the method also
            // works when called from a non-UI thread.
            List<ResourseInfo> resList = new List<ResourseInfo>();
            ServerHelper helper = new ServerHelper();
            StringBuilder paramList = new StringBuilder();
            paramList.Append("workPackageId=" + BBTPublic.PackID);
            // LoginInfo.userInfo must already hold "userAccount"; if the key is missing, this line
            // throws before any request is sent.
            paramList.Append("&userAccount=" + LoginInfo.userInfo["userAccount"].ToString());


            //记录时间
            LogText logTxt = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
            // The stopwatch wraps only the HTTP post, so the logged milliseconds exclude JSON
            // parsing and tile building.
            Stopwatch sw = new Stopwatch();
            sw.Start();//启动计时器 
            string respose = helper.PostData_test(ServerConfig.GetGuidanceDetail_URL, paramList.ToString());
            sw.Stop();//结束计时 
            logTxt.LogWriter("查询导学用时：" + sw.Elapsed.TotalMilliseconds.ToString() + " ms", false);//显示用时 

            // A failed request leaves resList empty. The window then shows the empty-state tips,
            // exactly as when the package has no guidance.
            if (respose == "01")
            {

            }
            else
            {
                var obj = JsonConvert.DeserializeObject(respose);
                JObject jObject = JObject.Parse(respose);
                string code = jObject["code"].ToString();
                if ("200".Equals(code.Trim()))
                {
                    // A missing "result" key gives null, which the cast passes through, and the
                    // null check then skips the loop.
                    JArray results = (JArray)jObject["result"];
                    if (results != null)
                    {
                        foreach (JObject result in results)
                        {
                            ResourseInfo res = new ResourseInfo();
                            // WORK_TITLE becomes the tile name and WORK_CONTENT its tooltip.
                            // WORKDETAIL_ID is the id that the delete and sent-check calls post
                            // back. resType "20" marks the item as guidance.
                            res.resName = result["WORK_TITLE"].ToString();
                            res.toopTip = result["WORK_CONTENT"].ToString();
                            res.resExt = "";
                            res.resType = "20";
                            res.resId = result["WORKDETAIL_ID"].ToString();
                            res.jjyResId = "";
                            // CREATE_TIME is reformatted to year-month-day hour:minute. Text that
                            // Convert.ToDateTime cannot parse throws here, and the exception
                            // reaches the caller.
                            res.CreateTime = Convert.ToDateTime(result["CREATE_TIME"].ToString()).ToString("yyyy-MM-dd HH:mm");
                            res.ImageUrl_2 = "skin/FileType/dxicon.png";
                            // F2 is trimmed into isSent; a value of "1" later changes the tile's
                            // edit button to a view button.
                            res.isSent = result["F2"].ToString().Trim();
                            resList.Add(res);
                        }
                    }
                }
            }

            // Both fields are set even after a failed request, which sets them to 0 and an empty
            // list.
            daoXueCount = resList.Count;
            daoXueList = resList;

            List<object> _List = new List<object>();
            foreach (ResourseInfo temp in resList)
            {
                // Items with an empty name get no tile but are still counted. Three results with
                // one blank title give daoXueCount 3 and two tiles.
                if (temp.resName != "")
                {
                    LessonView largeView = null;
                    // Tiles are built inside Dispatcher.Invoke because UI elements must be created
                    // on the UI thread. Invoke is synchronous, so largeView is assigned before it
                    // is added to _List.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        largeView = new LessonView(temp);
                        largeView.Height = 130;
                        largeView.Width = 100;
                        largeView.Margin = new Thickness(20, 20, 20, 40);
                        // The handlers below recover the item from Tag, so every tile must carry
                        // its ResourseInfo here.
                        largeView.Tag = temp;
                        largeView.resType = "20";
                        largeView.ImageClick += new LessonView.ImageClickEventHandler(Image_Click);
                        largeView.DeleteClick += new LessonView.DeleteClickEventHandler(DeleteDaoXueClick);
                        // Both the edit button and a double-click open the same Learners dialog in
                        // edit mode. The check button sends the item through SendDaoXueClick.
                        largeView.EditClick += new LessonView.EditClickEventHandler(OpenDaoXueClick);
                        largeView.DoubleClick += new LessonView.DoubleClickEventHandler(OpenDaoXueClick);
                        largeView.CheckClick += new LessonView.CheckClickEventHandler(SendDaoXueClick);
                        largeView.IsloadImage = true;
                        largeView.txCheck.Text = "发送";
                        // A sent item ("1") labels the button "查看" (view) and any other value
                        // labels it "编辑" (edit); both labels lead to OpenDaoXueClick.
                        if (temp.isSent == "1")
                            largeView.btnEdit_3.Text = "查看";
                        else
                            largeView.btnEdit_3.Text = "编辑";
                    }), null);

                    _List.Add(largeView);
                }
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                // With no items, the tips panel replaces the list, so no add tile is built.
                if (resList.Count == 0)//没有导学时显示提示
                {
                    tips_dx.Visibility = System.Windows.Visibility.Visible;
                    list_dx.Visibility = System.Windows.Visibility.Hidden;
                }
                else//有导学显示树形列表
                {
                    tips_dx.Visibility = System.Windows.Visibility.Hidden;
                    list_dx.Visibility = System.Windows.Visibility.Visible;

                    // The add tile goes last, after all guidance tiles. Both its mouse-up and
                    // upload events lead to AddDaoXuework_Click.
                    UploadControl up_control = new UploadControl();
                    up_control.AddTxtName = "点击添加导学";
                    up_control.MouseUpEvent += new UploadControl.MouseUpEventHandler(AddDaoXuework_Click);
                    up_control.UploadEvent += new UploadControl.ClickRoutedEventArgs(AddDaoXuework_Click);
                    up_control.Height = 130;
                    up_control.Width = 100;
                    up_control.Margin = new Thickness(20, 20, 20, 40);
                    _List.Add(up_control);
                }

                // _List is a plain list that does not raise change notifications, so the view
                // picks up changes only when it is given a new source. Setting null first drops
                // the old tiles before the new list is bound.
                list_dx.ItemsSource = null;
                list_dx.ItemsSource = _List;
            }), null);
        }
        private void AddDaoXuework_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Delegate_Function_Action Delegate_function = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            Delegate_function.BeginInvoke("SK_0043", "新增导学", "1", null, null);
            Learners lnm = new Learners();
            lnm.Owner = this;
            gridMask.Visibility = System.Windows.Visibility.Visible;
            lnm.ShowDialog();
            gridMask.Visibility = System.Windows.Visibility.Hidden;
            if (lnm.DialogResult == true)
            {
                queryDaoXueList();
            }
        }

        /// <summary>
        /// 删除导学
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteDaoXueClick(object sender, RoutedEventArgs e)
        {
            // sender must be a tile built by queryDaoXueList, whose Tag holds the ResourseInfo.
            // The sent-check is a synchronous server call on the UI thread, and its answer only
            // chooses the confirmation text. The delete itself runs on a BackgroundWorker.
            LessonView view = (LessonView)sender;
            ResourseInfo resData = view.Tag as ResourseInfo;

            // While BBTPublic.SingleLogin is true, nothing is deleted; the user is only told to
            // log in again.
            if (BBTPublic.SingleLogin)
            {
                Alert.Show("您的账号已在其他地方登录，请重新登录!", this);
                return;
            }
            else
            {
                // A non-empty class name means the item was sent to a class, so the warning says
                // the class copy will be withdrawn. An empty reply, including from a failed check,
                // gives the plain confirmation.
                if (CheckDaoXueIsSent(resData.resId) != "")
                {
                    System.Nullable<bool> result = MessageBoxX.Show("系统提示", "删除资源后，推荐给班级的资源将同步撤回，确定删除吗？", this);
                    // result == false is false for null, so only an explicit false answer cancels;
                    // a null result goes on to the delete.
                    if (result == false) return;
                }
                else
                {
                    System.Nullable<bool> result = MessageBoxX.Show("系统提示", "确定要删除吗？", this);
                    if (result == false) return;
                }
                Delegate_Function_Action Delegate_function = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                Delegate_function.BeginInvoke("SK_0045", "删除导学", "1", null, null);

                BackgroundWorker deleteDaoXueWorker = new BackgroundWorker();
                deleteDaoXueWorker.DoWork += new DoWorkEventHandler(deleteDaoXueWorker_DoWork);
                deleteDaoXueWorker.WorkerReportsProgress = true;
                deleteDaoXueWorker.WorkerSupportsCancellation = true;
                deleteDaoXueWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(deleteDaoXueWorker_RunWorkerCompleted);
                // The tile's data is passed as the worker argument, so DoWork does not need to
                // read UI elements from the background thread.
                deleteDaoXueWorker.RunWorkerAsync(resData);
            }
        }

        /// <summary>
        /// Runs on the thread that called RunWorkerAsync, here the UI thread, so the synchronous
        /// reload and the alert both run there.
        /// </summary>
        private void deleteDaoXueWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // DoWork sets Result to the deleted item only on code "200"; null means a network
            // failure or a server rejection, and a worker error (a malformed reply) fails too.
            if (e.Error == null && e.Result != null)
            {
                queryDaoXueList();
            }
            else
            {
                MsgBoxEx alert = new MsgBoxEx(2, "删除失败");
                alert.Show();
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread. It posts workdetailId and sets Result to the deleted item
        /// only when the reply code is "200". A reply of "01" or any other code gives null. A reply
        /// that is not JSON throws in JObject.Parse and reaches RunWorkerCompleted as e.Error.
        /// </summary>
        private void deleteDaoXueWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ResourseInfo resData = e.Argument as ResourseInfo;
            ServerHelper helper = new ServerHelper();
            string respose = "";
            helper = new ServerHelper();
            StringBuilder paramList1 = new StringBuilder();
            paramList1 = new StringBuilder();
            paramList1.Append("workdetailId=" + resData.resId);
            respose = helper.PostData_test(ServerConfig.DeleteGuidanceInfo_URL, paramList1.ToString());

            if (respose == "01")
            {
                e.Result = null;
            }
            else
            {
                JObject jObject = JObject.Parse(respose);
                string code = jObject["code"].ToString();
                if ("200".Equals(code.Trim()))
                {
                    e.Result = resData;
                }
                else
                {
                    e.Result = null;
                }
            }
        }

        /// <summary>
        /// 单击点亮对应按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageDaoXue_Click(object sender, RoutedEventArgs e)
        {
            // Marks the clicked tile as operational and, for guidance tiles (resType "20"), clears
            // the state on the other tiles in list_sc.
            LessonView curView = sender as LessonView;
            curView.IsOperational = true;

            if (curView.resType.Equals("20"))
            {
                for (int i = 0; i < list_sc.Items.Count; i++)
                {
                    LessonView view = list_sc.Items[i] as LessonView;
                    if (view != null)
                    {
                        // Tag is compared with the object != operator, so this is a reference
                        // comparison; only a tile holding the very same ResourseInfo instance
                        // keeps its state.
                        if (view.Tag != curView.Tag)
                        {
                            view.IsOperational = false;
                        }
                    }
                }
            }


        }

        #region 发送导学
        /// <summary>
        /// Returns a class name when the guidance item has been sent and "" otherwise. An empty
        /// string also comes back for a failed request, a code other than "200", a missing result
        /// or an empty array. A reply that is not JSON throws in JObject.Parse and the exception
        /// reaches the caller. Callers only test the result for being non-empty.
        /// </summary>
        public string CheckDaoXueIsSent(string resid)
        {
            ServerHelper helper = new ServerHelper();
            StringBuilder paramList6 = new StringBuilder();
            paramList6.Append("workId=" + resid);
            string respose = helper.PostData_test(ServerConfig.GetIsSendGuidance_URL, paramList6.ToString());

            if (respose == "01")
            {
                return "";
            }
            var obj = JsonConvert.DeserializeObject(respose);
            JObject jObject = JObject.Parse(respose);
            string code = jObject["code"].ToString();
            string classIds = "";
            if ("200".Equals(code.Trim()))
            {
                JArray results = (JArray)jObject["result"];
                if (results != null)
                {
                    foreach (JObject result in results)
                    {
                        // Each pass overwrites classIds, so with entries for classes A and then B
                        // the method returns B's name.
                        classIds = result["className"].ToString();
                    }
                    return classIds;
                }
                else
                {
                    return classIds;
                }
            }
            else
            {
                return classIds;
            }
        }

        /// <summary>
        /// 发送导学
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendDaoXueClick(object sender, RoutedEventArgs e)
        {
            // Opens the class-sending dialog for the tile's item and reloads the list when it
            // returns true, for example so that the edit button turns into view.
            Delegate_Function_Action Delegate_function = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            Delegate_function.BeginInvoke("SK_0044", "发送导学", "1", null, null);
            LessonView view = (LessonView)sender;
            ResourseInfo resData = (ResourseInfo)view.Tag;

            ShareClass sr = new ShareClass(resData);
            sr.Owner = this;
            gridMask.Visibility = System.Windows.Visibility.Visible;
            sr.ShowDialog();
            gridMask.Visibility = System.Windows.Visibility.Hidden;
            if (sr.DialogResult == true)
            {
                queryDaoXueList();
            }
        }

        #endregion

        #region 打开导学

        /// <summary>
        /// 打开导学
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenDaoXueClick(object sender, RoutedEventArgs e)
        {
            // Passing resData opens Learners in edit mode for that item; the parameterless
            // constructor used by the add handlers opens an empty form.
            Delegate_Function_Action Delegate_function = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            Delegate_function.BeginInvoke("SK_0046", "打开导学", "1", null, null);
            LessonView view = (LessonView)sender;
            ResourseInfo resData = (ResourseInfo)view.Tag;

            Learners lnm = new Learners(resData);
            lnm.Owner = this;
            gridMask.Visibility = System.Windows.Visibility.Visible;
            lnm.ShowDialog();
            gridMask.Visibility = System.Windows.Visibility.Hidden;
            if (lnm.DialogResult == true)
            {
                queryDaoXueList();
            }
        }
        #endregion


        #endregion 课件资源鼠标事件

        #region 课堂实录
        /// <summary>
        /// 听课鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jdBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            // rectW above 1152 selects the full-size image and anything else the "Small" variant.
            // The enter, leave and press handlers for jdBtn and dxBtn all follow this split.
            if (rectW > 1152)
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/jd_select.png", UriKind.Absolute);
                jdBtn.Source = new BitmapImage(imgUrl);
            }
            else
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/jd_selectSmall.png", UriKind.Absolute);
                jdBtn.Source = new BitmapImage(imgUrl);
            }
        }
        /// <summary>
        /// 听课鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jdBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (rectW > 1152)
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/jd_normal.png", UriKind.Absolute);
                jdBtn.Source = new BitmapImage(imgUrl);
            }
            else
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/jd_normalSmall.png", UriKind.Absolute);
                jdBtn.Source = new BitmapImage(imgUrl);
            }
        }
        /// <summary>
        /// 听课鼠标点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jdBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // packageType is set before AddPackage is called; dxBtn's handler sets 1 instead.
            // Statistics are recorded only when AddPackage returns true. Any exception is shown
            // with its full text instead of propagating.
            packageType = 0;
            if (rectW > 1152)
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/jd_press.png", UriKind.Absolute);
                jdBtn.Source = new BitmapImage(imgUrl);
            }
            else
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/jd_pressSmall.png", UriKind.Absolute);
                jdBtn.Source = new BitmapImage(imgUrl);
            }
            try
            {
                if (AddPackage())
                {
                    Delegate_Function_Action Delegate_function = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                    Delegate_function.BeginInvoke("SK_0001", "创建备课包_手动", "0", null, null);
                }
            }
            catch (Exception ex)
            {
                zalveza.mycontrol.Alert.Show("添加备课包时出错！信息：" + ex.ToString(), this);
            }
        }
        #endregion

        #region 导学视频
        /// <summary>
        /// 导学鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dxBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (rectW > 1152)
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/dx_select.png", UriKind.Absolute);
                dxBtn.Source = new BitmapImage(imgUrl);
            }
            else
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/dx_selectSmall.png", UriKind.Absolute);
                dxBtn.Source = new BitmapImage(imgUrl);
            }
        }
        /// <summary>
        /// 导学鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dxBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (rectW > 1152)
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/dx_normal.png", UriKind.Absolute);
                dxBtn.Source = new BitmapImage(imgUrl);
            }
            else
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/dx_normalSmall.png", UriKind.Absolute);
                dxBtn.Source = new BitmapImage(imgUrl);
            }
        }
        /// <summary>
        /// 导学鼠标点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dxBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same flow as jdBtn_MouseLeftButtonDown, except packageType is set to 1 before
            // AddPackage is called.
            packageType = 1;
            if (rectW > 1152)
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/dx_press.png", UriKind.Absolute);
                dxBtn.Source = new BitmapImage(imgUrl);
            }
            else
            {
                imgUrl = new Uri("pack://application:,,,/skin/beike/dx_pressSmall.png", UriKind.Absolute);
                dxBtn.Source = new BitmapImage(imgUrl);
            }
            try
            {
                if (AddPackage())
                {
                    Delegate_Function_Action Delegate_function = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                    Delegate_function.BeginInvoke("SK_0001", "创建备课包_手动", "0", null, null);
                }
            }
            catch (Exception ex)
            {
                zalveza.mycontrol.Alert.Show("添加备课包时出错！信息：" + ex.ToString(), this);
            }
        }
        #endregion

        #region 刷新页面

        /// <summary>
        /// Refreshes the course label and reloads the tree. With grade "G1", course "Math", volume
        /// "V1" and version "Ed", the text is "G1MathV1 Ed". The full text goes into the tooltip
        /// and the 31-length form into the label.
        /// </summary>
        public void shuaxing()
        {
            string verInfo = LoginInfo.CourseInfo["gradeName"].ToString() + LoginInfo.CourseInfo["courseName"].ToString() + LoginInfo.CourseInfo["volumeName"].ToString() + " " + LoginInfo.CourseInfo["versionName"].ToString();
            versionInfo.ToolTip = verInfo;
            versionInfo.Content = FormatStrLength(verInfo, 31);
            treeView.Items.Clear();
            // The worker is started before ShowDialog because ShowDialog blocks this method until
            // loading closes. RunWorkerAsync throws if loadTreeWorker is still busy from an
            // earlier refresh.
            loadTreeWorker.RunWorkerAsync();
            loading.ShowDialog();
        }




        #endregion


    }
}
