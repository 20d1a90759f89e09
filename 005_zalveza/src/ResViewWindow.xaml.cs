using System.Collections.ObjectModel;
using System.Windows;
using bbtPublic;
using zalveza.mycontrol;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// Preview of a recommended resource in BeikeMain (the BeikeMain-side sibling of
    /// ResPreviewWindow): res is shown first, resList is paged through, and a chosen resource goes
    /// into beikeMain's package.
    /// </summary>
    public partial class ResViewWindow : Window
    {
        private ResourseInfo resInfo;
        private ObservableCollection<ResourseInfo> resList;
        private BeikeMain beikeMain;
        private global::ResView.MainWindow resView;

        public ResViewWindow(ResourseInfo res, ObservableCollection<ResourseInfo> resList, BeikeMain beikeMain, string resListType)
        {
            InitializeComponent();
            this.resInfo = res;
            this.resList = resList;
            this.beikeMain = beikeMain;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            OpenRes(resInfo);
        }

        /// <summary>
        /// Shows res in a new previewer: the player page for swf/flv/mp4/mp3, the document page otherwise.
        /// </summary>
        private void OpenRes(ResourseInfo res)
        {
            resInfo = res;
            txTitle.Text = "资源预览 - " + res.resName + "." + (res.resExt ?? "").ToLower();
            Window_Closed(null, null);
            resView = new global::ResView.MainWindow();
            webGrid.Children.Clear();
            webGrid.Children.Add(resView);
            string url = ServerConfig.SERVER_RES_VIEW2 + res.resId + "&userAccount=" + LoginInfo.UserId;
            if ("swf flv mp4 mp3".Contains((res.resExt ?? "?").ToLower()))
                resView.VideoPaly(url);
            else
                resView.OfficeView(url);
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            int i = resList.IndexOf(resInfo);
            if (i <= 0)
                Alert.Show("已经是第一个", this);
            else
                OpenRes(resList[i - 1]);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            int i = resList.IndexOf(resInfo);
            if (i == resList.Count - 1)
                Alert.Show("已经是最后一个", this);
            else
                OpenRes(resList[i + 1]);
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            beikeMain.XuanYong(resInfo, e);
        }

        // Releases the browser of the shown previewer.
        private void Window_Closed(object sender, System.EventArgs e)
        {
            if (resView != null && resView.web != null)
                resView.web.setDispose();
        }
    }
}
