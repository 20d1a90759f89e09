using System.Windows;

namespace zalveza
{
    /// <summary>
    /// 检查作业: the answers of one homework that was sent to a class (BeikeMain's CheckHomeworkClick).
    /// </summary>
    public partial class CheckWork : Window
    {
        private string workId;

        public CheckWork(string workId)
        {
            InitializeComponent();
            this.workId = workId;
        }
    }
}
