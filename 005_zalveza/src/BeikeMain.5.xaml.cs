/*
 * Runs the window's background jobs for resources, each a BackgroundWorker pair: DoWork calls the
 * servers off the UI thread and passes a result object to RunWorkerCompleted, which updates lists,
 * buttons and the loading overlay. One job uploads a local file to the school's cloud host and
 * then posts an upload record. Others delete a single resource or a whole lesson package, and one
 * downloads a file with progress and opens it. A downloaded Office or WPS document goes into
 * OpenList next to a backup copy; closedOfficeDocument later compares the two and re-uploads
 * changed files through upload, which replaces the old package entry. The shared deleteResInfo
 * field carries the re-uploaded item to task_Completed, which rebinds its list.
 */
using zalveza.beike;
using zalveza.mycontrol;
using zalveza.PublicClass;
using bbtPublic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using Word=Microsoft.Office.Interop.Word;
using System.Collections;
using System.ComponentModel;
using System.Windows.Threading;
using open189_sign.v1;

namespace zalveza
{
    public partial class BeikeMain : Window
    {
        #region 云主机上传
            /// <summary>
            /// 开始异步上传至云主机并记录
            /// </summary>
            private void uploadCloudhostWorker_DoWork(object sender, DoWorkEventArgs e) {
                // Result starts as false so that every early return reports failure to the
                // completion handler. That covers a failed host lookup, a missing file, a rejected
                // log and a caught exception. Only an accepted upload record at the end sets it to
                // true.
                e.Result = false;
                // Each worker opens a log named by the current date, so entries from one day share
                // a file.
                LogText errlog = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                try {
                    ResInfo ri = e.Argument as ResInfo;
                    byte[] _fdata = null;
                    string url_str = "";
                    string scIp = "";

                    ServerHelper helper = new ServerHelper();
                    StringBuilder builder = new StringBuilder();

                    // The first request asks the selectPort service which cloud host serves the
                    // school identified by custId.
                    builder.Append("scSchoolId=" + LoginInfo.userInfo["custId"].ToString());
                    string response = helper.PostData_test(ServerConfig.SERVER_selectPort_URL, builder.ToString());
                    // The helper's reply "01" is treated as a transport failure and ends the work
                    // before any file is read.
                    if (response == "01") {
                        errlog.LogWriter("获取云主机失败，接口异常", false);
                        return;
                    }
                    object userjson = JsonConvert.DeserializeObject(response);
                    JObject userRes = JObject.Parse(response);
                    string resultCode = userRes["code"].ToString();
                    if ("200".Equals(resultCode.Trim()))
                    {
                        JObject obj = (JObject)userRes["result"];
                        scIp = obj["scIp"].ToString();
                        url_str = "http://" + obj["scIp"].ToString() + ":" + obj["scPort"].ToString() + "/scClientInter/scUpload/UploadFile.action";
                    }
                    else {
                        errlog.LogWriter("获取云主机失败，返回： code:" + resultCode + ", msg:" + userRes["msg"].ToString(), false);
                        return;
                    }
                    HttpUploader uploader = new HttpUploader();
                    FileInfo _fobj = new FileInfo(ri.localPath);
                    // A missing local file ends the work before anything is sent. Result stays
                    // false and no upload record is posted.
                    if (!_fobj.Exists) {
                        errlog.LogWriter(ri.localPath + " 文件不存在", false);
                        _fdata = null;
                        return;
                    }
                    // The file is opened with FileShare.ReadWrite, so it can be read while another
                    // program still has it open for writing.
                    FileStream _fstream = new FileStream(ri.localPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                    // 定义请求的contentType
                    string _contenttype = "application/octet-stream";

                    // 读取源文件到本地字节数组
                    byte[] _bs = new byte[_fstream.Length];
                    // The whole file is read into one buffer sized to the stream length. That
                    // buffer becomes the body of the Filedata part below.
                    _fstream.Read(_bs, 0, (int)_fstream.Length);

                    // An empty resourceType defaults to "1". The default is written back onto the
                    // ResInfo passed in, so the caller's object changes as well.
                    if (String.IsNullOrEmpty(ri.resourceType))
                    {
                        ri.resourceType = "1";
                    }

                    // 生成HttpUploader对象上传
                    HttpUploader uploadClient = new HttpUploader();
                    ArrayList _fd = new ArrayList();
                    // Course and user values are read from LoginInfo before the form is built, so
                    // login and course data must already be loaded when this worker starts.
                    string versionId = LoginInfo.CourseInfo["versionId"].ToString();
                    string gradeId = LoginInfo.CourseInfo["gradeId"].ToString();
                    string courseId = LoginInfo.CourseInfo["courseId"].ToString();
                    string userName = LoginInfo.userInfo["userName"].ToString();
                    string userAccount = LoginInfo.userInfo["userAccount"].ToString();
                    string custId = LoginInfo.userInfo["custId"].ToString();
                    string userid = LoginInfo.userInfo["userId"].ToString();
                    string provinceCode = LoginInfo.userInfo["proviceCode"].ToString();
                    string cityCode = LoginInfo.userInfo["cityCode"].ToString();
                    string countryCode = LoginInfo.userInfo["countryCode"].ToString();
                    _fd.Add(uploadClient.CreateFieldData("versionId", versionId));
                    _fd.Add(uploadClient.CreateFieldData("gradeId", gradeId));
                    _fd.Add(uploadClient.CreateFieldData("coursesId", courseId));
                    _fd.Add(uploadClient.CreateFieldData("userName", userName));
                    _fd.Add(uploadClient.CreateFieldData("userAccount", userAccount));
                    _fd.Add(uploadClient.CreateFieldData("custId", custId));
                    _fd.Add(uploadClient.CreateFieldData("parentId", BBTPublic.parentId));
                    _fd.Add(uploadClient.CreateFieldData("isPublic", "1"));
                    _fd.Add(uploadClient.CreateFieldData("resourceType", ri.resourceType));
                    _fd.Add(uploadClient.CreateFieldData("userId", userid));
                    _fd.Add(uploadClient.CreateFieldData("provinceCode", provinceCode));
                    _fd.Add(uploadClient.CreateFieldData("cityCode", cityCode));
                    _fd.Add(uploadClient.CreateFieldData("countryCode", countryCode));
                    _fd.Add(uploadClient.CreateFieldData("AppId", BBTPublic.APPID));
                    _fd.Add(uploadClient.CreateFieldData("Source", BBTPublic.APPID_Type));
                    //天翼校园开放平台签名参数
                    var sPs = new System.Collections.Generic.SortedDictionary<string, string>();
                    sPs.Add("fileName", ri.fileName);
                    var signature = Utility.DoSignature(sPs, BBTPublic.appSecret);
                    _fd.Add(uploadClient.CreateFieldData("ciphertext", signature));
                    // The file itself is added last, as the Filedata part, with the original file
                    // name and an octet-stream content type.
                    _fd.Add(uploadClient.CreateFieldData("Filedata", ri.fileName, _contenttype, _bs));

                    // JoinBytes turns the field list into one request body. UploadData returns a
                    // success flag and hands the server's reply bytes back through _fdata.
                    byte[] dataFrame = uploadClient.JoinBytes(_fd); //上传的数据
                    bool b = uploadClient.UploadData(url_str, dataFrame, out _fdata);
                    // The builder is reused for the second request. It is rebuilt from scratch
                    // with school, resource, user and host fields, whatever the upload outcome, so
                    // a failed upload is recorded too.
                    builder.Clear();
                    builder.Append("schoolId=" + LoginInfo.userInfo["custId"].ToString());
                    builder.Append("&schoolName=" + LoginInfo.userInfo["custName"].ToString());
                    builder.Append("&resourceId=" + ri.fileKey);
                    builder.Append("&resourceName=" + ri.fileName);
                    builder.Append("&userAcount=" + LoginInfo.UserId);
                    builder.Append("&userName=" + LoginInfo.UserName);
                    builder.Append("&scIp=" + scIp);
                    // flag=1 is sent only when the upload call succeeded and its JSON reply has
                    // code "200". A transport failure and a non-200 code both send flag=0 and
                    // write a log line.
                    if (b)
                    {
                        string jsonStr = Encoding.UTF8.GetString(_fdata);
                        JObject jo = JObject.Parse(jsonStr);
                        string code = jo["code"].ToString();
                        if (code == "200")
                        {
                            builder.Append("&flag=1");
                        }
                        else {
                            builder.Append("&flag=0");
                            errlog.LogWriter("上传云主机（"+ scIp + "）失败，返回： code:" + code + ", msg:" + jo["msg"].ToString(), false);
                        }
                    }
                    else {
                        builder.Append("&flag=0");
                        errlog.LogWriter("上传云主机（" + scIp + "）失败", false);
                    }
                    // The upload record goes to the addResourceLog service. Result follows whether
                    // this record is accepted ("200"), not the flag value sent inside it.
                    response = helper.PostData_test(ServerConfig.SERVER_addResourceLog_URL, builder.ToString());
                    if (response == "01") {
                        errlog.LogWriter("提交云主机上传记录失败，接口异常", false);
                        return;
                    }
                    object userjson2 = JsonConvert.DeserializeObject(response);
                    JObject userRes2 = JObject.Parse(response);
                    string resultCode2 = userRes2["code"].ToString();
                    if ("200".Equals(resultCode2.Trim()))
                    {
                        e.Result = true;
                    }
                    else {
                        errlog.LogWriter("提交云主机上传记录失败，返回：" + userRes2["msg"].ToString(), false);
                    }
                }
                catch (Exception ex) {
                    // Any exception, including a missing LoginInfo value or malformed JSON, is
                    // logged here and leaves Result false.
                    errlog.ErrWriter(ex, "上传云主机发生异常");
                }
            }
            
            private void uploadCloudhostWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
                bool b = (bool)e.Result;
                LogText errlog = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                if (b) {
                }
            }
        #endregion

