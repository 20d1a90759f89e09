/*
 * Downloads the update installer on a BackgroundWorker and then either starts it or ends the
 * application. The file name comes from UpdateThread.serverVersion and the URL from
 * UpdateThread.UpdateBaseUrl. The file is saved under the program's updatefiles folder.
 * Window_Loaded makes sure that folder exists and starts the worker. DoWork streams the response
 * to disk in 1 KB chunks and reports a percentage plus a "done/total" size text that
 * ProgressChanged shows. The Close button turns into a cancel request while the worker is busy.
 * RunWorkerCompleted starts the saved installer on success, and in every finished case except an
 * exception it calls Application.Current.Shutdown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using bbtPublic;
using zalveza.mycontrol;

namespace zalveza
{
    /// <summary>
    /// UpdateProcess.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateProcess : Window
    {
        /// <summary>
        /// Progress reporting and cancellation are enabled in the constructor. Without them,
        /// ReportProgress and CancelAsync would throw.
        /// </summary>
        public BackgroundWorker downloadWorker = new BackgroundWorker();

        public UpdateProcess()
        {
            InitializeComponent();
            txtTitel.Text = "升级 尚课程序";
            downloadWorker.WorkerReportsProgress = true;
            downloadWorker.WorkerSupportsCancellation = true;
            downloadWorker.DoWork += new DoWorkEventHandler(downloadWorker_DoWork);
            downloadWorker.ProgressChanged += new ProgressChangedEventHandler(downloadWorker_ProgressChanged);
            downloadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(downloadWorker_RunWorkerCompleted);
        }
        //Load 的时候就开始下载文件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Resets the progress display before the first report arrives from the worker.
            progressBar.Value = 0;
            txProgress.Text = "0%";

            try
            {

                string saveFileDir = AppDomain.CurrentDomain.BaseDirectory + "\\updatefiles\\"; ;

                if (!Directory.Exists(saveFileDir))
                {
                    Directory.CreateDirectory(saveFileDir);
                }
            }
            catch (Exception ex)
            {
                // Errors go to a log named by the current date, and the application is shut down
                // because there is nowhere to save the file.
                string logPath = System.DateTime.Now.ToString("yyyy-MM-dd");
                LogText logTxt = new LogText(logPath);
                logTxt.ErrWriter(ex);
                MessageBox.Show("无法创建升级文件目录。", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown();
            }
            downloadWorker.RunWorkerAsync();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // While the download runs, a confirmed click only requests cancellation. The worker
            // notices it at its next chunk, deletes the partial file and finishes as Cancelled.
            if (downloadWorker.IsBusy)
            {
                if (MessageBoxX.Show("提示", "确定要取消升级吗？", this) == true)
                {
                    downloadWorker.CancelAsync();
                }
            }
            else
            {
                Close();
            }
        }
        //下载工作
        void downloadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            try
            {
                // The same name is rebuilt in RunWorkerCompleted to launch the file, so both must
                // agree. For example, a serverVersion of " 2.1.3 " gives zalveza_update_2.1.3.exe.
                string fileName = "zalveza_update_" + UpdateThread.serverVersion.Trim() + ".exe";
                //服务端文件路径
                string remoteFile = UpdateThread.UpdateBaseUrl + fileName;

                //文件保存本地路径
                string saveFileDir = AppDomain.CurrentDomain.BaseDirectory + "\\updatefiles\\";
                string saveFile = saveFileDir + fileName;

                Uri url = new Uri(remoteFile);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "GET";
                // The 30-second timeout applies to getting the response. Reads of the body use the
                // stream's own timeout.
                req.Timeout = 30000;
                req.ContentType = "application/x-www-form-urlencoded";
                HttpWebResponse rsp = (HttpWebResponse)req.GetResponse();
                Stream responseStream = rsp.GetResponseStream();
                // FileMode.Create overwrites any earlier copy of the same version.
                FileStream fileStream = new FileStream(saveFile, FileMode.Create, FileAccess.Write);
                long totalDownloadedByte = rsp.ContentLength;
                int readLen = 0;
                //计算下载了的字节数
                double totalDownload = 0.0;
                double totalByte = rsp.ContentLength;
                //格式化文件大小(B,KB,MB等)
                string fullFileSize = FmtFileSize(totalByte);
                string userstate = "已下载:0/" + fullFileSize;
                // Reports 0% with the total size first, so the label is correct before any bytes
                // arrive.
                worker.ReportProgress(0, userstate);
                //更新的进度
                int percent = 0;
                byte[] bufferb = new byte[1024];
                //读取响应数据并保存到本地文件
                while ((readLen = responseStream.Read(bufferb, 0, bufferb.Length)) > 0)
                {
                    // Cancellation is checked once per chunk. The streams are closed before the
                    // partial file is deleted, because the open FileStream would block the delete.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        responseStream.Close();
                        rsp.Close();
                        fileStream.Close();

                        try
                        {
                            FileInfo localFile = new FileInfo(saveFile);
                            if (localFile.Exists)
                            {
                                localFile.Delete();
                            }
                        }
                        catch (Exception ex)
                        {
                            string logPath = System.DateTime.Now.ToString("yyyy-MM-dd");
                            LogText logTxt = new LogText(logPath);
                            logTxt.ErrWriter(ex);
                        }
                        return;
                    }
                    // For example, after 524288 of 2097152 bytes the percent is 25 and the text is
                    // "512KB/2MB".
                    totalDownload += readLen;
                    fileStream.Write(bufferb, 0, readLen);
                    percent = (int)(totalDownload / totalByte * 100);
                    userstate = FmtFileSize(totalDownload) + "/" + fullFileSize;
                    worker.ReportProgress(percent, userstate);
                }
                responseStream.Close();
                rsp.Close();
                fileStream.Close();

                e.Result = true;
            }
            catch (Exception ex)
            {
                // DoWork runs off the UI thread, so the message box is shown through the window's
                // Dispatcher.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    MessageBox.Show("下载升级文件时出现异常：" + ex.ToString(), "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                }));
                string logPath = System.DateTime.Now.ToString("yyyy-MM-dd");
                LogText logTxt = new LogText(logPath);
                logTxt.ErrWriter(ex);
                // A false result makes RunWorkerCompleted show a retry alert instead of launching
                // anything.
                e.Result = false;
            }
        }
        /// 更新下载进度
        void downloadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises this event on the UI thread, so the controls can be set
            // directly.
            string recievedSize = e.UserState.ToString();
            progressBar.Value = e.ProgressPercentage;
            txProgress.Text = recievedSize;
            txProgress2.Text = e.ProgressPercentage.ToString() + "%";
        }
        /// 下载完毕后执行
        void downloadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string logPath = System.DateTime.Now.ToString("yyyy-MM-dd");
            LogText logTxt = new LogText(logPath);
            try
            {
                // Cancelled is checked first because reading Result after a cancelled run throws.
                if (e.Cancelled)
                {
                    logTxt.LogWriter("手动取消升级。", false);
                    Alert.Show("已取消下载升级文件。");
                    Application.Current.Shutdown();
                }
                else
                {
                    if (e.Result != null)
                    {
                        // Result holds the bool set by DoWork, so its text is "True" or "False".
                        bool bb = bool.Parse(e.Result.ToString());
                        if (bb == true)
                        {
                            System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\updatefiles\\zalveza_update_" + UpdateThread.serverVersion.Trim() + ".exe");
                        }
                        else
                        {
                            Alert.Show("下载升级文件失败，请重试。", this);
                        }
                    }
                    // Reached after success or failure. Once the installer process has been
                    // started, the program exits.
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, so Shutdown may not run when starting the
                // installer throws.
                logTxt.ErrWriter(ex);
            }
        }


        /// 将byte[] 按单位大小换算
        /// <param name="size">字节数</param>
        /// <returns>返回以byte,KB,MB,GB,TB,PB等为单位的字符串</returns>
        private string FmtFileSize(double size)
        {
            // Divides by 1024 until the value is below 1024, moving one unit up each time. For
            // example, 1536 gives 1.5KB, and 0 gives 0B.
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
        /// 将【字符串】格式的文件大小换算【double】
        /// <param name="strsize">字符串格式的</param>
        private double FmtFileSize(string strsize)
        {
            // The pattern needs digits, a decimal point and more digits, and it captures only the
            // first letter after them. So "1.5MB" yields 1.5 and "M", which gives 1572864. "2MB"
            // does not match and returns 0.
            double size = 0.0;
            string unit = "";
            Regex reg = new Regex(@"^(-?\d+\.\d+)([a-zA-Z])");
            Match match = reg.Match(strsize.ToString().Trim());
            if (match.Success)
            {
                size = Convert.ToDouble(match.Groups[1].Value.ToString());
                unit = match.Groups[2].Value.ToString();

                switch (unit)
                {
                    case "B":
                        size *= Math.Pow(1024, 0);
                        break;
                    case "KB":
                    case "K":
                        size = size *= Math.Pow(1024, 1); ;
                        break;
                    case "MB":
                    case "M":
                        size *= Math.Pow(1024, 2);
                        break;
                    case "GB":
                    case "G":
                        size *= Math.Pow(1024, 3);
                        break;
                    case "TB":
                    case "T":
                        size *= Math.Pow(1024, 4);
                        break;
                    case "PB":
                    case "P":
                        size *= Math.Pow(1024, 5);
                        break;
                    // A letter outside the listed ones leaves the number unscaled.
                    default:
                        break;
                }
            }
            else
            {
                return 0;
            }
            // Rounds to two decimal places.
            return Convert.ToDouble((Math.Round(size, 2)));
        }


    }
}
