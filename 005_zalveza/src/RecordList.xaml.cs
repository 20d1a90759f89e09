using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// 传输列表: the package downloads, each zipped into savePath when done.
    /// </summary>
    public partial class RecordList : Window
    {
        /// <summary>
        /// The workers of the downloads still running.
        /// </summary>
        public List<BackgroundWorker> bkWorkerList = new List<BackgroundWorker>();

        public RecordList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts the download task taskId: the items of the package pack are downloaded in mode
        /// ("local") and zipped into savePath under the name name.
        /// </summary>
        public void StartTask(string taskId, string url, string savePath, string name, ResourseInfo pack, string mode, List<ResourseInfo> items)
        {
            throw new NotImplementedException();
        }
    }
}
