using System.Collections.ObjectModel;
using System.Windows;
using zalveza.beike;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// All recommended resources of the chapter parentId from the source resFrom ("更多"), from which
    /// resources are chosen into beikeMain's package.
    /// </summary>
    public partial class ResourceWindow : Window
    {
        private BeikeMain beikeMain;
        private string parentId;
        private string resFrom;
        private ObservableCollection<ResourseInfo> resList;

        public ResourceWindow(BeikeMain beikeMain, string parentId, string resFrom)
        {
            InitializeComponent();
            this.beikeMain = beikeMain;
            this.parentId = parentId;
            this.resFrom = resFrom;
            cmbType.SelectionChanged += delegate { Search_Click(null, null); };
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            lbRes.ItemsSource = resList = TuiJianView.GetRes(parentId, cmbType.SelectedIndex, resFrom, tbName.Text.Trim());
            // Resources already in the package are shown as chosen.
            foreach (ResourseInfo res in resList)
                beikeMain.IsExists(res);
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            beikeMain.XuanYong(((FrameworkElement)sender).DataContext, e);
        }

        private void Preview_Click(object sender, RoutedEventArgs e)
        {
            ResViewWindow win = new ResViewWindow((ResourseInfo)((FrameworkElement)sender).DataContext, resList, beikeMain, "");
            win.Owner = this;
            win.ShowDialog();
        }
    }
}
