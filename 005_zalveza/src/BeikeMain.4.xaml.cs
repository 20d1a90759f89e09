/*
 * Manages the resources of the current lesson pack in the main window: saving the pack, uploading
 * lesson plans, courseware and extra files, adding homework, and opening and deleting resources.
 * The upload handlers refuse to start while uploadWorker or uploadCloudhostWorker is busy. They
 * create a pack through AddPackage when BBTPublic.PackID is empty, take one file from a dialog,
 * add a LessonView card at 50% and hand a ResInfo to uploadWorker. uploadWorker_DoWork uploads the
 * file and registers it with the pack server, and its completed handler reports errors, may pass
 * the result on to uploadCloudhostWorker, and rebinds the list. OpenClick either opens a cached
 * copy under temp\<resId>\ and tracks Office/WPS files in OpenList, or starts a background
 * download. The field g_pb is shared: it always points at the progress bar of the card most
 * recently given an upload or download, and the progress handlers write to it.
 */
using bbtPublic;
using zalveza.mycontrol;
using zalveza.PublicClass;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Windows.Resources;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Web;
namespace zalveza
{
    /// <summary>
    /// BeikeMain.xaml 的交互逻辑
    /// </summary>
    public partial class BeikeMain : Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Runs WrapPanel_MouseLeftButtonDown and SaveOpenFile("0") before showing the ResAppraise
        /// dialog for the current pack. gridMask covers the window while the modal dialog is open
        /// and is hidden again whatever the result. The save button is collapsed only when the
        /// dialog returns true, and DataChanged makes it visible again.
        /// </summary>
        private void btnSavePackRes_Click(object sender, RoutedEventArgs e)
        {
            WrapPanel_MouseLeftButtonDown(null, null);
            SaveOpenFile("0");
            ResAppraise resAppraise = new ResAppraise(BBTPublic.PackID);
            gridMask.Visibility = Visibility.Visible;
            bool? res = resAppraise.ShowDialog();
            if (res == true)
            {
                MsgBoxEx msg = new MsgBoxEx(MsgBoxEx.MasBoxIcon.Success, "保存成功");
                msg.Show();
                btnSavePackRes.Visibility = Visibility.Collapsed;
            }
            gridMask.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Any data change shows the save button again, so edits made after a save can be saved
        /// once more.
        /// </summary>
        private void DataChanged(object sender, EventArgs e)
        {
            btnSavePackRes.Visibility = Visibility.Visible;
        }

        #region 备课包相关
        /// <summary>
        /// 教案--上传
        /// 上传课件教案操作触发添加备课包上传统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tips_ja_AddResClick(object sender, RoutedEventArgs e)
        {
            // One upload at a time: the upload workers cannot be started again while busy.
            if (uploadWorker.IsBusy || uploadCloudhostWorker.IsBusy)
            {
                // Both workers are checked because uploadCloudhostWorker is started from
                // uploadWorker's completed handler, so a second upload could overlap the follow-up
                // step.
                Alert.Show("正在上传，请稍后再试！", this);
                return;
            }
            // An empty PackID means no pack exists yet. AddPackage must succeed before the file
            // dialog is shown; if it returns false nothing is uploaded.
            if (BBTPublic.PackID == "")
            {
                if (!AddPackage())//添加备课包
                {
                    return;
                }
     
                bbtPublic.Delegate_Function_Action fstat = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                // BeginInvoke runs the statistics call on a thread-pool thread with no callback,
                // so its result and any error never reach this handler.
                fstat.BeginInvoke("SK_0001", "创建备课包_上传_教案", "0", null, null);
            }
            // Multiselect is false, so FileNames holds exactly one path when the dialog returns
            // OK, and the loop below runs once.
            System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
            open.Filter = "教案|*.doc;*.docx;*.wps";
            open.Multiselect = false;
            gridMask.Visibility = Visibility.Visible;
            if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                gridMask.Visibility = Visibility.Collapsed;
                string exe = open.FileName.Substring(open.FileName.LastIndexOf(".") + 1).ToUpper();
                // A chosen file with any of these extensions is refused with a message. The mask
                // was already hidden above, so returning here leaves the window usable.
                if ("EXE".Equals(exe) || "JSP".Equals(exe) || "ASP".Equals(exe) || "ASPX".Equals(exe) || "JS".Equals(exe) || "HTML".Equals(exe) || "HTM".Equals(exe) || "BAT".Equals(exe))
                {
                    MessageBox.Show("选择的文件格式不正确，请重新选择");
                    return;
                }
                // resInfo carries what uploadWorker needs (local path, file name, type code), and
                // info feeds the new LessonView card.
                bbtPublic.ResInfo resInfo = new bbtPublic.ResInfo();
                ResourseInfo info = new ResourseInfo();
                foreach (string file in open.FileNames)
                {
                    resInfo.localPath = file;
                    resInfo.fileName = file.Substring(file.LastIndexOf("\\") + 1);
                    // Lesson plans are uploaded with resourceType "2", and the card below is also
                    // bound under "2".
                    resInfo.resourceType = "2";
                    resInfo.resourceFrom = "1";
                    info.FileUrl = file;
                    info.progress = 50;
                    info.resName = resInfo.fileName;
                    info.resExt = exe;
                    info.FileUrl = "";
                    info.resType = "2";
                    FileInfo f = new FileInfo(file);
                    // Size is shown in whole kilobytes by integer division. A 1,500-byte file
                    // shows as "1KB", and anything under 1,024 bytes shows as "0KB".
                    info.resSize = (f.Length / 1024) + "KB";
                    info.resId = "";
                    info.jjyResId = "";
                    info.ImageUrl_2 = "";
                    info.ImageUrl = "";
                    // The card shows the local creation time until the list is rebound from the
                    // server after the upload.
                    info.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    info.resourceFrom = "1";
                }
                // The card keeps info in Tag, because OpenClick and DeleteClick read the
                // ResourseInfo back from Tag rather than from the view itself.
                LessonView rwxk = new LessonView(info);
                rwxk.Height = 130;
                rwxk.Width = 100;
                rwxk.Margin = new Thickness(20, 20, 20, 40);
                rwxk.Tag = info;
                rwxk.resType = "2";
                rwxk.DeleteClick += new LessonView.DeleteClickEventHandler(this.DeleteClick);
                rwxk.IsloadImage = true;
                rwxk.progressBar.Value = 50;
                rwxk.progressBar.Visibility = Visibility.Visible;
                // g_pb is redirected to this card so that uploadWorker_ProgressChanged and
                // uploadWorker_RunWorkerCompleted update and hide this bar.
                g_pb = rwxk.progressBar;
                // Bind_Data_2 receives the list type and the new card. The same type code must be
                // used here and on the card.
                Bind_Data_2("2", rwxk);
                // The card is added to the list before the upload starts and shows 50% until the
                // worker reports. uploadWorker is idle here (checked on entry).
                uploadWorker.RunWorkerAsync(resInfo);
            }
            // The mask is hidden both when the dialog is cancelled and after the upload has been
            // started.
            gridMask.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 课件--上传
        /// 上传课件文件操作触发添加备课包上传统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tips_kj_AddResClick(object sender, RoutedEventArgs e)
        {
            // Same single-upload guard as the lesson-plan handler: neither worker may be running.
            if (uploadWorker.IsBusy || uploadCloudhostWorker.IsBusy)
            {
                Alert.Show("正在上传，请稍后再试！", this);
                return;
            }
            if (BBTPublic.PackID == "")
            {
                // As with lesson plans, a pack is created first when none is open, and the upload
                // is abandoned if that fails.
                if (!AddPackage())//添加备课包
                {
                    return;
                }
               
                bbtPublic.Delegate_Function_Action fstat = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                fstat.BeginInvoke("SK_0001", "创建备课包_上传_课件", "0", null, null);
            }
            System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
            // Courseware accepts presentations, office documents, media and images, grouped into
            // four dialog filters.
            open.Filter = "课件|*.ppt;*.pptx;*.dps|文档|*.doc;*.docx;*.wps;*.xls;*.xlsx;*.et|媒体|*.swf;*.avi;*.asf;*.wma;*.wmv;*.wm;*.mp4;*.3gp;*.mpg;*.mpeg;*.mp3;*.wav;*.flv;*.mov|图片|*.jpg;*.jpeg;*.bmp;*.png;*.gif";
            open.Multiselect = false;
            gridMask.Visibility = Visibility.Visible;
            if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                gridMask.Visibility = Visibility.Collapsed;
                string exe = open.FileName.Substring(open.FileName.LastIndexOf(".") + 1).ToUpper();
                if ("EXE".Equals(exe) || "JSP".Equals(exe) || "ASP".Equals(exe) || "ASPX".Equals(exe) || "JS".Equals(exe) || "HTML".Equals(exe) || "HTM".Equals(exe) || "BAT".Equals(exe))
                {
                    MessageBox.Show("选择的文件格式不正确，请重新选择");
                    return;
                }
                bbtPublic.ResInfo resInfo = new bbtPublic.ResInfo();
                ResourseInfo info = new ResourseInfo();
                foreach (string file in open.FileNames)
                {
                    resInfo.localPath = file;
                    resInfo.fileName = file.Substring(file.LastIndexOf("\\") + 1);
                    // Courseware is uploaded with resourceType "4", while the card below gets
                    // resType "1" and is bound through Bind_Data_2 under "1".
                    resInfo.resourceType = "4";
                    resInfo.resourceFrom = "1";
                    info.FileUrl = file;
                    info.progress = 50;
                    info.resName = resInfo.fileName;
                    info.resExt = exe;
                    info.FileUrl = "";
                    info.resType = "4";
                    FileInfo f = new FileInfo(file);
                    // Same whole-kilobyte size as the lesson-plan upload, for example 2,048,000
                    // bytes gives "2000KB".
                    info.resSize = (f.Length / 1024) + "KB";
                    info.resId = "";
                    info.jjyResId = "";
                    info.ImageUrl_2 = "";
                    info.ImageUrl = "";
                    info.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    info.resourceFrom = "1";
                }
                LessonView rwxk = new LessonView(info);
                rwxk.Height = 130;
                rwxk.Width = 100;
                rwxk.Margin = new Thickness(20, 20, 20, 40);
                rwxk.Tag = info;
                rwxk.resType = "1";
                rwxk.DeleteClick += new LessonView.DeleteClickEventHandler(this.DeleteClick);
                rwxk.IsloadImage = true;
                rwxk.progressBar.Value = 50;
                rwxk.progressBar.Visibility = Visibility.Visible;
                // g_pb now points at this card's bar, for the upload handlers.
                g_pb = rwxk.progressBar;
                Bind_Data_2("1", rwxk);
                // uploadWorker is idle here because the busy check at the top returned otherwise.
                uploadWorker.RunWorkerAsync(resInfo);
            }
            gridMask.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 作业--上传
        /// 相应新建作业
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tips_sc_AddResClick(object sender, RoutedEventArgs e)
        {
            // Homework does not upload a file, so there is no busy check; only a pack must exist,
            // created through AddPackage if PackID is empty.
            if (BBTPublic.PackID == "")
            {
                if (!AddPackage())//添加备课包
                {
                    return;
                }
                bbtPublic.Delegate_Function_Action fstat = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                fstat.BeginInvoke("SK_0001", "创建备课包_新增作业", "1", null, null);
            }
            // The Homework dialog is owned by this window and shown modally behind gridMask.
            zalveza.beike.Homework homework = new zalveza.beike.Homework();
            homework.Owner = this;
            gridMask.Visibility = Visibility.Visible;
            homework.ShowDialog();
            gridMask.Visibility = Visibility.Collapsed;
            // Only a confirmed dialog reloads the pack's homework through queryHomework and
            // records the "SK_0034" statistic; a cancelled dialog changes nothing.
            if (homework.DialogResult == true)
            {
                queryHomework(BBTPublic.PackID);
                bbtPublic.Delegate_Function_Action fstat = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                fstat.BeginInvoke("SK_0034", "新增作业", "1", null, null);
            }
        }

        /// <summary>  
        /// 打开备课包资料
        /// </summary>  
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenClick(object sender, RoutedEventArgs e)
        {
            // sender is the LessonView card that raised the event, and its Tag holds the
            // ResourseInfo set when the card was built.
            LessonView resView = (LessonView)sender;
            // A SingleLogin flag means the account is in use elsewhere, so nothing is opened and
            // an error box is shown.
            if(BBTPublic.SingleLogin)
            {
                MsgBoxEx msg = new MsgBoxEx(MsgBoxEx.MasBoxIcon.Error, "您的账号已在其他地方登录，请重新登录!");
                msg.Show();
            }
            else if (OpenList.Count > 0)
            {
                // Only one file may be open for editing. While OpenList has any entry, every
                // further open request is refused.
                Alert.Show("请先关闭正在编辑的文件", this);
            }
            else
            {
                zalveza.PublicClass.ResourseInfo resInfo = (zalveza.PublicClass.ResourseInfo)resView.Tag;
                bbtPublic.ResInfo res = new bbtPublic.ResInfo();
                // Each resource gets its own working folder, BaseDirectory\temp\<resId>\, created
                // if missing.
                res.FilesPath = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resId + "\\";
                if (!Directory.Exists(res.FilesPath))
                {
                    Directory.CreateDirectory(res.FilesPath);
                }

                //备份文件
                res.localPath_bak = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + resInfo.resId + "_bak\\";
                if (!Directory.Exists(res.localPath_bak))
                {
                    // The backup folder temp\<resId>_bak\ is created next to the working folder.
                    Directory.CreateDirectory(res.localPath_bak);
                }
                
                // The cached file is named after the resource id, not the display name. With resId
                // "a1" and resExt "DOCX" the path is temp\a1\a1.docx and the backup is
                // temp\a1_bak\a1.docx.
                string filename = resInfo.resId + "." + resInfo.resExt.ToLower();
                string _localPath = res.FilesPath + filename;
                res.fileName = resInfo.resName;
                res.localPath = _localPath;
                //备份启动需要的信息
                res.localPath_bak = res.localPath_bak + resInfo.resId + "." + resInfo.resExt.ToLower();
                //服务器返回的其它参数
                //系统资源
                if ("local".Equals(resInfo.FileUrl))
                {
                    res.localPath = resInfo.FileUrl;
                    _localPath = resInfo.FileUrl;
                }
                res.fileUrl = resInfo.FileUrl.ToString();
                res.fileExt = resInfo.resExt.ToString();
                res.fileKey = resInfo.resId.ToString();
                res.parentId = resInfo.jjyResId;
                res.resourceType = resInfo.resType;
                //云资源ico图片地址
                res.resSrc = resInfo.ImageUrl_2 ==null?"": resInfo.ImageUrl_2.ToString();
                // EditResInfo holds the same object as res, so the resourceFrom and DataSources
                // values assigned after this line are visible through it as well.
                EditResInfo = res;
                //增加资源来源
                res.resourceFrom = resInfo.resourceFrom;
                res.DataSources = resInfo.DataSources;
                //文件已存在，不再重复下载
                FileInfo operateFile = new FileInfo(_localPath);
                // Running processes of the name chosen for this extension are killed before the
                // cached file is checked.
                KillWordView(res.fileExt.ToLower().ToString());
                // A cached copy is opened directly; otherwise the file is downloaded into
                // _localPath.
                if (operateFile.Exists)
                {
                    // Only Word, PowerPoint, Excel and WPS document formats are tracked in
                    // OpenList and watched by the close timer; every other type takes the plain
                    // open at the end.
                    if ((res.fileExt.ToLower().Equals("doc")) || (res.fileExt.ToLower().Equals("docx")) || (res.fileExt.ToLower().Equals("ppt")) || (res.fileExt.ToLower().Equals("pptx")) 
                        || (res.fileExt.ToLower().Equals("xls")) || (res.fileExt.ToLower().Equals("xlsx")) || (res.fileExt.ToLower().Equals("wps"))
                        || (res.fileExt.ToLower().Equals("dps")) || res.fileExt.ToLower().Equals("et"))
                    {
                        foreach (var item in OpenList)
                        {
                            if (item.fileKey == res.fileKey)
                            {
                                string fileMd5 = OfficeHelper.GetFileMD5(res.localPath);
                                if(fileMd5 == "")
                                {
                                    return;
                                }
                                OpenList.Remove(item);
                                break;
                            }
                        }
                        string opFilePath = "";
                        // WPS formats use the WPS install path only when SystemVersion.GetOffice()
                        // is non-empty. A non-empty WpsVersion selects the single wpsoffice.exe;
                        // otherwise wps.exe, wpp.exe or et.exe is chosen by extension.
                        if ((res.fileExt.ToLower().Equals("wps")) || (res.fileExt.ToLower().Equals("dps")) || res.fileExt.ToLower().Equals("et"))
                        {
                            if (SystemVersion.GetOffice() != "")
                            {
                                if (BBTPublic.WpsVersion != "")
                                {
                                    opFilePath = BBTPublic.WpsPath + "wpsoffice.exe";
                                }
                                else
                                {
                                    //WPS
                                    if (res.fileExt.ToLower().Equals("wps"))
                                    {
                                        opFilePath = BBTPublic.WpsPath + "wps.exe";
                                    }
                                    else if (res.fileExt.ToLower().Equals("dps"))
                                    {
                                        opFilePath = BBTPublic.WpsPath + "wpp.exe";
                                    }
                                    else
                                    {
                                        opFilePath = BBTPublic.WpsPath + "et.exe";
                                    }

                                }
                            }
                        }
                        else
                        {
                            //office
                            if (SystemVersion.getOfficeVersion() != "未安装Office")
                            {
                                if (res.fileExt.ToLower().Equals("doc") || res.fileExt.ToLower().Equals("docx"))
                                {
                                    // doc/docx open in WINWORD.EXE, ppt/pptx in POWERPNT.EXE, and
                                    // the remaining Office types (xls/xlsx) fall to EXCEL.EXE.
                                    opFilePath = SystemVersion.getOfficeVersion() + "WINWORD.EXE";
                                }
                                else if (res.fileExt.ToLower().Equals("ppt") || res.fileExt.ToLower().Equals("pptx"))
                                {
                                    opFilePath = SystemVersion.getOfficeVersion() + "POWERPNT.EXE";
                                }
                                else
                                {
                                    opFilePath = SystemVersion.getOfficeVersion() + "EXCEL.EXE";
                                }
                            }
                            
                        }
                        // With no program path found, the quoted file path is started so Windows
                        // opens it with its associated program.
                        if (opFilePath != "")
                        {
                            // The path is quoted so that a base directory containing spaces is
                            // passed as one argument.
                            Process.Start(opFilePath, "\"" + res.localPath + "\"");
                        }
                        else
                        {
                            Process.Start(new ProcessStartInfo("\"" + res.localPath + "\""));//使用相关联的软件打开文件
                        }

                        // Adding res to OpenList blocks further opens until it is removed. The
                        // closeDocument timer is enabled only if it is not already running.
                        OpenList.Add(res);
                        //打开文件后，关闭文档的定时器启动
                        if (!closeDocument.IsEnabled)
                        {
                            closeDocument.IsEnabled = true;
                        }
                    }
                    else
                    {
                        // Non-document files open in their associated program and are not tracked,
                        // so they do not block other opens.
                        Process.Start(res.localPath);//使用相关联的软件打开文件
                    }
                }
                else//文件不存在，重新下载
                {
                   
                    // err is filled by reference by the path lookup; a non-empty value means the
                    // lookup failed and is shown to the user.
                    string err = "";
                    string urlPath = "";
                    if (resInfo.DataSources == "yunpan")
                    {
                        // Cloud-disk resources ("yunpan") are resolved from jjyResId; all others
                        // come from Get_ResFilePath with parentId, which equals jjyResId, and
                        // resourceFrom. Both get the download operation and the user id appended.
                        urlPath = RecDetailClass.Get_DiskFilePath(resInfo.jjyResId, ref err) + "&op=download&useraAccount=" + bbtPublic.LoginInfo.UserId;
                    }
                    else
                    {
                        urlPath = RecDetailClass.Get_ResFilePath(res.parentId, res.resourceFrom, ref err) + "&op=download&useraAccount=" + bbtPublic.LoginInfo.UserId;
                    }

                    if (err == "" && !string.IsNullOrEmpty(urlPath))
                    {
                        bbtPublic.HttpDownLoader httpDownLoader = new bbtPublic.HttpDownLoader();
                        // The worker receives its inputs through this dictionary under the keys
                        // "DownloadUrl", "LocalPath" and "resInfo", so downWorker_DoWork must read
                        // these exact keys.
                        Dictionary<string, object> vals = new Dictionary<string, object>();
                        vals.Add("DownloadUrl", urlPath);
                        vals.Add("LocalPath", _localPath);
                        vals.Add("resInfo", res);
                        // The card's bar starts at 0 and g_pb is moved to it, so the download
                        // progress handler updates this card.
                        resView.progressBar.Value = 0;
                        resView.progressBar.Visibility = Visibility.Visible;
                        g_pb = resView.progressBar;
                        // A new BackgroundWorker is created for each download, so downloads are
                        // not limited by an IsBusy check the way uploads are.
                        BackgroundWorker downWorker = new BackgroundWorker();
                        downWorker.DoWork += new DoWorkEventHandler(downWorker_DoWork);
                        downWorker.WorkerReportsProgress = true;
                        downWorker.WorkerSupportsCancellation = true;
                        downWorker.ProgressChanged += new ProgressChangedEventHandler(downWorker_ProgressChanged);
                        downWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(downWorker_RunWorkerCompleted);
                       
                        // All handlers are attached before RunWorkerAsync so no progress or
                        // completion event is missed.
                        downWorker.RunWorkerAsync(vals);
                    }
                    else
                    {
                        // Shows the error text returned by the path lookup.
                        Alert.Show(err, this);
                    }
                }               
            }           
        }

        #region 关闭WPS或者Office不能删除，异常退出的时候WPS没关闭，导致文档包含加密文档删不掉
        /// <summary>
        /// 1.5版本删文件时存在异常，后台一致存在文件进程，无法删除，先尝试下载所有不同类型文件，发现删除时如果关闭了WPS和office就可以删除。
        /// </summary>
        /// <param name="documentType"></param>
        private void KillWordView(string documentType)
        {
            // Every failure, including failure to list processes, is swallowed, so opening a file
            // continues even if nothing could be killed.
            try
            {
                string processName = "";
                // doc, docx and wps map to "TextMaker"; every other extension, including ppt and
                // xls, maps to "PlanMaker".
                if (documentType == "docx" || documentType == "doc" || documentType == "wps")
                {
                    processName = "TextMaker";
                }
                else
                {
                    processName = "PlanMaker";
                }

                Process[] mysqlbackup = Process.GetProcessesByName(processName);
                // The process list is re-read after each pass, and the loop ends once no process
                // with that name remains, or after a pass in which a Kill failed (a process that
                // cannot be killed is left running).
                bool killFailed = false;
                while (mysqlbackup.Length != 0 && !killFailed)//循环杀死进程，直到进程不存在
                {
                    foreach (Process showprocess in mysqlbackup)
                    {
                        try
                        {
                            showprocess.Kill();

                        }
                        catch
                        {
                            // A failed Kill only sets the flag. The rest of the current pass still
                            // runs, then the loop stops.
                            killFailed = true;
                        }
                    }

                    mysqlbackup = Process.GetProcessesByName(processName);

                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// 备课补充资源上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upload_Click(object sender, RoutedEventArgs e)
        {
            // Extra resources share the same two upload workers, so the single-upload rule applies
            // here too.
            if (uploadWorker.IsBusy || uploadCloudhostWorker.IsBusy)
            {
                Alert.Show("正在上传，请稍后再试！", this);
                return;
            }
            // Called with null arguments, as in the save handler, before the file dialog opens.
            WrapPanel_MouseLeftButtonDown(null, null);
            // Unlike the lesson-plan and courseware handlers, this one does not create a pack;
            // BBTPublic.PackID is sent as it stands when the upload is registered.
            string resType = "";
            List<bbtPublic.ResInfo> resInfos = new List<bbtPublic.ResInfo>();

            System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
            // The sender's Tag must be set, because ToString is called on it. "2" selects lesson
            // plans (type "2"), "1" selects courseware (type "4"), and any other value gets the
            // broad filter with type "4".
            if (((System.Windows.Controls.ContentControl)sender).Tag.ToString() == "2")
            {
                resType = "2";
                open.Filter = "教案|*.doc;*.docx;*.wps";
            }
            else if (((System.Windows.Controls.ContentControl)sender).Tag.ToString() == "1")
            {
                resType = "4";
                open.Filter = "课件|*.ppt;*.pptx;*.dps|文档|*.doc;*.docx;*.wps;*.xls;*.xlsx;*.et|媒体|*.swf;*.avi;*.asf;*.wma;*.wmv;*.wm;*.mp4;*.3gp;*.mpg;*.mpeg;*.mp3;*.wav;*.flv;*.mov|图片|*.jpg;*.jpeg;*.bmp;*.png;*.gif";
            }
            else
            {
                resType = "4";
                open.Filter = "所有文件(*.*)|*.doc;*.docx;*.wps;*.ppt;*.pptx;*.dps;*.xls;*.xlsx;*.et;*.wps;*.jpg;*.png;*.gif;*.bmp;*.mp3;*.mp4;*.rm;*.rmvb;*.avi;*.asf;*.swf;*.flv;*.rar;*.zip;*.dps;*.pdf;*.et;*.dat;*.wmv;*.wav;*.mov;*.vob;|文档文件|*.doc;*.docx;*.ppt;*.pptx;*.xls;*.xlsx;*.wps|视频文件|*.mp4;*.mp3;*.mpg;*.wam;*.wav;*.3gp;*.wmv;*.rm;*.rmvb;*.asf;*.avi;|图片文件|*.jpg; *.jpeg;*.bmp;*.png;*.gif;";
            }
            open.Multiselect = false;
            gridMask.Visibility = Visibility.Visible;
            if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                gridMask.Visibility = Visibility.Collapsed;
                // Same extension rule as above: the text after the last dot, upper-cased, checked
                // against the refused list.
                string exe = open.FileName.Substring(open.FileName.LastIndexOf(".") + 1).ToUpper();
                if ("EXE".Equals(exe) || "JSP".Equals(exe) || "ASP".Equals(exe) || "ASPX".Equals(exe) || "JS".Equals(exe) || "HTML".Equals(exe) || "HTM".Equals(exe) || "BAT".Equals(exe))
                {
                    Alert.Show("选择的文件格式不正确，请重新选择!", this);
                    return;
                }
                ResourseInfo info = new ResourseInfo();
                bbtPublic.ResInfo resInfo = new bbtPublic.ResInfo();
                foreach (string file in open.FileNames)
                {
                    resInfo.localPath = file;
                    resInfo.fileName = file.Substring(file.LastIndexOf("\\") + 1);
                    resInfo.resourceType = resType;
                    resInfo.resourceFrom = "1";
                    info.FileUrl = file;
                    info.progress =50;
                    info.resName = resInfo.fileName;
                    info.resExt = exe;
                    info.FileUrl = "";
                    info.resType = resType;
                    FileInfo f = new FileInfo(file);
                    // Same whole-kilobyte size rule as the other upload handlers.
                    info.resSize = (f.Length / 1024) + "KB";
                    info.resId = "";
                    info.jjyResId = "";
                    info.ImageUrl_2 = "";
                    info.ImageUrl = "";
                    info.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    info.resourceFrom = "1";
                }
                LessonView rwxk = new LessonView(info);
                rwxk.Height = 130;
                rwxk.Width = 100;
                rwxk.Margin = new Thickness(20, 20, 20, 40);
                rwxk.Tag = info;
                // The card and Bind_Data_2 use resType, so for Tag "1" the card is bound under
                // "4".
                rwxk.resType = resType;
                rwxk.DeleteClick += new LessonView.DeleteClickEventHandler(this.DeleteClick);
                rwxk.IsloadImage = true;
                rwxk.progressBar.Value = 50;
                rwxk.progressBar.Visibility = Visibility.Visible;
                g_pb = rwxk.progressBar;
                Bind_Data_2(resType, rwxk);
                // uploadWorker is idle here because of the check on entry.
                uploadWorker.RunWorkerAsync(resInfo);
            }
            gridMask.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 备课包 删除文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            LessonView resView = (LessonView)sender;
            // A SingleLogin flag blocks deletion just as it blocks opening.
            if (BBTPublic.SingleLogin)
            {
                Alert.Show("您的账号已在其他地方登录，请重新登录!",this);
            }
            else
            {
                // Only an explicit false from the confirmation cancels; a true or null result goes
                // on to delete.
                bool? _Result = MessageBoxX.Show("系统提示", "确定要删除吗？", this);
                if (_Result == false)
                    return;
                // The card's Tag must hold a ResourseInfo, otherwise the `as` cast gives null and
                // the next line fails.
                zalveza.PublicClass.ResourseInfo resInfo = resView.Tag as zalveza.PublicClass.ResourseInfo;
                #region 资料删除统计
                //资料删除
                if (resInfo.resType == "2")
                {

                    bbtPublic.Delegate_Function_Action fstat = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                    fstat.BeginInvoke("SK_0005", "删除教案", "1", null, null);
                }
                else if (resInfo.resType == "1")
                {
                    bbtPublic.Delegate_Function_Action fstat = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                    fstat.BeginInvoke("SK_0004", "删除课件", "1", null, null);
                }
                else
                {
                    bbtPublic.Delegate_Function_Action fstat = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                    fstat.BeginInvoke("SK_0006", "删除素材", "1", null, null);
                }
                #endregion
                // Only the fields delWorker needs are copied into a new ResInfo: id, type, parent
                // id, name, size and extension.
                bbtPublic.ResInfo res = new bbtPublic.ResInfo();
                string fileKey = resInfo.resId;
                string resourceType = resInfo.resType;
                res.fileKey = fileKey;
                res.resourceType = resourceType;
                res.parentId = resInfo.jjyResId;
                res.fileName = resInfo.resName;
                //资源大小
                res.fileSize = resInfo.resSize;
                //文件类型
                res.fileExt = resInfo.resExt;
                // delWorker must be idle here; a BackgroundWorker that is already running throws
                // when RunWorkerAsync is called again.
                delWorker.RunWorkerAsync(res);
                // The loading indicator is shown after the delete has been started in the
                // background.
                loading.Show();
            }
        }


        /// <summary>
        /// Runs on a background thread, so it touches no UI elements. Outcomes are reported through
        /// resInfo.IsDownload and errorMsg, and the object is returned in e.Result for the
        /// completed handler.
        /// </summary>
        private void uploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bbtPublic.ResInfo resInfo = e.Argument as bbtPublic.ResInfo;

            try
            {
                byte[] result;
                // The upload returns success and the raw response bytes through the out parameter;
                // "1" is passed as the fourth argument.
                bool uploadSuccess = FileUploader.upload(resInfo.localPath, resInfo.fileName, resInfo.resourceType, "1", out result);
                if (uploadSuccess)
                {
                    // The response is read as UTF-8. A duplicate upload is detected by this exact
                    // plain-text message before any JSON parsing.
                    string json = Encoding.UTF8.GetString(result);
                    if (json == "您已上传过此文件，请勿重复上传！")
                    {
                        resInfo.IsDownload = false;
                        resInfo.errorMsg = "该文件已上传";
                    }
                    else
                    {
                        // Progress jumps straight to 100 before the response is parsed; the only
                        // other value the bar shows is the 50 set on the card.
                        uploadWorker.ReportProgress(100, "100/100");

                        // The response must contain resourceId, url, iconUrl, extensionName, size
                        // and resName. A missing key throws on ToString and ends in the catch as
                        // an upload failure.
                        JObject jObject = JObject.Parse(json);
                        resInfo.fileKey = jObject["resourceId"].ToString();
                        resInfo.fileUrl = jObject["url"].ToString();
                        resInfo.IconUrl = jObject["iconUrl"].ToString();
                        resInfo.fileExt = jObject["extensionName"].ToString();
                        resInfo.fileSize = jObject["size"].ToString();
                        resInfo.fileName = jObject["resName"].ToString();


                        /***资料上传统计***/
                        string requestURL = ServerConfig.AddPackRes_URL;
                        StringBuilder strParam = new StringBuilder();
                        strParam.Append("packageId=" + BBTPublic.PackID);
                        // packageResId is a fresh GUID with hyphens removed, 32 hexadecimal
                        // characters, generated for each upload.
                        strParam.Append("&packageResId=" + Guid.NewGuid().ToString().Replace("-", ""));
                        strParam.Append("&jyyResId=" + resInfo.fileKey);
                        strParam.Append("&resName=" + resInfo.fileName);
                        strParam.Append("&resSize=" + resInfo.fileSize);
                        strParam.Append("&resType=" + resInfo.resourceType);
                        strParam.Append("&downloadUrl=" + resInfo.fileUrl);
                        strParam.Append("&extName=" + resInfo.fileExt);
                        strParam.Append("&icoUrl=" + resInfo.IconUrl);
                        strParam.Append("&userAccount=" + bbtPublic.LoginInfo.UserId);
                        strParam.Append("&resourceFrom=" + resInfo.resourceFrom);

                        ServerHelper sh = new ServerHelper();
                        // The upload is registered with the pack by a form-style POST to
                        // ServerConfig.AddPackRes_URL with the fields built above.
                        string requestResult = sh.PostData_test(requestURL, strParam.ToString());
                        // IsDownload true with an empty errorMsg is what the completed handler
                        // treats as success.
                        resInfo.IsDownload = true;
                        resInfo.errorMsg = "";
                        bbtPublic.Delegate_Resources_Action pstat = new bbtPublic.Delegate_Resources_Action(bbtPublic.FunctionStatistic.Resources_Action);
                        // The resource statistic is sent asynchronously with the server-side id,
                        // name, type, size and extension.
                        pstat.BeginInvoke(resInfo.fileKey, resInfo.fileName, resInfo.resourceType, resInfo.fileSize, resInfo.fileExt, "0", "0001", "1","FC_0035",null, null);

                    }
                }
                else
                {
                    // A false result from FileUploader becomes a retry message for the user.
                    resInfo.IsDownload = false;
                    resInfo.errorMsg = "上传失败，请重试";
                }
            }
            catch (Exception ex)
            {
                resInfo.IsDownload = false;
                // The exception message is shown to the user, and the full exception is written to
                // a log named by the current date.
                resInfo.errorMsg = "上传失败：" + ex.Message;
                LogText lg = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                lg.ErrWriter(ex);
            }
            // The result is set on every path through the try, so the completed handler receives
            // the ResInfo on success and on handled failure.
            e.Result = resInfo;
        }


        /// <summary>
        /// Runs on the UI thread once uploadWorker finishes, so it can hide the bar and show
        /// alerts.
        /// </summary>
        private void uploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The bar that g_pb points at is hidden whether the upload succeeded or failed.
            g_pb.Visibility = Visibility.Hidden;
            bbtPublic.ResInfo resInfo = e.Result as bbtPublic.ResInfo;
            if (resInfo == null)
                return;
            // An error is shown only when IsDownload is false and errorMsg has text; every other
            // result counts as success.
            if (!resInfo.IsDownload && !string.IsNullOrWhiteSpace(resInfo.errorMsg))
            {
                Alert.Show(resInfo.errorMsg, this);
            }
            else
            {

                // The logged-in user's info is read as a JObject. Only when its proviceCode field
                // equals "51000000" is the result passed to uploadCloudhostWorker.
                if (((JObject)bbtPublic.LoginInfo.userInfo)["proviceCode"].ToString() == "51000000")
                {
                    // This is why the upload handlers also check uploadCloudhostWorker.IsBusy: a
                    // new upload must wait for this follow-up step too.
                    uploadCloudhostWorker.RunWorkerAsync(resInfo);
                }
            }
            // The list for the uploaded type is rebound in every case, replacing the temporary
            // card state with server data.
            Bind_Data(resInfo.resourceType);
        }


        /// <summary>
        /// Writes the reported percentage to whichever bar g_pb points at. uploadWorker_DoWork only
        /// ever reports 100.
        /// </summary>
        private void uploadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            g_pb.Value = e.ProgressPercentage;
        }
        #endregion
    }
}
