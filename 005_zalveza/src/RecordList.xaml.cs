using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using bbtPublic;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// 传输列表: the package downloads, each zipped into savePath when done. Closing only hides the
    /// window, so its owner can show it again.
    /// </summary>
    public partial class RecordList : Window
    {
        /// <summary>
        /// The workers of the downloads still running.
        /// </summary>
        public List<BackgroundWorker> bkWorkerList = new List<BackgroundWorker>();

        /// <summary>
        /// One row per task: resName the zip's name, toopTip its path, progress, errorMsg the state.
        /// </summary>
        private ObservableCollection<ResourseInfo> tasks = new ObservableCollection<ResourseInfo>();

        public RecordList()
        {
            InitializeComponent();
            lvTask.ItemsSource = tasks;
        }

        /// <summary>
        /// Starts the download task taskId: the items of the package pack are downloaded in mode
        /// ("local": into pack.tmpPath) and zipped into savePath under the name name.
        /// </summary>
        public void StartTask(string taskId, string url, string savePath, string name, ResourseInfo pack, string mode, List<ResourseInfo> items)
        {
            ResourseInfo task = new ResourseInfo { resId = taskId, resName = name, toopTip = savePath, errorMsg = "等待下载" };
            tasks.Insert(0, task);

            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            worker.DoWork += (s, e) => DownPackage(worker, e, pack.tmpPath, savePath, items);
            worker.ProgressChanged += (s, e) =>
            {
                task.progress = e.ProgressPercentage;
                task.errorMsg = e.UserState as string;
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                bkWorkerList.Remove(worker);
                if (e.Error != null)
                {
                    task.errorMsg = "下载失败：" + e.Error.Message;
                    LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    log.ErrWriter(e.Error);
                }
                else if (e.Cancelled)
                {
                    task.errorMsg = "已取消";
                }
                else
                {
                    task.progress = 100;
                    task.errorMsg = "下载完成";
                }
            };
            bkWorkerList.Add(worker);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Downloads each item that has a file into folder (emptied first) and zips the folder into savePath.
        /// </summary>
        private void DownPackage(BackgroundWorker worker, DoWorkEventArgs e, string folder, string savePath, List<ResourseInfo> items)
        {
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(folder))
            {
                File.Delete(file);
            }
            using (WebClient client = new WebClient())
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    ResourseInfo item = items[i];
                    // Homework tiles of the package have no file.
                    if (string.IsNullOrEmpty(item.FileUrl))
                        continue;
                    worker.ReportProgress(i * 100 / items.Count, "正在下载 " + item.resName + " (" + (i + 1) + "/" + items.Count + ")");
                    string fileName = Path.GetFileName(item.resName + "." + item.resExt.ToLower());
                    client.DownloadFile(item.FileUrl + "&op=download&userAcount=" + LoginInfo.UserId, Path.Combine(folder, fileName));
                }
            }
            worker.ReportProgress(100, "正在压缩");
            ZipHelper.ZipDirectory(folder, savePath);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
