using System.Windows;

namespace zalveza.CloudDisk
{
    /// <summary>
    /// 云盘: the user's packages (PackageResPage), downloaded through bkMain's transfer list.
    /// </summary>
    public partial class DiskMain : Window
    {
        public BeikeMain bkMain { get; set; }

        public DiskMain(BeikeMain bkMain)
        {
            InitializeComponent();
            this.bkMain = bkMain;
        }
    }
}