        #region delWork

        private void delWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Deletion runs in two steps. parentId identifies the resource in the user's library
            // and is removed first; fileKey identifies its entry in the package and is removed
            // only after the first step succeeds.
            ResInfo item = e.Argument as ResInfo;
            ServerHelper helper = new ServerHelper();
            string result = "";
            Json object2 = new Json();
            // StreamingNo and TimeStamp are taken from the clock and wrap the Params object in the
            // request envelope, together with AppId and Source.
            object2["StreamingNo"] = DateTime.Now.ToString("yyyyMMddhhmmss");
            object2["TimeStamp"] = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");

            Json object1 = new Json();
            object1["userId"] = LoginInfo.userInfo["userId"].ToString();
            object1["userAccount"] = LoginInfo.userInfo["userAccount"].ToString();
            object1["resId"] = item.parentId;
            // resourceType is mapped to the code string the delete service expects. "1", "2" and
            // "4" each have their own code; any other value, including null, gets the last one.
            if (item.resourceType == "1")
            {
                object1["resourceType"] = "T01,T002;";
            }
            else if (item.resourceType == "2")
            {
                object1["resourceType"] = "T01,T001;";
            }
            else if (item.resourceType == "4")
            {
                object1["resourceType"] = "T01,T004;";
            }
            else
            {
                object1["resourceType"] = "T01,T003;";
            }
            object2.Add("Params", object1);
            object2["AppId"] = BBTPublic.APPID_2;
            object2["Source"] = BBTPublic.APPID_Type;
            // PostData sends the Json envelope. A reply of "01" or an empty reply makes the result
            // "N" without parsing.
            string response = helper.PostData(ServerConfig.SERVER_DEL_MYRES_URL, object2);
            if (response == "01" || String.IsNullOrEmpty(response))
            {
                result = "N";
            }
            else
            {
                object userjson1 = JsonConvert.DeserializeObject(response);
                JObject userRes1 = JObject.Parse(response);

                // This service reports success as Status "0", unlike the package services, which
                // use code "200".
                string resultCode = userRes1["Status"].ToString();
                if (resultCode.Trim() == "0")
                {
                    string url=ServerConfig.DelPackRes_URL;
                    StringBuilder builder = new StringBuilder();
                    builder.Append("packageResId=" + item.fileKey);
                    // The package entry is removed by fileKey through a form-encoded post to
                    // DelPackRes_URL.
                    response = helper.PostData_test(url, builder.ToString());

                    if (response == "01" || String.IsNullOrEmpty(response))
                    {
                        result = "N";
                    }
                    else
                    {
                        object userjson = JsonConvert.DeserializeObject(response);
                        JObject userRes = JObject.Parse(response);

                        resultCode = userRes["code"].ToString();
                        if ("200".Equals(resultCode.Trim()))
                        {
                            // On success the result carries the item's resourceType, so the
                            // completion handler knows which list to rebind.
                            result = item.resourceType;
                            // The recommendation mark for this resource is cleared.
                            TJ_View.Cance_XuanYong(item.parentId, item.resourceType);
                            // 开启线程发送资源访问记录
                            Delegate_Resources_Action d_Add = new Delegate_Resources_Action(FunctionStatistic.Resources_Action);
                            // A statistics record is sent through BeginInvoke with no callback, so
                            // DoWork does not wait for it.
                            d_Add.BeginInvoke(item.parentId, item.fileName, item.resourceType, item.fileSize, item.fileExt, "0", "0008", "1", "FC_0036", null, null);
                        }
                        else
                        {
                            result = "N";
                        }
                    }
                }
                else
                {
                    result = "N";
                }
            }
            // Result is always either "N" or the item's resourceType. Exceptions from parsing are
            // not caught here, so BackgroundWorker hands them to the completion handler as
            // e.Error.
            e.Result = result;
        }

