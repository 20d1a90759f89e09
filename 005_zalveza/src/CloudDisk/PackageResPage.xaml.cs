/*
 * Shows the packages stored under one course id, and lets the user download or delete them.
 * Page_Loaded calls LoadPackList, which posts the user account and course id to the server and
 * binds the returned packages to list_package_res. Download gathers the package's resources of
 * types "1", "2" and "4", asks for a target folder and hands a zip task to the shared record list
 * window. Delete asks for confirmation, then runs delPackageWorker while a modal loading window
 * blocks the page. The worker removes the package's resources, then the package itself, and the
 * completion handler rebinds the list or reports the error.
 */
using zalveza.mycontrol;
using zalveza.PublicClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using bbtPublic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;

namespace zalveza.CloudDisk
{
    /// <summary>
    /// PackageResPage.xaml 的交互逻辑
    /// </summary>
    public partial class PackageResPage : UserControl
    {
        /// <summary>
        /// Folder chosen in the last download dialog, always stored with a trailing backslash so
        /// file names can be appended directly.
        /// </summary>
        string packSavePath;
        RecordList recordList;

        /// <summary>
        /// Collection bound to list_package_res; LoadPackList replaces it on each load, and the
        /// delete worker removes entries from it through the dispatcher.
        /// </summary>
        ObservableCollection<ResourseInfo> listRes = new ObservableCollection<ResourseInfo>();

        /// <summary>
        /// Modal window shown by DeletePackage; the page stays blocked until
        /// delPackageWorker_RunWorkerCompleted hides it.
        /// </summary>
        private WinLoading loading = new WinLoading();
        /// <summary>
        /// Runs DeletePackage's network calls off the UI thread so the loading window can stay
        /// responsive.
        /// </summary>
        private readonly BackgroundWorker delPackageWorker = new BackgroundWorker();

        /// <summary>
        /// The list stays unbound here and is filled later by Page_Loaded. articleId is sent as
        /// courseListId in every list request.
        /// </summary>
        public PackageResPage(DiskMain diskMain, string articleId)
        {
            this.InitializeComponent();
            this.diskMain = diskMain;
            this.list_package_res.ItemsSource = null;

            this.articleId = articleId;

            // Completion and progress events are raised back on the UI thread, which lets the
            // completion handler touch the list and the loading window directly.
            this.delPackageWorker.DoWork += delPackageWorker_DoWork;
            this.delPackageWorker.WorkerReportsProgress = true;
            this.delPackageWorker.WorkerSupportsCancellation = true;
            this.delPackageWorker.ProgressChanged += delPackageWorker_ProgressChanged;
            this.delPackageWorker.RunWorkerCompleted += delPackageWorker_RunWorkerCompleted;
        }

        private DiskMain diskMain { get; set; }

        private string articleId { get; set; }

