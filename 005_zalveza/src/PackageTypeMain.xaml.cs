using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Asks which kind of lesson package to create (BeikeMain's Add_Package_Click); the choice goes
    /// to beikeMain.packageType and DialogResult true means create.
    /// </summary>
    public partial class PackageTypeMain : Window
    {
        private BeikeMain beikeMain;

        public PackageTypeMain(BeikeMain beikeMain)
        {
            InitializeComponent();
            this.beikeMain = beikeMain;
        }
    }
}
