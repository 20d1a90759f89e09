/*
 * Drives the package toolbar and the recommended-resource panel of this window: it deletes,
 * renames and downloads a package, and previews or selects recommended resources into it. A
 * download collects every LessonView entry from the three lesson lists and stamps each with a temp
 * folder path. It then picks a free zip name and hands the task to recordList. The background
 * worker code below fetches each item into that folder, and its completion handler zips the folder
 * into packSaveFile. Deletion and renaming post to server URLs and treat "01" or an empty reply as
 * failure. Drag state lives in posold and mAdornerLayer, which the mouse-move and drag-query
 * handlers share.
 */
using ClassroomQuiz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using zalveza.PublicClass;
using bbtPublic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.IO;

using MessageBox = zalveza.MessageBoxX;
using System.ComponentModel;
using System.Net;
using System.Text;

using System.Windows.Threading;
using zalveza.mycontrol;
using System.Windows.Interop;
using System.Runtime.InteropServices;


namespace zalveza
{
    /// <summary>
    /// BeikeMain.xaml 的交互逻辑
    /// </summary>
    public partial class BeikeMain : Window
    {
        #region 初始化备课限时包
        #region NEW
        #region 操作栏

        /// <summary>
        /// 点击删除图标
        /// </summary>
        private void imgDelete_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // MessageBoxX.Show returns true only when the user confirms; on any other answer
            // nothing is deleted and no statistic is recorded.
            if (MessageBoxX.Show("提示", "确定要删除吗？", this) == true)
            {
                // DeletePackage starts the removal on a background worker and then blocks in the
                // modal loading window, so the statistic call below runs only once that window has
                // closed.
                DeletePackage();
                // BeginInvoke runs FunctionStatistic.Function_Action on a thread-pool thread, so
                // the click handler does not wait for it; each action code in this file is sent
                // the same way.
                bbtPublic.Delegate_Function_Action BesinvokeMethod = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                BesinvokeMethod.BeginInvoke("SK_0007", "删除备课", "1", null, null);
            }
        }