        /// <summary>
        /// A reply of "01" or an empty body alerts and returns without changing the list. Here
        /// success means "code" is "200", unlike deletion, which checks "status". A null "result"
        /// array leaves the list and the count text unchanged.
        /// </summary>
        private void LoadPackList()
        {
            ServerHelper dhelper = new ServerHelper();
            string parm = "";
            parm += "userAccount=" + LoginInfo.userInfo["userAccount"].ToString();
            parm += "&courseListId=" + articleId;
            string content = dhelper.PostData_test(ServerConfig.SERVER_getPackageList, parm);
            //判断请求服务超时
            if (content == "01" || string.IsNullOrEmpty(content))
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Alert.Show("备课包加载失败！");
                }));
                return;
            }
            object json = JsonConvert.DeserializeObject(content);
            JObject o = JObject.Parse(content);
            string code = o["code"].ToString();
            if ("200".Equals(code.Trim()))// 获取资源成功
            {
                JArray results = (JArray)o["result"];
                if (results != null)
                {
                    // A new collection is built and assigned rather than cleared, so each reload
                    // drops any earlier rows entirely.
                    listRes = new ObservableCollection<ResourseInfo>();
                    foreach (JObject rs in results)
                    {
                        ResourseInfo resInfo = new ResourseInfo();
                        resInfo.resId = rs["packageId"].ToString();
                        // resName keeps only the shortened display form, while the tooltip keeps
                        // the full name; the shortened name is also reused for the temp folder and
                        // the zip file name.
                        resInfo.resName = FormatStrLength(rs["packageName"].ToString(), 16);
                        resInfo.toopTip = rs["packageName"].ToString();
                        resInfo.delVisible = Visibility.Collapsed;
                        resInfo.downVisible = Visibility.Collapsed;
                        resInfo.IsChosenVisible = Visibility.Collapsed;
                        resInfo.CreateTime = rs["createTime"].ToString();
                        resInfo.ImageUrl = "../skin/compress_file.png";
                        listRes.Add(resInfo);
                    }
                    this.list_package_res.ItemsSource = listRes;
                    // txtResTip is the placeholder shown only when the server returns no packages.
                    if (listRes.Count > 0)
                    {
                        this.txtResTip.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.txtResTip.Visibility = Visibility.Visible;
                    }

                    // The parent window's counter shows the number of packages just loaded.
                    diskMain.txtResCount.Text = "共 " + listRes.Count.ToString() + " 个课件包";
                }
            }
            else //获取资源失败
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Alert.Show("备课包加载失败！");
                }));
                return;
            }
        }

        /// <summary>
        /// Counts width with characters above 0x80 as 2 and others as 1, and cuts once the total
        /// reaches len. With len 16 and ten wide characters, the total hits 16 at i = 7, so the
        /// result keeps 6 characters plus "...". Twenty ASCII characters hit 16 at i = 15 and keep
        /// 14. Strings that never reach len are returned unchanged, and null becomes "".
        /// </summary>
        public string FormatStrLength(string str, int len)
        {
            if (str == null)
            {
                return "";
            }
            int num = str.Length;
            int num2 = 0;
            for (int i = 0; i < num; i++)
            {
                if (str[i] > 0x80)
                {
                    num2 += 2;
                }
                else
                {
                    num2++;
                }
                if (num2 >= len)
                {
                    str = str.Substring(0, i - 1) + "...";
                    break;
                }
            }
            return str;
        }

        /// <summary>
        /// Hover feedback: the row grid turns black on enter and returns to grey (131,131,131) on
        /// leave.
        /// </summary>
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid grd = sender as Grid;
            grd.Background = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid grd = sender as Grid;
            grd.Background = new SolidColorBrush(Color.FromRgb(131, 131, 131));
        }

        /// <summary>
        /// The grid's Tag carries the package id. When no row matches, the previous selection stays
        /// and is what gets downloaded.
        /// </summary>
        private void grdOpen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grd = sender as Grid;
            foreach (ResourseInfo res in listRes)
            {
                if (res.resId == grd.Tag.ToString())
                {
                    list_package_res.SelectedItem = res;
                    break;
                }
            }

            // Selecting first is required because DownPackageRes reads the package from
            // SelectedItem.
            DownPackageRes(); // 关联教案下载备课包
        }

        /// <summary>
        /// The temp folder and the three resource lists are prepared before the folder dialog
        /// opens. Cancelling the dialog therefore leaves the folder created but starts no task.
        /// </summary>
        private void DownPackageRes()
        {
            ResourseInfo rInfo = list_package_res.SelectedItem as ResourseInfo;

            // The folder sits under the application's base directory in "temp\" and is named after
            // the shortened package name. Every gathered resource is stamped with this path.
            string tmpPath = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + rInfo.resName;
            rInfo.tmpPath = tmpPath;

            if (!Directory.Exists(tmpPath))
            {
                Directory.CreateDirectory(tmpPath);
            }

            // Resources are fetched per type and merged in the order "1", "2", "4".
            List<ResourseInfo> resInfos1 = ResourseHelper.loadResourse(rInfo.resId, "1");
            List<ResourseInfo> resInfos2 = ResourseHelper.loadResourse(rInfo.resId, "2");
            List<ResourseInfo> resInfos4 = ResourseHelper.loadResourse(rInfo.resId, "4");

            List<ResourseInfo> list = new List<ResourseInfo>();
            foreach (ResourseInfo rs in resInfos1)
            {
                rs.tmpPath = tmpPath;
                list.Add(rs);
            }
            foreach (ResourseInfo rs in resInfos2)
            {
                rs.tmpPath = tmpPath;
                list.Add(rs);
            }
            foreach (ResourseInfo rs in resInfos4)
            {
                rs.tmpPath = tmpPath;
                list.Add(rs);
            }

            //文件保存
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.packSavePath = dlg.SelectedPath;
                // Only a missing trailing backslash is added, so "D:\out" becomes "D:\out\" and
                // "D:\" is left as is.
                if (packSavePath.Substring(packSavePath.Length - 1) != "\\")
                {
                    packSavePath += "\\";
                }

                string tmpname = rInfo.resName;
                // Picks a name that does not exist yet. If "X.zip" and "X (1).zip" exist, state
                // climbs to 2 and the name becomes "X (2)". The outer check then finds "X (2).zip"
                // absent and stops.
                while (File.Exists(packSavePath + tmpname + ".zip"))
                {
                    int state = 1;
                    while (File.Exists(packSavePath + tmpname + " (" + state + ").zip"))
                    {
                        state++;
                    }
                    tmpname = tmpname + " (" + state + ")";
                }

                // Each task gets a fresh GUID in "N" format (32 hex digits, no hyphens) as its id.
                // The full zip path, the bare file name, the package and the combined resource
                // list are passed along.
                diskMain.bkMain.recordList.StartTask(Guid.NewGuid().ToString("N"), "", packSavePath + tmpname + ".zip", tmpname + ".zip", rInfo, "local", list);
                diskMain.bkMain.recordList.ShowInTaskbar = true;
                diskMain.bkMain.recordList.Show();
            }
        }

        /// <summary>
        /// Clearing ItemsSource first keeps stale rows from showing while LoadPackList waits on the
        /// server.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.list_package_res.ItemsSource = null;
            LoadPackList();
        }

        private void Download_Click(object sender, RoutedEventArgs e)
        {
            // Context menu items inherit the row's item as DataContext. Selecting it lets
            // DownPackageRes and DeletePackage, which read SelectedItem, act on the clicked row.
            list_package_res.SelectedItem = (sender as MenuItem).DataContext;
            DownPackageRes();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // Goes through btnDelete_Click so the context menu uses the same confirmation step.
            list_package_res.SelectedItem = (sender as MenuItem).DataContext;
            btnDelete_Click(sender, e);
        }

        private void chkOver_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void chkOver_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The dialog returns a nullable bool, and only true proceeds; false or null leaves the
            // package untouched.
            Nullable<bool> result = MessageBoxX.Show("提示", "确定要删除吗？", diskMain);
            if (result == true) { DeletePackage(); }
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void list_package_res_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list_package_res.SelectedItem == null) return;
            ResourseInfo rInfo = list_package_res.SelectedItem as ResourseInfo;

            // The delete button is made visible only on the row whose Tag equals the selected
            // package id. Hidden, not collapsed, keeps the other rows' layout fixed.
            List<ImageButton> btnList = this.GetChildObjects<ImageButton>(list_package_res, "btnDelete");
            foreach (ImageButton btn in btnList)
            {
                if (btn.Tag.ToString() == rInfo.resId)
                {
                    btn.Visibility = Visibility.Visible;
                }
                else
                {
                    btn.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Gets the child object of specidied type from the parent
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            // Walks the visual tree depth first. It keeps every T whose Name equals name, or every
            // T when name is empty, and still descends into matched elements.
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

        private void DeletePackage()
        {
            ResourseInfo rInfo = list_package_res.SelectedItem as ResourseInfo;
            Dictionary<string, object> delPackageWorker_result = new Dictionary<string, object>();
            delPackageWorker_result.Add("ResourseInfo", rInfo);
            // The worker starts before ShowDialog blocks. Its completion event is dispatched on
            // the UI thread, which the modal loop keeps pumping, so the dialog is hidden even when
            // the work ends quickly.
            delPackageWorker.RunWorkerAsync(delPackageWorker_result);
            if (loading == null)
                loading = new WinLoading("正在删除备课包");
            loading.ShowDialog();
        }

        private void delPackageWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the dictionary built by DeletePackage, keyed "ResourseInfo".
            Dictionary<string, object> delPapageWorker_args = (Dictionary<string, object>)e.Argument;
            ResourseInfo resInfo = delPapageWorker_args["ResourseInfo"] as ResourseInfo;

            // The requests run on the worker thread; only the removal from the bound list goes
            // through the dispatcher.
                try
                {
                    // Contained resources are deleted before the package request is sent, and
                    // their individual responses are not checked.
                    DelPackageRes(resInfo.resId);

                    ServerHelper dhelper = new ServerHelper();
                    string parm = "";
                    parm += "packageId=" + resInfo.resId;
                    string content = dhelper.PostData_test(ServerConfig.SERVER_DelPackage, parm);
                    //判断请求服务超时
                    if (content == "01" || string.IsNullOrEmpty(content))
                    {
                        resInfo.errorMsg = "删除备课包超时，请重试！";
                    }
                    else
                    {
                        object json = JsonConvert.DeserializeObject(content);
                        JObject o = JObject.Parse(content);
                        string code = o["status"].ToString();
                        // Here success is judged by "status" equal to "0".
                        if ("0".Equals(code.Trim()))// 删除备课包成功
                        {
                            // Removal from the bound collection must run on the UI thread that
                            // owns the ListBox.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                listRes.Remove(resInfo);
                            }));
                        }
                        else //删除备课包失败
                        {
                            resInfo.errorMsg = "删除备课包失败，请重试！";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged to a file named by the current date, and their message
                    // becomes errorMsg. That way the completion handler shows it instead of
                    // rebinding.
                    LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    log.ErrWriter(ex);
                    resInfo.errorMsg = ex.Message;
                    e.Result = resInfo;
                }

                // Every path through the try ends here, so the completion handler always receives
                // this package and decides by errorMsg alone.
                e.Result = resInfo;
        }

        /// <summary>
        /// Sends one delete request per resource for types "1", "2" and "4", in that order. The
        /// three loops differ only in which list they walk.
        /// </summary>
        private void DelPackageRes(string packageId)
        {
            List<ResourseInfo> resInfos1 = ResourseHelper.loadResourse(packageId, "1");
            List<ResourseInfo> resInfos2 = ResourseHelper.loadResourse(packageId, "2");
            List<ResourseInfo> resInfos4 = ResourseHelper.loadResourse(packageId, "4");

            ServerHelper dshelper = new ServerHelper();
            Json jsonPKhx = new Json();
            foreach (ResourseInfo resInfo in resInfos1)
            {
                jsonPKhx = new Json();
                // StreamingNo and TimeStamp use "hh", the 12-hour clock, so the hour lacks an
                // AM/PM marker.
                jsonPKhx.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
                jsonPKhx.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                Json jsonResInfo = new Json();
                jsonResInfo.Add("userId", LoginInfo.userInfo["userId"].ToString()); //用户ID
                jsonResInfo.Add("resId", resInfo.resId); //资源ID
                jsonResInfo.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString()); //用户账户
                // The resourceType code depends on the resource's own resType: "1" and "2" map to
                // their own codes, and anything else falls to the third.
                if (resInfo.resType == "1") jsonResInfo.Add("resourceType", "T01,T002;");
                else if (resInfo.resType == "2") jsonResInfo.Add("resourceType", "T01,T001;");
                else jsonResInfo.Add("resourceType", "T01,T004;");

                jsonPKhx.Add("Params", jsonResInfo);
                jsonPKhx.Add("AppId", BBTPublic.APPID_2);
                jsonPKhx.Add("Source", BBTPublic.APPID_Type);
                // The response is ignored, so a failed resource delete does not stop the package
                // delete.
                string responseResult = dshelper.PostData(ServerConfig.SERVER_DEL_MYRES_URL, jsonPKhx);
            }
            foreach (ResourseInfo resInfo in resInfos2)
            {
                jsonPKhx = new Json();
                jsonPKhx.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
                jsonPKhx.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                Json jsonResInfo = new Json();
                jsonResInfo.Add("userId", LoginInfo.userInfo["userId"].ToString()); //用户ID
                jsonResInfo.Add("resId", resInfo.resId); //资源ID
                jsonResInfo.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString()); //用户账户
                if (resInfo.resType == "1") jsonResInfo.Add("resourceType", "T01,T002;");
                else if (resInfo.resType == "2") jsonResInfo.Add("resourceType", "T01,T001;");
                else jsonResInfo.Add("resourceType", "T01,T004;");

                jsonPKhx.Add("Params", jsonResInfo);
                jsonPKhx.Add("AppId", BBTPublic.APPID_2);
                jsonPKhx.Add("Source", BBTPublic.APPID_Type);
                string responseResult = dshelper.PostData(ServerConfig.SERVER_DEL_MYRES_URL, jsonPKhx);
            }
            foreach (ResourseInfo resInfo in resInfos4)
            {
                jsonPKhx = new Json();
                jsonPKhx.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
                jsonPKhx.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                Json jsonResInfo = new Json();
                jsonResInfo.Add("userId", LoginInfo.userInfo["userId"].ToString()); //用户ID
                jsonResInfo.Add("resId", resInfo.resId); //资源ID
                jsonResInfo.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString()); //用户账户
                if (resInfo.resType == "1") jsonResInfo.Add("resourceType", "T01,T002;");
                else if (resInfo.resType == "2") jsonResInfo.Add("resourceType", "T01,T001;");
                else jsonResInfo.Add("resourceType", "T01,T004;");

                jsonPKhx.Add("Params", jsonResInfo);
                jsonPKhx.Add("AppId", BBTPublic.APPID_2);
                jsonPKhx.Add("Source", BBTPublic.APPID_Type);
                string responseResult = dshelper.PostData(ServerConfig.SERVER_DEL_MYRES_URL, jsonPKhx);
            }
            // The package itself is deleted afterwards by delPackageWorker_DoWork.
        }

        private void delPackageWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reads e.Result as set by DoWork. Both branches hide the loading window, which releases
        /// the blocked ShowDialog in DeletePackage.
        /// </summary>
        private void delPackageWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == false)
            {
                ResourseInfo resInfo = e.Result as ResourseInfo;
                if (resInfo.errorMsg == null || resInfo.errorMsg == "")
                {
                    // Setting ItemsSource to null and back forces the ListBox to rebuild its rows
                    // from listRes after the removal.
                    this.list_package_res.ItemsSource = null;
                    this.list_package_res.ItemsSource = listRes;
                    loading.Hide();
                }
                else
                {
                    // The package stays in listRes on failure, and the error message box is shown
                    // non-modally.
                    loading.Hide();
                    MsgBoxEx msgBox = new MsgBoxEx(1, resInfo.errorMsg);
                    msgBox.Show();
                }
            }
        }
    }
}
