using System.Windows;
using bbtPublic;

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
            // 导学 packages are for users with the LearnersDong item only.
            btnDx.Visibility = UserItemsClass.IsItemsHave(UserItemsClass.LearnersDong) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Type_Click(object sender, RoutedEventArgs e)
        {
            beikeMain.packageType = int.Parse(((FrameworkElement)sender).Tag.ToString());
            DialogResult = true;
        }
    }
}