        private void delWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker error (e.g. a malformed reply) is a failure like "N".
            string result = e.Error == null ? e.Result as string : "N";
            if (result != "N")
            {
                // Types "4" and "3" both rebind list "1". For example, a result of "3" calls
                // Bind_Data("1"), while "2" passes through unchanged.
                if (result == "4" || result == "3")
                {
                    result = "1";
                }
                Bind_Data(result);
                // The save button shows when any of the three lists holds more than one item. For
                // example, two items in list_kj show it, while one item in each list collapses it.
                if ((list_ja.Items.Count > 1 || list_kj.Items.Count > 1) || list_sc.Items.Count > 1)
                {
                    btnSavePackRes.Visibility = Visibility.Visible;
                }
                else {
                    btnSavePackRes.Visibility = Visibility.Collapsed;
                }
                loading.Hide();
            }
            else
            {
                // The loading overlay is hidden on both paths. On failure a message box asks the
                // user to retry.
                loading.Hide();
                MsgBoxEx mb = new MsgBoxEx(1, "请求异常，请重试!");
                mb.Show();
            }
        }

        #region downWork

        private void downWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress bar is hidden even after a cancel.
            g_pb.Visibility = Visibility.Hidden;
            // A cancelled run skips everything, and e.Result is not read. DoWork has already
            // deleted the partial file in that case.
            if (!e.Cancelled)
            {
                ResInfo result = e.Result as ResInfo;
                try
                {
                    // IsDownload is set by DoWork. When it is false, the stored errorMsg is shown
                    // instead of opening the file.
                    if (result.IsDownload)
                    {
                        Delegate_Resources_Action d_Add = new Delegate_Resources_Action(FunctionStatistic.Resources_Action);
                        // A statistics record for the download is sent without waiting, before the
                        // file is opened.
                        d_Add.BeginInvoke(result.fileKey, result.fileName, result.resourceType, result.fileSize, result.fileExt, "0", "0002", "1", "FC_0033", null, null);
                        // Nine extensions are compared case-insensitively: Word, PowerPoint and
                        // Excel formats plus wps, dps and et. Only these files are opened through
                        // a chosen executable and tracked in OpenList.
                        if (result.fileExt.ToLower().Equals("doc") || result.fileExt.ToLower().Equals("docx") ||
                            result.fileExt.ToLower().Equals("ppt") || result.fileExt.ToLower().Equals("pptx") ||
                            result.fileExt.ToLower().Equals("xls") || result.fileExt.ToLower().Equals("xlsx") ||
                            result.fileExt.ToLower().Equals("wps") || result.fileExt.ToLower().Equals("dps") ||
                            result.fileExt.ToLower().Equals("et"))
                        {
                            string exe = "";
                            if (result.fileExt.ToLower().Equals("wps") || result.fileExt.ToLower().Equals("dps") ||
                                result.fileExt.ToLower().Equals("et"))
                            {
                                // WPS formats pick a program only when GetOffice returns a
                                // non-empty value. With WpsVersion set the single wpsoffice.exe is
                                // used; otherwise the program for that file type is used. Without
                                // one, exe stays "".
                                if (SystemVersion.GetOffice() != "")
                                {
                                    if (BBTPublic.WpsVersion != "")
                                    {
                                        exe = BBTPublic.WpsPath + "wpsoffice.exe";
                                    }
                                    else
                                    {
                                        if (result.fileExt.ToLower().Equals("wps"))
                                        {
                                            exe = BBTPublic.WpsPath + "wps.exe";
                                        }
                                        else if (result.fileExt.ToLower().Equals("dps"))
                                        {
                                            exe = BBTPublic.WpsPath + "wpp.exe";
                                        }
                                        else
                                        {
                                            exe = BBTPublic.WpsPath + "et.exe";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // getOfficeVersion serves as the folder prefix for the Office
                                // executable unless it returns the "not installed" text. xls and
                                // xlsx fall through to EXCEL.EXE.
                                if (SystemVersion.getOfficeVersion() != "未安装Office")
                                {
                                    if (result.fileExt.ToLower().Equals("doc") || result.fileExt.ToLower().Equals("docx"))
                                    {
                                        exe = SystemVersion.getOfficeVersion() + "WINWORD.EXE";
                                    }
                                    else if (result.fileExt.ToLower().Equals("ppt") || result.fileExt.ToLower().Equals("pptx"))
                                    {
                                        exe = SystemVersion.getOfficeVersion() + "POWERPNT.EXE";
                                    }
                                    else
                                    {
                                        exe = SystemVersion.getOfficeVersion() + "EXCEL.EXE";
                                    }
                                }
                            }
                            // With no executable found, the quoted path is started through the
                            // shell, so the system's associated program opens it.
                            if (exe != "")
                            {
                                Process.Start(exe, "\"" + result.localPath + "\"");
                            }
                            else
                            {
                                Process.Start(new ProcessStartInfo("\"" + result.localPath + "\""));
                            }

                            // The opened document is tracked so closedOfficeDocument can later
                            // compare it with its backup. The close-document button is enabled
                            // once there is something to check.
                            OpenList.Add(result);
                            if (!closeDocument.IsEnabled)
                            {
                                closeDocument.IsEnabled = true;
                            }

                        }
                        else
                        {
                            // Any other extension is opened through its shell association and is
                            // not tracked.
                            Process.Start(new ProcessStartInfo(result.localPath));
                        }
                    }
                    else
                    {
                        Alert.Show(result.errorMsg, this);
                    }
                }
                catch (Exception ex)
                {
                    // Failures while starting a process are logged and shown to the user; the
                    // completion handler does not rethrow.
                    LogText errlog = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    errlog.ErrWriter(ex);
                    Alert.Show(ex.Message, this);
                }
            }
        }

        private void downWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is a dictionary with the keys resInfo, DownloadUrl and LocalPath. The
            // backup copy below uses item.localPath, so LocalPath is expected to name the same
            // file.
            Dictionary<string, object> args = (Dictionary<string, object>)e.Argument;
            ResInfo item = args["resInfo"] as ResInfo;
            BackgroundWorker worker = sender as BackgroundWorker;
            try
            {
                HttpWebResponse webpose = null;
                Stream netStream = null;
                FileStream diskStream = null;
                try
                {
                    Uri uri = new Uri(args["DownloadUrl"].ToString());
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                    request.Method = "GET";
                    // The request times out after 30000 ms.
                    request.Timeout = 30000;
                    request.ContentType = "application/x-www-form-urlencoded";
                    // Expect100Continue is a static ServicePointManager setting, so it applies to
                    // every later request in the process.
                    ServicePointManager.Expect100Continue = false; //预提交方式
                    webpose = (HttpWebResponse)request.GetResponse();
                    netStream = webpose.GetResponseStream();
                    // FileMode.Create overwrites an earlier download at the same path.
                    diskStream = new FileStream(args["LocalPath"].ToString(), FileMode.Create, FileAccess.Write);

                    // ContentLength sets the total for progress. Percent is bytes so far divided
                    // by the total, times 100; for example, 512 KB of 2048 KB reports 25.
                    long total = webpose.ContentLength;
                    int n = 0;
                    double cstatus = 0;
                    double tstatus = total;
                    string tStr = FmtFileSize(tstatus);
                    string cStr = "已下载:0/" + tStr;
                    worker.ReportProgress(0, "已下载:0/" + tStr);
                    int progress = 0;
                    // The response is read in 1 KB chunks, and progress is reported after each
                    // chunk.
                    byte[] b = new byte[1024];
                    while ((n = netStream.Read(b, 0, b.Length)) > 0)
                    {
                        // Cancellation is checked once per chunk. The streams are closed before
                        // the partial file is deleted, because an open handle would block the
                        // deletion.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            netStream.Close();
                            webpose.Close();
                            diskStream.Close();
                            try
                            {
                                FileInfo fileinfo = new FileInfo(args["LocalPath"].ToString());
                                if (fileinfo.Exists)
                                {
                                    fileinfo.Delete();
                                }
                            }
                            catch (Exception ex)
                            {
                                LogText errlog = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                                errlog.ErrWriter(ex);
                                string errorMsg = ex.Message;
                                //删除本地文件异常
                                item.IsDownload = false;
                                item.errorMsg = ex.Message;
                            }
                            // Returning here skips the backup copy and leaves e.Result unset; the
                            // completion handler does not read it when Cancel is true.
                            return;
                        }
                        cstatus += n;
                        diskStream.Write(b, 0, n);
                        progress = (int)(cstatus / tstatus * 100);
                        cStr = FmtFileSize(cstatus) + "/" + tStr;
                        worker.ReportProgress(progress, cStr);
                    }

                    netStream.Close();
                    webpose.Close();
                    diskStream.Close();
                    // IsDownload becomes true only after the loop reaches the end of the stream.
                    item.IsDownload = true;
                }
                catch (Exception ex)
                {
                    // A failed download still releases its response and streams, so the file is
                    // not left locked.
                    if (diskStream != null)
                        diskStream.Close();
                    if (netStream != null)
                        netStream.Close();
                    if (webpose != null)
                        webpose.Close();
                    // The download error is logged and stored on the item so the completion
                    // handler can show it.
                    LogText errlog = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    errlog.ErrWriter(ex);
                    string errorMsg = ex.Message;
                    item.IsDownload = false;
                    item.errorMsg = ex.Message;
                }
                //备份下载的文件，关闭后比较打开的文件是否有修改
                System.IO.File.Copy(item.localPath,item.localPath_bak,true);
                // When DoWork finishes without a cancel, Result is always the ResInfo item,
                // whether or not the download succeeded.
                e.Result = item;
            }
            catch (Exception ex)
            {
                LogText errlog = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                errlog.ErrWriter(ex);
                item.IsDownload = false;
                item.errorMsg = ex.Message;
                e.Result = item;
            }
        }

        private void downWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises ProgressChanged on the thread that started it, so the
            // progress bar is set directly.
            g_pb.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Divides by 1024 until the value drops below 1024 and advances the unit once per
        /// division, then rounds to two decimals. For example, 1536 gives 1.5KB and 5242880 gives
        /// 5MB.
        /// </summary>
        private string FmtFileSize(double size)
        {
            string[] units = new string[] { "B", "KB", "MB", "GB", "TB", "PB" };
            double mod = 1024.0;
            int i = 0;
            while (size >= mod)
            {
                size /= mod;
                i++;
            }
            return Math.Round(size, 2) + units[i];
        }

        #endregion

        #region delPackWork

        private void delPackageWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dictionary<string, object> args = (Dictionary<string, object>)e.Argument;
            // The argument dictionary must hold the package under the key ResourseInfo; its resId
            // identifies the package on the server.
            zalveza.PublicClass.ResourseInfo resInfo = args["ResourseInfo"] as zalveza.PublicClass.ResourseInfo;
            // The whole body runs through Dispatcher.Invoke on the window's thread because it
            // reads the list controls. The worker thread waits until it finishes, so the server
            // calls also run on the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The message of an earlier attempt is cleared; a failed resource delete
                    // below keeps the package (and its message) instead of deleting it anyway.
                    resInfo.errorMsg = "";
                    // Each item is expected to be a LessonView with a ResourseInfo in its Tag. The
                    // loop stops before the last item of the list, and the first failed
                    // Delete_ResInfo ends it with a message.
                    for (int i = 0; i < list_ja.Items.Count - 1; i++)
                    {
                        LessonView lessonView = list_ja.Items[i] as LessonView;
                        ResourseInfo ri = lessonView.Tag as ResourseInfo;
                        if (!Delete_ResInfo(ri))
                        {
                            resInfo.errorMsg = "删除教案失败，请重试！";
                            break;
                        }
                    }

                    // Courseware items are handled the same way, after the lesson plans.
                    for (int i = 0; i < list_kj.Items.Count - 1; i++)
                    {
                        LessonView lessonView = list_kj.Items[i] as LessonView;
                        ResourseInfo ri = lessonView.Tag as ResourseInfo;
                        if (!Delete_ResInfo(ri))
                        {
                            resInfo.errorMsg = "删除课件失败，请重试！";
                            break;
                        }
                    }
                    // Any failed item delete returns with the package kept, and the completion
                    // handler shows the message.
                    if (resInfo.errorMsg != "")
                    {
                        e.Result = resInfo;
                        return;
                    }

                    ServerHelper helper = new ServerHelper();
                    StringBuilder builder = new StringBuilder();
                    builder.Append("packageId=" + resInfo.resId);
                    // Once every item delete has succeeded, the package itself is deleted. "01" or
                    // an empty reply becomes a timeout message.
                    string response = helper.PostData_test(ServerConfig.SERVER_DelPackage, builder.ToString());
                    if (response == "01" || String.IsNullOrEmpty(response))
                    {
                        resInfo.errorMsg = "删除备课包超时，请重试！";
                    }
                    else
                    {
                        object userjson = JsonConvert.DeserializeObject(response);
                        JObject userRes = JObject.Parse(response);

                        string resultCode = userRes["code"].ToString();
                        if (!"200".Equals(resultCode.Trim()))
                        {
                            resInfo.errorMsg = "删除备课包失败，请重试！";
                        }
                        else
                        {
                            // Success leaves errorMsg empty, which is what the completion handler
                            // checks for.
                            resInfo.errorMsg = "";
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogText errlog = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    errlog.ErrWriter(ex);
                    // An exception's message becomes the error shown to the user.
                    resInfo.errorMsg = ex.Message;
                    e.Result = resInfo;
                }
                e.Result = resInfo;
            }));
        }



        private void delPackageWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress values go straight to the shared g_pb bar.
            g_pb.Value = e.ProgressPercentage;
        }

        private void delPackageWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The loading overlay is hidden before the result is checked, so it closes on every
            // path.
            loading.Hide();
            if (!e.Cancelled)
            {
                zalveza.PublicClass.ResourseInfo result = e.Result as zalveza.PublicClass.ResourseInfo;
                if (result.errorMsg == null || result.errorMsg == "")
                {
                    // The three lists are unbound and replaced by their empty-state tips before
                    // the package is removed.
                    list_ja.ItemsSource = null;
                    list_kj.ItemsSource = null;
                    list_sc.ItemsSource = null;
                    list_ja.Visibility = Visibility.Collapsed;
                    tips_ja.Visibility = Visibility.Visible;
                    list_kj.Visibility = Visibility.Collapsed;
                    tips_kj.Visibility = Visibility.Visible;
                    list_sc.Visibility = Visibility.Collapsed;
                    tips_sc.Visibility = Visibility.Visible;
                    // The index is taken before Remove so the next selection can stay in place.
                    // For example, removing index 2 of 4 selects the new index 2, while removing
                    // index 3 of 4 selects index 2.
                    int index = packageList.IndexOf(result);
                    packageList.Remove(result);
                    // With no packages left, the empty state is shown. Users who have the
                    // LearnersDong item also get the dx list hidden and dpRightOther shown.
                    if (package_name.Items.Count <= 0)
                    {
                        list_ja.Visibility = Visibility.Collapsed;
                        tips_ja.Visibility = Visibility.Visible;
                        list_kj.Visibility = Visibility.Collapsed;
                        tips_kj.Visibility = Visibility.Visible;
                        list_sc.Visibility = Visibility.Collapsed;
                        tips_sc.Visibility = Visibility.Visible;
                        if (UserItemsClass.IsItemsHave(UserItemsClass.LearnersDong))
                        {
                            list_dx.Visibility = Visibility.Collapsed;
                            tips_dx.Visibility = Visibility.Visible;
                            dpRightOther.Visibility = Visibility.Visible;
                            dpRight.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            dpRight.Visibility = Visibility.Visible;
                        }
                        // Recommendation marks for types "2", "1" and "4" are cleared, and the
                        // recommendation view is rebound.
                        TJ_View.Set_XuanYong_2(null, "2");
                        TJ_View.Set_XuanYong_2(null, "1");
                        TJ_View.Set_XuanYong_2(null, "4");
                        TJ_View.Bind_TuiJian();
                        tbNoPack.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        if (index < packageList.Count)
                        {
                            package_name.SelectedIndex = index;
                        }
                        else
                        {
                            package_name.SelectedIndex = index - 1;
                        }
                    }
                }
                else
                {
                    // A failed delete keeps the package and shows the stored message.
                    MsgBoxEx mb = new MsgBoxEx(1, result.errorMsg);
                    mb.Show();
                }

            }
        }

        #endregion

        #endregion

        #region myWork

        private void closedOfficeDocument(object sender, EventArgs e)
        {
            // Each entry is compared by MD5 with the backup made after download. A differing hash
            // means the user saved changes, so the file is uploaded again.
            if (OpenList.Count > 0)
            {
                //打开文档有可能改变的情况下
                for (int i = 0; i < OpenList.Count; i++)
                {
                    string fileMD5 = OfficeHelper.GetFileMD5(OpenList[i].localPath);
                    string fileBakMD5 = OfficeHelper.GetFileMD5(OpenList[i].localPath_bak);
                    // An empty hash for the live file leaves the entry in OpenList for a later
                    // call.
                    if (fileMD5 != "")
                    {
                        if (fileMD5 != fileBakMD5)
                        {
                            //处理
                            // Each deferred upload keeps its own document; deleteResInfo is set
                            // when it runs, for task_Completed.
                            ResInfo changedRes = OpenList[i];
                            // The upload runs later through the dispatcher. deleteResInfo is set
                            // just before upload so task_Completed rebinds the list for that
                            // document.
                            DispatcherOperation op = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                deleteResInfo = changedRes;
                                upload(deleteResInfo);
                            }));
                            op.Completed += task_Completed;

                        }
                        // Once its hash was read, the entry is removed, whether or not it changed.
                        OpenList.Remove(OpenList[i]);
                    }
                    else
                    {
                        //还在关闭并保存中...
                    }
                    //关闭及修改后删除列表中文档
                }
            }
            else
            {
                // With nothing left to check, the close-document button is disabled.
                closeDocument.IsEnabled = false;
            }
        }

        private void task_Completed(object sender, EventArgs e)
        {
            // Rebinds the list of the resource type stored in deleteResInfo by the upload
            // operation.
            Bind_Data(deleteResInfo.resourceType);
        }

        /// <summary>
        /// Replaces a package resource with its edited file. It uploads the file, adds the new copy
        /// to the current package and deletes the old copy from the library and the package. It
        /// returns false when a checked step fails; a library Status other than "0" leaves it true
        /// and skips the package-entry delete.
        /// </summary>
        private bool upload(ResInfo item)
        {
            bool result = true;
            JObject resData = null;
            ResInfo userRes = new ResInfo();
            try
            {
                byte[] _fdata;
                // The file is uploaded under the name plus its lower-cased extension, for example
                // "Lesson.docx". The reply bytes arrive in _fdata.
                bool b = FileUploader.upload(item.localPath, item.fileName + "." + item.fileExt.ToLower().ToString(), item.resourceType, "1", out _fdata);
                string response = Encoding.UTF8.GetString(_fdata);
                if (b)
                {
                    //上传成功
                    JObject uploadRes = JObject.Parse(response);
                    // Fields from the upload reply describe the new copy and fill the
                    // add-to-package request below.
                    userRes.fileKey = uploadRes["resourceId"].ToString();
                    userRes.fileUrl = uploadRes["url"].ToString();
                    userRes.IconUrl = uploadRes["iconUrl"].ToString();
                    userRes.fileExt = uploadRes["extensionName"].ToString();
                    userRes.fileSize = uploadRes["size"].ToString();
                    userRes.fileName = uploadRes["resName"].ToString();

                    string url = ServerConfig.AddPackRes_URL;
                    StringBuilder builder = new StringBuilder();

                    // Removing the hyphens turns the 36-character GUID text into 32 hex
                    // characters. That value becomes the new packageResId.
                    string packResId = Guid.NewGuid().ToString().Replace("-", "");
                    builder.Append("packageId=" + BBTPublic.PackID);
                    builder.Append("&packageResId=" + packResId);
                    builder.Append("&jyyResId=" + userRes.fileKey);
                    builder.Append("&resName=" + userRes.fileName);
                    builder.Append("&resSize=" + userRes.fileSize);
                    builder.Append("&resType=" + item.resourceType);
                    builder.Append("&downloadUrl=" + userRes.fileUrl);
                    builder.Append("&extName=" + userRes.fileExt);
                    builder.Append("&icoUrl=" + userRes.IconUrl);
                    builder.Append("&userAccount=" + LoginInfo.UserId);
                    builder.Append("&resourceFrom=1");
                    ServerHelper helper = new ServerHelper();
                    response = helper.PostData_test(url, builder.ToString());
                    if (response == "01" || String.IsNullOrEmpty(response))
                    {
                        result = false;
                    }
                    else
                    {
                        object userjson = JsonConvert.DeserializeObject(response);
                        JObject userRes1 = JObject.Parse(response);

                        string resultCode = userRes1["code"].ToString();
                        if (!"200".Equals(resultCode.Trim()))
                        {
                            result = false;
                        }
                        else
                        {
                            ServerHelper helper1 = new ServerHelper();
                            Json object2 = new Json();
                            // This request uses the same envelope as delWorker, but sends
                            // resourceType as the raw value rather than the mapped code.
                            object2["StreamingNo"] = DateTime.Now.ToString("yyyyMMddhhmmss");
                            object2["TimeStamp"] = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");

                            Json object1 = new Json();
                            object1["userId"] = LoginInfo.userInfo["userId"].ToString();
                            object1["userAccount"] = LoginInfo.userInfo["userAccount"].ToString();
                            object1["resId"] = item.parentId;
                            object1["resourceType"] = item.resourceType;
                            object2.Add("Params", object1);
                            object2["AppId"] = BBTPublic.APPID_2;
                            object2["Source"] = BBTPublic.APPID_Type;
                            string response1 = helper1.PostData(ServerConfig.SERVER_DEL_MYRES_URL, object2);
                            userjson = JsonConvert.DeserializeObject(response1);
                            userRes1 = JObject.Parse(response1);

                            resultCode = userRes1["Status"].ToString();
                            if (resultCode.Trim() == "0")
                            {
                                string url2 = ServerConfig.DelPackRes_URL;
                                builder = new StringBuilder();
                                // The old package entry is removed by the old fileKey. A code
                                // other than "200" makes the result false.
                                builder.Append("packageResId=" + item.fileKey);
                                response1 = helper1.PostData_test(url2, builder.ToString());
                                if (response1 == "01")
                                {
                                    result = false;
                                }
                                userjson = JsonConvert.DeserializeObject(response1);
                                userRes1 = JObject.Parse(response1);

                                resultCode = userRes1["code"].ToString();
                                if (resultCode.Trim() != "200")
                                {
                                    result = false;
                                }
                                else
                                {
                                    // 取消推荐
                                    TJ_View.Cance_XuanYong(item.parentId, item.resourceType);
                                    OpenList.Remove(item);
                                }
                            }


                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception makes the result false and is logged to the day's log.
                result = false;
                userRes.IsDownload = false;
                userRes.errorMsg = ex.Message;
                LogText errlog = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                errlog.ErrWriter(ex);
                resData = null;
            }
            return result;
        }

        /// <summary>
        /// Has the signature of Word's DocumentBeforeClose handler. Leaving Cancel unchanged lets
        /// the close go ahead.
        /// </summary>
        private void wordApp_DocumentBeforeClose(Word.Document Doc, ref bool Cancel)
        {
        }

        #endregion
        void BeforeSave(Word.Document doc,ref bool saveasui, ref bool cancel) {
            // Dispatcher.Invoke moves the visibility change onto the window's thread, since WPF
            // controls may only be changed there. saveasui and cancel are left unchanged, so
            // Word's save goes ahead.
            this.Dispatcher.Invoke(new Action(() =>
            {
                btnSavePackRes.Visibility = Visibility.Visible;
            }));
        }
    }
}