        /// <summary>
        /// 点击下载图标
        /// </summary>
        private void imgDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // All download work happens in DownPackageRes, including staging, the folder prompt
            // and the choice of zip name.
            DownPackageRes();
        }

        /// <summary>
        /// 下载备课包
        /// </summary>
        private void DownPackageRes() {
            // The selected package supplies both the temp folder name and the zip name, and it is
            // dereferenced without a check, so a package must be selected before this runs.
            ResourseInfo packInfo = package_name.SelectedItem as ResourseInfo;
            // Items are staged under temp in the application's base directory, in a folder named
            // by downLessonName followed by the package name; for example, "Unit1" and "Pack" give
            // temp\Unit1Pack.
            string tmpPath = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + downLessonName + packInfo.resName;
            // The path is also stored on the package itself because the completion handler reads
            // it back from the selected package to know which folder to zip.
            packInfo.tmpPath = tmpPath;
            // The folder is created only when it is new; an existing folder is reused as it is.
            if (!Directory.Exists(tmpPath))
            {
                Directory.CreateDirectory(tmpPath);
            }
            // downList gathers the resource records of the three lists in order: list_ja, then
            // list_kj, then list_sc.
            List<ResourseInfo> downList = new List<ResourseInfo>();

            // Only entries whose exact runtime type is LessonView are taken, and any other item in
            // ItemsSource is skipped. Each entry's Tag holds its ResourseInfo, whose tmpPath is
            // set so the worker knows where to write the file.
            foreach (var item in list_ja.ItemsSource) {
                if (item.GetType() == typeof(LessonView)) {
                    LessonView ja_item = item as LessonView;
                    ResourseInfo ja_info = ja_item.Tag as ResourseInfo;
                    ja_info.tmpPath = tmpPath;
                    downList.Add(ja_info);
                }
            }

            // Same selection and tmpPath stamping as above, for list_kj.
            foreach (var item in list_kj.ItemsSource) {
                if (item.GetType() == typeof(LessonView)) {
                    LessonView kj_item = item as LessonView;
                    ResourseInfo kj_info = kj_item.Tag as ResourseInfo;
                    kj_info.tmpPath = tmpPath;
                    downList.Add(kj_info);
                }
            }

            // Same again for list_sc; an empty list simply adds nothing.
            foreach (var item in list_sc.ItemsSource) {
                if (item.GetType() == typeof(LessonView)) {
                    LessonView sc_item = item as LessonView;
                    ResourseInfo sc_info = sc_item.Tag as ResourseInfo;
                    sc_info.tmpPath = tmpPath;
                    downList.Add(sc_info);
                }
            }

            // gridMask dims the window while the folder dialog is open and is hidden again on both
            // the OK path and the cancel path.
            System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
            gridMask.Visibility = Visibility.Visible;
            if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                gridMask.Visibility = Visibility.Hidden;
                packSavePath = folder.SelectedPath;
                
                // SelectedPath may or may not end in a backslash (a drive root such as D:\ does),
                // so one is added only when missing, which lets the file name be appended
                // directly.
                if (!packSavePath.Substring(packSavePath.Length - 1).Equals("\\")) {
                    packSavePath += "\\";
                }
                
                //下载到指定文件夹
                string filename = downLessonName + packInfo.resName;
                // When the zip name is taken, a counter picks the first free " (n)" suffix: if
                // Pack.zip and Pack (1).zip exist, i stops at 2 and the file becomes Pack (2).zip.
                if (File.Exists(packSavePath + filename + ".zip")) {
                    int i = 1;
                    while (File.Exists(packSavePath + filename + " (" + i.ToString() + ").zip")) {
                        i = i + 1;
                    }
                    filename = filename + " (" + i.ToString() + ")";
                }
                // packSaveFile is a field because the worker's completion handler zips into it
                // later, after this method has returned.
                packSaveFile = packSavePath + filename + ".zip";
                // StartTask receives a new hyphen-free GUID as key, the target zip path, the
                // display name, the package, the source "local" and the collected item list.
                recordList.StartTask(Guid.NewGuid().ToString("N"), "", packSavePath + filename + ".zip", filename, packInfo, "local", downList);
                recordList.ShowInTaskbar = true;
                // The record window is also shown in the taskbar, so it stays reachable while the
                // task runs.
                recordList.Show();
                Delegate_Function_Action BesinvokeMethod = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                BesinvokeMethod.BeginInvoke("SK_0008", "下载备课包", "1", null, null);
            }
            gridMask.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs on the background worker thread and expects a List&lt;ResourseInfo&gt; whose
        /// tmpPath values were set by DownPackageRes. Each item is downloaded in its own try block,
        /// so a failed item is logged and the loop moves on to the next one.
        /// </summary>
        private void packageDown_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<ResourseInfo> itemList = e.Argument as List<ResourseInfo>;
            foreach (ResourseInfo item in itemList) {
                HttpWebResponse response = null;
                Stream netStream = null;
                FileStream fs = null;
                try
                {
                    //获取下载文件地址，即不带自动播放的路径
                    string videoUrl = item.FileUrl.ToString();
                    // Swapping the .flv handler name for .do turns the playback URL into the
                    // download URL; a URL without that text is used unchanged.
                    string replaceUrl = videoUrl.Replace("res-share!execute.flv", "res-share!execute.do");

                    //下载地址
                    Uri downLoadFile = new Uri(replaceUrl + "&op=download&userAcount=" + LoginInfo.UserId + "&tmp=" + Guid.NewGuid().ToString());
                    //存储下载文件名
                    string saveName = item.resName + "." + item.resExt.ToLower();
                    //存储下载路径
                    string tmpPackPath = item.tmpPath + "\\" + saveName;
                    // The saved name is built from the resource record, so the joined path is
                    // checked to still lie inside tmpPath. A name such as ..\x.doc resolves
                    // outside it and raises an IOException, which the catch below logs before the
                    // next item.
                    if (!IsPathInFolder(tmpPackPath, item.tmpPath))
                    {
                        throw new IOException("Invalid file name: " + saveName);
                    }

                    // The request URL carries op=download, the user id and a new GUID in tmp, so
                    // every request URL is distinct.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(downLoadFile);  //创建一个新的HTTP请求
                    response = (HttpWebResponse)request.GetResponse();//从Internet上获取信息

                    netStream = response.GetResponseStream();
                    // FileMode.Create overwrites any file of the same name left in the staging
                    // folder by an earlier download.
                    fs = new FileStream(tmpPackPath, FileMode.Create, FileAccess.Write);//保存到本地

                    //文件大小
                    long fileLen = response.ContentLength;

                    int count = 0;
                    double totalLength = 0;
                    double length = fileLen;

                    string totalFS = FmtFileSize(length);
                    string showProgress = "已下载:0/" + totalFS;

                    // Sends an opening progress report with percentage 0 and the total size
                    // formatted by FmtFileSize.
                    packageDownWorker.ReportProgress(0, "已下载:0/" + totalFS);
                    int d = 0;

                    // Data is copied in 1024-byte chunks until Read returns 0 at the end of the
                    // response stream.
                    byte[] b = new byte[1024];
                    while ((count = netStream.Read(b, 0, b.Length)) > 0)  //把需要读取的内容放到b数组中，然后循环读取
                    {
                        //检测是否请求取消
                        if (packageDownWorker.CancellationPending)
                        {
                            // On cancellation the streams are closed first, so the partial file is
                            // no longer open when it is deleted. The method then returns without
                            // setting e.Result and without touching the remaining items.
                            e.Cancel = true;
                            netStream.Close();
                            response.Close();
                            fs.Close();

                            try
                            {
                                //删除之前创建的文件

                                FileInfo deleteFile = new FileInfo(tmpPackPath);
                                if (deleteFile.Exists)
                                {
                                    // A failed delete is only logged; the cancellation still
                                    // completes.
                                    deleteFile.Delete();
                                }
                            }
                            catch (Exception ex)
                            {
                                LogText log = new LogText(System.DateTime.Now.ToString("yyyy-MM-dd"));
                                log.ErrWriter(ex);
                                string msgEx = ex.Message;
                            }

                            return;
                        }

                        totalLength += count;
                        fs.Write(b, 0, count);  //把b数组的值写到本地

                        d = (int)((totalLength / length) * 100);

                        showProgress = FmtFileSize(totalLength) + "/" + totalFS;
                    }
                    // Normal completion closes the network stream, the response and the file in
                    // the same order as the cancellation path.
                    netStream.Close();
                    response.Close();
                    fs.Close();
                }
                catch (Exception ex) {
                    // A failed download still releases its response and streams, so the file is
                    // not left locked.
                    if (fs != null)
                        fs.Close();
                    if (netStream != null)
                        netStream.Close();
                    if (response != null)
                        response.Close();
                    LogText log = new LogText(System.DateTime.Now.ToString("yyyy-MM-dd"));
                    log.ErrWriter(ex);
                    string msgEx = ex.Message;
                }
            }
            // The result is set only when the loop finishes, which includes the case where some
            // items failed and were logged.
            e.Result = e.Argument;
        }

        /// <summary>
        /// Tells whether path resolves inside folder. Both are expanded with Path.GetFullPath, so
        /// ".." segments are resolved before the comparison. folder gets exactly one trailing
        /// separator, so temp\Pack2\a.doc does not match folder temp\Pack. The comparison ignores
        /// case, matching Windows file names.
        /// </summary>
        private static bool IsPathInFolder(string path, string folder)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void packageDownWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Zips the whole staging folder of the currently selected package into the file chosen in
        /// DownPackageRes. It relies on the same package still being selected and on packSaveFile
        /// not having been replaced by another download.
        /// </summary>
        private void packageDownWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ResourseInfo packInfo = package_name.SelectedItem as ResourseInfo;
            // The folder the items were downloaded into (the tmpPath set in DownPackageRes).
            string folderName = packInfo.tmpPath;
            // The zip is written to the " (n)" name chosen to avoid overwriting in
            // DownPackageRes.
            string saveFile = packSaveFile;

            ZipHelper.ZipDirectory(folderName, saveFile);
        }

        /// <summary>
        /// 删除备课包
        /// </summary>
        private void DeletePackage()
        {
            // The selected package is passed inside a dictionary under the key ResourseInfo, and
            // delPackageWorker's work handler must look it up under that key.
            ResourseInfo packInfo = package_name.SelectedItem as ResourseInfo;
            System.Collections.Generic.Dictionary<string, object> dicParam = new System.Collections.Generic.Dictionary<string, object>();
            dicParam.Add("ResourseInfo", packInfo);
            // RunWorkerAsync is called before the loading window opens because ShowDialog blocks
            // this thread until the window is closed.
            delPackageWorker.RunWorkerAsync(dicParam);
            // The loading window is created once and kept in the loading field for later
            // deletions.
            if (loading == null) {
                loading = new WinLoading("正在删除备课包");
            }
            loading.ShowDialog();
        }

        /// <summary>
        /// Removes one resource with two server calls and returns true only when both succeed.
        /// First, a JSON request carrying the resource's jjyResId goes to SERVER_DEL_MYRES_URL and
        /// must return Status 0. Then a form post carrying its resId goes to DelPackRes_URL and
        /// must return code 200. A "01" or empty reply at either step, any other status, or any
        /// exception gives false.
        /// </summary>
        private Boolean Delete_ResInfo(ResourseInfo item)
        {
            Boolean flag = true;
            try
            {
                ServerHelper helper = new ServerHelper();
                Json jo = new Json();
                // StreamingNo and TimeStamp are both built from the current time, each in a
                // different format.
                jo.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
                jo.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                Json jo1 = new Json();
                jo1.Add("userId", LoginInfo.userInfo["userId"].ToString());
                jo1.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString());
                jo1.Add("resId", item.jjyResId);
                // resType picks the resourceType code: "1", "2" and "4" each have their own code,
                // and every other value, including null, falls to the last one; for example,
                // resType "4" sends T01,T004;.
                if (item.resType == "1")
                {
                    jo1.Add("resourceType", "T01,T002;");
                }
                else if (item.resType == "2")
                {
                    jo1.Add("resourceType", "T01,T001;");
                }
                else if (item.resType == "4")
                {
                    jo1.Add("resourceType", "T01,T004;");
                }
                else
                {
                    jo1.Add("resourceType", "T01,T003;");
                }
                // delFrom, AppId and Source sit on the outer object beside Params, not inside it.
                jo.Add("delFrom", "0");
                jo.Add("Params", jo1);
                jo.Add("AppId", BBTPublic.APPID_2);
                jo.Add("Source", BBTPublic.APPID_Type);
                string html = helper.PostData(ServerConfig.SERVER_DEL_MYRES_URL, jo);
                // The helper's "01" reply and an empty reply both mean the request did not
                // succeed.
                if (html == "01" || string.IsNullOrEmpty(html))
                {
                    flag = false;
                }
                else
                {
                    dynamic data = JsonConvert.DeserializeObject(html);
                    var legResult = JObject.Parse(html);
                    // A missing Status key makes the indexer return null and ToString throw, which
                    // lands in the catch and returns false.
                    string entityResult = legResult["Status"].ToString();
                    if (entityResult.Trim() == "0")
                    {
                        string url = ServerConfig.DelPackRes_URL;
                        StringBuilder sb = new StringBuilder();
                        // The second call identifies the package entry by resId, not by the
                        // jjyResId used in the first request.
                        sb.Append("packageResId=" + item.resId);
                        html = helper.PostData_test(url, sb.ToString());
                        if (html == "01" || string.IsNullOrEmpty(html))
                        {
                            flag = false;
                        }
                        else
                        {
                            data = JsonConvert.DeserializeObject(html);
                            legResult = JObject.Parse(html);
                            // This endpoint reports success as code 200 rather than Status 0.
                            entityResult = legResult["code"].ToString();
                            if (!("200".Equals(entityResult.Trim())))
                            {
                                flag = false;
                            }
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a malformed reply that JObject.Parse rejects, becomes a
                // false result without logging.
                flag = false;
            }
            return flag;
        }
        #endregion

        #region 推荐资源


        /// <summary>
        /// 推荐资源--初始化
        /// </summary>
        private void AttachEvents()
        {
            // Dragging from the recommended list is wired by hand: mouse moves start the drag, and
            // QueryContinueDrag keeps the adorner redrawn while the drag runs.
            TJ_View.listboxRes.PreviewMouseMove += new MouseEventHandler(OnPreviewListBoxMouseMove);
            TJ_View.listboxRes.QueryContinueDrag += OnQueryContinueDrag;
        }
        private void ONGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
        }

        /// <summary>
        /// Starts a drag of the recommended item under the mouse once the left button is held and
        /// the pointer has moved far enough from the last recorded position.
        /// </summary>
        private void OnPreviewListBoxMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point p = e.GetPosition(TJ_View.listboxRes);
            // A posold of (0,0) counts as no recorded point, so the first move only records the
            // position. Later moves of under 20 pixels on both axes are ignored: from (100,100), a
            // move to (115,110) does nothing, while (125,110) starts a drag.
            if (posold.X == 0 && posold.Y == 0)
            {
                posold = p;
                return;
            }
            else
            {
                if (posold == p || (Math.Abs(p.X - posold.X) < 20 && Math.Abs(p.Y - posold.Y) < 20))
                {
                    return;
                }
                else
                {
                    // The new point becomes the reference for the next move before the drag
                    // begins.
                    posold = p;
                    HitTestResult hit = VisualTreeHelper.HitTest((Visual)TJ_View.listboxRes, p);
                    if (hit == null)
                        return;
                    ListBoxItem source = (sender as Control) as ListBoxItem;
                    // The hit visual is usually an element inside the item template, so the code
                    // walks up to its ListBoxItem; a hit on empty list space gives null and no
                    // drag starts.
                    ListBoxItem draggedItem = zalveza.Utils.VisualHelper.FindVisualParent<ListBoxItem>(hit.VisualHit);
                    if (draggedItem == null)
                    {
                        return;
                    }
                    DragDrop.DragDropAdorner ddAdorner = new DragDrop.DragDropAdorner(draggedItem);
                    // The adorner goes on res_list_grid's adorner layer; when no such layer
                    // exists, the drag is not started.
                    mAdornerLayer = AdornerLayer.GetAdornerLayer(res_list_grid);
                    if (mAdornerLayer == null)
                        return;
                    mAdornerLayer.Add(ddAdorner);
                    DataObject data = new DataObject(draggedItem);
                    // DoDragDrop blocks until the drop or cancel, so the adorner is removed only
                    // after the drag ends. Clearing mAdornerLayer also stops OnQueryContinueDrag
                    // from updating it.
                    System.Windows.DragDrop.DoDragDrop(TJ_View.listboxRes, data, DragDropEffects.Copy);
                    if (mAdornerLayer == null)
                        return;
                    mAdornerLayer.Remove(ddAdorner);
                    mAdornerLayer = null;
                }
            }
        }
        /// <summary>
        /// Called repeatedly while the drag runs; Update makes the adorner layer refresh its
        /// rendering as the pointer moves.
        /// </summary>
        private void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (mAdornerLayer == null)
                return;

            mAdornerLayer.Update();
        }

        /// <summary>
        /// Any drag over the target is accepted as a copy.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Effects = DragDropEffects.Copy;
        }

        /// <summary>
        /// 放下事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDrop(object sender, DragEventArgs e)
        {

            // The drop does not read the dragged data. It previews whatever is selected in the
            // recommended list, passed as the sender that Preview_Click casts to ResourseInfo.
            Preview_Click(TJ_View.listboxRes.SelectedItem, null);
        }

        /// <summary>
        /// The sender is the ResourseInfo to select. A duplicate only gets a notice; otherwise
        /// TJ_View.AddMyRes tries to add it and fills message when it fails.
        /// </summary>
        private void XuanYong_Click(object sender, EventArgs e)
        {
            ResourseInfo RI = sender as ResourseInfo;
            if (IsExists(RI))
            {
                MsgBoxEx msgBox = new MsgBoxEx(2, "该资源已经被选用在当前备课包中");
                msgBox.Show();
            }
            else
            {
                string message = "";
                if (TJ_View.AddMyRes(RI, ref message))
                {
                    // A successful add makes the save button visible so the changed package can be
                    // saved.
                    btnSavePackRes.Visibility = Visibility.Visible;
                    // The resource code decides the reload: T01,T001; reloads with Bind_Data("2"),
                    // while T01,T002; and T01,T004; reload with Bind_Data("1"). This is the same
                    // pairing of codes and numeric types as in Delete_ResInfo. Any other code is
                    // added without a reload or a statistic.
                    if (RI.resType.Equals("T01,T001;"))
                    {
                        Bind_Data("2");

                        bbtPublic.Delegate_Function_Action BesinvokeMethod = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        BesinvokeMethod.BeginInvoke("SK_0009", "选用教案", "1", null, null);
                    }
                    if (RI.resType.Equals("T01,T002;"))
                    {
                        Bind_Data("1");

                        bbtPublic.Delegate_Function_Action BesinvokeMethod = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        BesinvokeMethod.BeginInvoke("SK_0010", "选用课件", "1", null, null);
                    }
                    if (RI.resType.Equals("T01,T004;"))
                    {
                        Bind_Data("1");

                        bbtPublic.Delegate_Function_Action BesinvokeMethod = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        BesinvokeMethod.BeginInvoke("SK_0011", "选用素材", "1", null, null);
                    }
                }
                else
                {
                    MsgBoxEx msgBox = new MsgBoxEx(5, message);
                    msgBox.Show();
                }
            }
        }

        /// <summary>
        /// Checks whether a recommended resource, given by its string type code, is already in the
        /// package by comparing its resId with the jjyResId in each LessonView's Tag. T01,T001; is
        /// looked up in list_ja, while T01,T002;, T01,T003; and T01,T004; are looked up in list_kj;
        /// any other code returns false. On a match, TJ_View.Set_XuanYong is called for the item
        /// before true is returned.
        /// </summary>
        public Boolean IsExists(ResourseInfo item)
        {
            Boolean flag = false;

            if (item.resType.Equals("T01,T001;"))
            {
                if (list_ja.Items != null && list_ja.Items.Count > 0)
                {
                    // The loop reads indexes 0 to Count-2 as LessonView entries and stops at the
                    // first match.
                    for (int i = 0; i < list_ja.Items.Count - 1; i++)
                    {
                        LessonView lv = list_ja.Items[i] as LessonView;
                        if (((ResourseInfo)lv.Tag).jjyResId.ToString().Trim() == item.resId)
                        {
                            flag = true;
                            TJ_View.Set_XuanYong(item);
                            break;
                        }
                    }
                }
                else
                {
                    flag = false;
                }
            }
            else
            {
                if (item.resType.Equals("T01,T002;") || item.resType.Equals("T01,T003;") || item.resType.Equals("T01,T004;"))
                {

                    if (list_kj.Items != null && list_kj.Items.Count > 0)
                    {
                        for (int i = 0; i < list_kj.Items.Count - 1; i++)
                        {
                            LessonView lv = list_kj.Items[i] as LessonView;
                            if (((ResourseInfo)lv.Tag).jjyResId.ToString().Trim() == item.resId)
                            {
                                flag = true;
                                TJ_View.Set_XuanYong(item);
                                break;
                            }
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Same lookup as IsExists, but keyed by the numeric resType: "2" searches list_ja, "1" and
        /// "4" search list_kj, and every other value searches list_sc. It uses the same index range
        /// and also calls TJ_View.Set_XuanYong on a match.
        /// </summary>
        public Boolean IsExists1(ResourseInfo item)
        {
            Boolean flag = false;

            if (item.resType.Equals("2"))
            {
                if (list_ja.Items != null && list_ja.Items.Count > 0)
                {
                    for (int i = 0; i < list_ja.Items.Count - 1; i++)
                    {
                        LessonView lv = list_ja.Items[i] as LessonView;
                        if (((ResourseInfo)lv.Tag).jjyResId.ToString().Trim() == item.resId)
                        {
                            flag = true;
                            TJ_View.Set_XuanYong(item);
                            break;
                        }
                    }
                }
                else
                {
                    flag = false;
                }
            }
            else
            {
                if (item.resType.Equals("1") || item.resType.Equals("4"))
                {

                    if (list_kj.Items != null && list_kj.Items.Count > 0)
                    {
                        for (int i = 0; i < list_kj.Items.Count - 1; i++)
                        {
                            LessonView lv = list_kj.Items[i] as LessonView;
                            if (((ResourseInfo)lv.Tag).jjyResId.ToString().Trim() == item.resId)
                            {
                                flag = true;
                                TJ_View.Set_XuanYong(item);
                                break;
                            }
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
                else
                {
                    if (list_sc.Items != null && list_sc.Items.Count > 0)
                    {
                        for (int i = 0; i < list_sc.Items.Count - 1; i++)
                        {
                            LessonView lv = list_sc.Items[i] as LessonView;
                            if (((ResourseInfo)lv.Tag).jjyResId.ToString().Trim() == item.resId)
                            {
                                flag = true;
                                TJ_View.Set_XuanYong(item);
                                break;
                            }
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Preview_Click(object sender, EventArgs e)
        {
            //取消listBoxRes选中状态
            WrapPanel_MouseLeftButtonDown(null, null);

            // RI is null when sender is not a ResourseInfo, and it is still passed on to the
            // viewer.
            ResourseInfo RI = sender as ResourseInfo;

            // cmbType's index picks one of four resource families and sets lessonFlag. ResFrom
            // then picks one of three cached lists: "1", "2", or anything else for the _3 list. A
            // missing or empty cache is refilled with loadList; otherwise Bind_TuiJian rebinds it.
            // The chosen list is handed to the viewer with the item, and an index outside 0 to 3
            // opens nothing.
            if (TJ_View.cmbType.SelectedIndex == 0)
            {
                TJ_View.lessonFlag = "JiaoAn";
                if (TJ_View.ResFrom == "1")
                {
                    if (TJ_View.JiaoAn_List == null || TJ_View.JiaoAn_List.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.JiaoAn_List;
                    openTJView(RI, resTJViewList);
                }
                else if (TJ_View.ResFrom == "2")
                {
                    if (TJ_View.JiaoAn_List_2 == null || TJ_View.JiaoAn_List_2.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.JiaoAn_List_2;
                    openTJView(RI, resTJViewList);
                }
                else
                {
                    if (TJ_View.JiaoAn_List_3 == null || TJ_View.JiaoAn_List_3.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.JiaoAn_List_3;
                    openTJView(RI, resTJViewList);
                }
            }
            if (TJ_View.cmbType.SelectedIndex == 1)
            {
                TJ_View.lessonFlag = "KeJian";
                if (TJ_View.ResFrom == "1")
                {
                    if (TJ_View.KeJian_List == null || TJ_View.KeJian_List.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.KeJian_List;
                    openTJView(RI, resTJViewList);
                }
                else if (TJ_View.ResFrom == "2")
                {
                    if (TJ_View.KeJian_List_2 == null || TJ_View.KeJian_List_2.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.KeJian_List_2;
                    openTJView(RI, resTJViewList);
                }
                else
                {
                    if (TJ_View.KeJian_List_3 == null || TJ_View.KeJian_List_3.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.KeJian_List_3;
                    openTJView(RI, resTJViewList);
                }
            }
            if (TJ_View.cmbType.SelectedIndex == 2)
            {
                TJ_View.lessonFlag = "SuCai";
                if (TJ_View.ResFrom == "1")
                {
                    if (TJ_View.SuCai_List == null || TJ_View.SuCai_List.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.SuCai_List;
                    openTJView(RI, resTJViewList);
                }
                else if (TJ_View.ResFrom == "2")
                {
                    if (TJ_View.SuCai_List_2 == null || TJ_View.SuCai_List_2.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.SuCai_List_2;
                    openTJView(RI, resTJViewList);
                }
                else
                {
                    if (TJ_View.SuCai_List_3 == null || TJ_View.SuCai_List_3.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.SuCai_List_3;
                    openTJView(RI, resTJViewList);
                }
            }
            // Index 3 follows the same pattern with the XiTi lists.
            if (TJ_View.cmbType.SelectedIndex == 3)
            {
                TJ_View.lessonFlag = "XiTi";
                if (TJ_View.ResFrom == "1")
                {
                    if (TJ_View.XiTi_List == null || TJ_View.XiTi_List.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.XiTi_List;
                    openTJView(RI, resTJViewList);
                }
                else if (TJ_View.ResFrom == "2")
                {
                    if (TJ_View.XiTi_List_2 == null || TJ_View.XiTi_List_2.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.XiTi_List_2;
                    openTJView(RI, resTJViewList);
                }
                else
                {
                    if (TJ_View.XiTi_List_3 == null || TJ_View.XiTi_List_3.Count <= 0)
                    {
                        TJ_View.loadList();
                    }
                    else
                    {
                        TJ_View.Bind_TuiJian();
                    }
                    resTJViewList = TJ_View.XiTi_List_3;
                    openTJView(RI, resTJViewList);
                }
            }

            // After the viewer closes, the selected markers in the recommended list are
            // recomputed. An empty string is passed because AfterItemsSource calls ToString on its
            // sender and would throw on null.
            AfterItemsSource("", null);
        }

        /// <summary>
        /// 推荐资源查看窗口
        /// </summary>
        public void openTJView(ResourseInfo res, ObservableCollection<ResourseInfo> resList)
        {
            // The viewer is kept in the frm field, owned by this window and shown modally, with
            // gridMask dimming the window until it closes.
            frm = new ResViewWindow(res, resList, this, "");
            frm.Owner = this;
            gridMask.Visibility = Visibility.Visible;
            frm.ShowDialog();
            gridMask.Visibility = Visibility.Hidden;
        }

        #endregion

        #region 链表1、2，监控LessonListItem是否有改变，从而判断是否显示备课资源列表
        /// <summary>
        /// 选用成功后，将页面推荐资源选用按钮状态改变---最好的办法是监听链表，当发生改变时做出相应动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AfterItemsSource(object sender, EventArgs e)
        {
            // sender must not be null because ToString is called on it.
            string a = sender.ToString();
            // For list_ja, each entry before the last is read as a LessonView, and its resource is
            // passed to TJ_View.Set_XuanYong_2 with an empty code. When the list has at most one
            // item, null is passed with code "2" instead. list_kj below does the same with code
            // "1", matching the numeric types IsExists1 uses for those lists.
            if (list_ja.Items.Count - 1 > 0)
            {
                for (int i = 0; i < list_ja.Items.Count - 1; i++)
                {
                    LessonView lv = list_ja.Items[i] as LessonView;
                    TJ_View.Set_XuanYong_2(lv.Tag as ResourseInfo, "");
                }
            }
            else
            {
                TJ_View.Set_XuanYong_2(null, "2");
            }
            if (list_kj.Items.Count - 1 > 0)
            {
                for (int i = 0; i < list_kj.Items.Count - 1; i++)
                {
                    LessonView lv = list_kj.Items[i] as LessonView;
                    TJ_View.Set_XuanYong_2(lv.Tag as ResourseInfo, "");
                }
            }
            else
            {
                TJ_View.Set_XuanYong_2(null, "1");
            }
            // Bind_TuiJian rebinds the recommended list once, after all markers are set.
            TJ_View.Bind_TuiJian();
        }
        #endregion
        #endregion

        #region 从service 拷贝的接口
        /// <summary>
        /// 修改备课包名称
        /// </summary>
        private void tbPackName_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter commits the new name and Escape abandons it; other keys are ignored.
            if (e.Key == Key.Return)
            {
                TextBox tb = sender as TextBox;
                if (tb.Text.ToString() == "")
                {
                    // packNameOpen lets the LostFocus that follows this empty-name alert skip its
                    // own alert once, so the user sees a single message.
                    packNameOpen = true;
                    Alert.Show("课时包名称不能为空，请重试！", this);
                    return;
                }
                else
                {
                    tb.Visibility = System.Windows.Visibility.Hidden;
                    // The box is hidden before the rename, and the label changes only when the
                    // server accepts the name. The matching TextBlock is found by comparing Tags
                    // with the box's Tag. It gets the name shortened by FormatStrLength with 13,
                    // and the full name as its tooltip.
                    if (RenamePackage(tb.Text))
                    {
                        List<System.Windows.Controls.TextBlock> textBlockList = this.GetChildObjects<System.Windows.Controls.TextBlock>(this.package_name, "txPackName");
                        foreach (TextBlock tbk in textBlockList) {
                            if (tbk.Tag.ToString() == tb.Tag.ToString()) {
                                tbk.Text = FormatStrLength(tb.Text, 13);
                                tbk.ToolTip = tb.Text;
                                break;
                            }
                        }
                    }
                    // The delete icon with the same Tag is shown again whether or not the rename
                    // succeeded.
                    List<ImageButton> imageBtnList = this.GetChildObjects<ImageButton>(this.package_name, "imgDelete");
                    foreach (ImageButton imgDel in imageBtnList) {
                        if (imgDel.Tag.ToString() == tb.Tag.ToString()) {
                            imgDel.Visibility = Visibility.Visible;
                            break;
                        }
                    }
                }
            }
            if (e.Key == Key.Escape)
            {
                // Escape hides the box and restores the delete icon without contacting the server.
                TextBox tb = sender as TextBox;
                tb.Visibility = System.Windows.Visibility.Hidden;
                List<ImageButton> imageBtnList = this.GetChildObjects<ImageButton>(this.package_name, "imgDelete");
                foreach (ImageButton imgDel in imageBtnList) {
                    if (imgDel.Tag.ToString() == tb.Tag.ToString()) {
                        imgDel.Visibility = Visibility.Visible;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Renames the selected package on the server. On success it updates both the selected
        /// record and its entry in packageList, which are matched by resId. A "01" or empty reply,
        /// or any code other than 200, shows an alert through the Dispatcher and returns false.
        /// When no entry matches, it returns false without an alert.
        /// </summary>
        private bool RenamePackage(string newName) {
            ResourseInfo pack_info = package_name.SelectedItem as ResourseInfo;
            foreach (ResourseInfo item in packageList) {
                if (item.resId == pack_info.resId) {
                    ServerHelper helper = new ServerHelper();
                    string html = "";
                    // The body is a form string of packageId, packageName and userAccount, for
                    // example packageId=12&packageName=New&userAccount=u1.
                    html = html + "packageId=" + item.resId;
                    html = html + "&packageName=" + newName;
                    html = html + "&userAccount=" + LoginInfo.userInfo["userAccount"].ToString();
                    html = helper.PostData_test(ServerConfig.SERVER_EditPackage, html);
                    if (html == "01" || string.IsNullOrEmpty(html))
                    {
                        Dispatcher.Invoke(new Action(() => { mycontrol.Alert.Show("重命名备课包失败，请重试！", this); }));
                        return false;
                    }
                    dynamic data = JsonConvert.DeserializeObject(html);
                    var legResult = JObject.Parse(html);
                    string entityResult = legResult["code"].ToString();
                    if ("200".Equals(entityResult.Trim()))
                    {
                        pack_info.resName = newName;
                        pack_info.toopTip = newName;
                        item.resName = newName;
                        item.toopTip = newName;
                        return true;
                    }
                    Dispatcher.Invoke(new Action(() => { mycontrol.Alert.Show("重命名备课包失败，请重试！", this); }));
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Losing focus commits the name just as Enter does. An empty name shows an alert unless
        /// packNameOpen says the Enter handler has just shown one; in that case the flag is cleared
        /// and nothing else happens.
        /// </summary>
        private void tbPackName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb.Text.ToString() == "")
            {
                if (packNameOpen)
                {
                    packNameOpen = false;
                    return;
                }
                mycontrol.Alert.Show("课时包名称不能为空，请重试！", this);
            }
            else
            {
                // Same rename and label update as the Enter path.
                tb.Visibility = System.Windows.Visibility.Hidden;
                if (RenamePackage(tb.Text))
                {
                    List<System.Windows.Controls.TextBlock> textBlockList = this.GetChildObjects<System.Windows.Controls.TextBlock>(this.package_name, "txPackName");
                    foreach (TextBlock tbk in textBlockList) {
                        if (tbk.Tag.ToString() == tb.Tag.ToString()) {
                            tbk.Text = FormatStrLength(tb.Text, 13);
                            tbk.ToolTip = tb.Text;
                            break;
                        }
                    }
                }
                // Unlike the Enter path, this path restores the delete, download and share icons,
                // each matched by Tag.
                List<ImageButton> imageBtnList = this.GetChildObjects<ImageButton>(this.package_name, "imgDelete");
                foreach (ImageButton imgDel in imageBtnList) {
                    if (imgDel.Tag.ToString() == tb.Tag.ToString()) {
                        imgDel.Visibility = Visibility.Visible;
                        break;
                    }
                }
                imageBtnList = this.GetChildObjects<ImageButton>(this.package_name, "imgDown");
                foreach (ImageButton imgDown in imageBtnList) {
                    if (imgDown.Tag.ToString() == tb.Tag.ToString()) {
                        imgDown.Visibility = Visibility.Visible;
                        break;
                    }
                }
                imageBtnList = this.GetChildObjects<ImageButton>(this.package_name, "imgShare");
                foreach (ImageButton item in imageBtnList) {
                    if (item.Tag.ToString() == tb.Tag.ToString()) {
                        item.Visibility = Visibility.Visible;
                        break;
                    }
                }
            }
        }

        #endregion
        #endregion
    }
}
