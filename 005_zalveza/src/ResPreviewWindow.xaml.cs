/*
 * Previews a cloud resource in an embedded ResView.MainWindow hosted in webGrid. From there the
 * user can step through the list the resource came from, print it, add it to their own library,
 * select it into the current lesson package, or open it. resInfo holds the resource being shown,
 * and every switch goes through SelectChange_Click and OpenRes, which discard the old viewer and
 * build a new one. Both the collect and select buttons add through AddMyRes. A successful collect
 * also raises the favorites counter on the CloudResWindow passed to the constructor, and selecting
 * needs beikeMain to be set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System;
using zalveza.PublicClass;
using bbtPublic;
using zalveza.mycontrol;
using System.Collections.ObjectModel;

namespace zalveza
{
    /// <summary>
    /// ResPreviewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResPreviewWindow : Window
    {
        /// <summary>
        /// 7.15 用于显示的资源信息
        /// </summary>
        public ResourseInfo resInfo { get; set; }
        /// <summary>
        /// Busy indicator, shown only while btnSelect_Click runs AddMyRes and hidden on both
        /// outcomes.
        /// </summary>
        WinLoading loading = new WinLoading("正在操作，请稍后");
        private string _resListType;
        int count = 4;

        /// <summary>
        /// Current viewer: null until the first OpenRes call, then replaced on every switch.
        /// </summary>
        global::ResView.MainWindow resView;

        /// <summary>
        /// The list that prev/next move through, matched by resId.
        /// </summary>
        private ObservableCollection<ResourseInfo> ResList { get; set; }

        /// <summary>
        /// Must be set before the window loads for the select button to appear, and btnSelect_Click
        /// calls into it.
        /// </summary>
        public BeikeMain beikeMain { get; set; }

        private CloudResWindow _cloudResWindow;

        public ResPreviewWindow(CloudResWindow cloudsMain, ResourseInfo res, ObservableCollection<ResourseInfo> resList)
        {
            InitializeComponent();

            resInfo = res;
            // The extension is lowercased and a null one becomes empty; for example, resName
            // "lesson" with resExt "PPT" gives "资源预览 - lesson.ppt".
            txTitle.Text = "资源预览 - " + res.resName + "." + (res.resExt ?? "").ToLower();
            ResList = resList;
            _cloudResWindow = cloudsMain;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 选用 (into the current package) is offered only when a BeikeMain is set.
            btnSelect.Visibility = beikeMain == null ? Visibility.Collapsed : Visibility.Visible;
            // The first resource loads through the same path that prev/next use.
            SelectChange_Click(resInfo);
        }

        void WebBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {

        }

        /// <summary>
        /// 预览切换按钮
        /// </summary>
        void SelectChange_Click(ResourseInfo res)
        {
            resInfo = res;
            OpenRes(resInfo);
        }

        /// <summary>
        /// 点击推出按钮，
        /// </summary>
        private void btn_quit_Click(object sender, RoutedEventArgs e)
        {
            // The viewer's web component is disposed before the window closes.
            if (resView != null)
            {
                if (resView.web != null)
                {
                    resView.web.setDispose();
                }
            }
            this.Close();
        }//推出按钮

        /// <summary>
        /// 选用到我的资源库
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // With no current package, one is created first, and selection stops if creation
            // fails. The statistics call runs through BeginInvoke, so it doesn't hold up the UI
            // thread.
            if (BBTPublic.PackID == "")
            {
                if (!beikeMain.AddPackage())
                {
                    return;
                }
                Delegate_Function_Action delegate_Function_Action = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                delegate_Function_Action.BeginInvoke("SK_0001", "创建备课包_选用云资源", "0", null, null);
            }
            // A resource that is already in the package is reported and not added again.
            if (beikeMain.IsExists(resInfo))
            {
                MsgBoxEx msg = new MsgBoxEx(2, "该资源已经被选用在当前课件包中");
                msg.Show();
            }
            else
            {
                loading.Show();
                string strMess = "";
                if (AddMyRes(resInfo, ref strMess))
                {
                    loading.Hide();
                    MsgBoxEx msg = new MsgBoxEx(1, strMess);
                    msg.Show();
                    beikeMain.btnSavePackRes.Visibility = Visibility.Visible;
                    // Each recognised type code rebinds beikeMain, with "2" for lesson plans and
                    // "1" for the other three, then records its own statistics code
                    // asynchronously. Going by the comments, T001 is a lesson plan, T002
                    // courseware, T004 material and T003 an exercise.
                    if (resInfo.resType.Equals("T01,T001;"))
                    {
                        beikeMain.Bind_Data("2");
                        //选用教案
                        Delegate_Function_Action delegate_Function_Action = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        delegate_Function_Action.BeginInvoke("SK_0009", "选用教案", "1", null, null);
                    }
                    if (resInfo.resType.Equals("T01,T002;"))
                    {
                        beikeMain.Bind_Data("1");
                        //选用课件
                        Delegate_Function_Action delegate_Function_Action = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        delegate_Function_Action.BeginInvoke("SK_0010", "选用课件", "1", null, null);
                    }
                    if (resInfo.resType.Equals("T01,T004;"))
                    {
                        beikeMain.Bind_Data("1");
                        //选用素材
                        Delegate_Function_Action delegate_Function_Action = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        delegate_Function_Action.BeginInvoke("SK_0011", "选用素材", "1", null, null);
                    }
                    if (resInfo.resType.Equals("T01,T003;"))
                    {
                        beikeMain.Bind_Data("1");
                        //选用习题
                        Delegate_Function_Action delegate_Function_Action = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        delegate_Function_Action.BeginInvoke("SK_0048", "选用习题", "1", null, null);
                    }
                }
                else
                {
                    // On failure, strMess holds the retry message set by AddMyRes.
                    loading.Hide();
                    MsgBoxEx msgx = new MsgBoxEx(1, strMess);
                    msgx.Show();
                }
            }
        }//选择我的资源按钮

        /// <summary>
        /// 添加至我的资源，仅供包含资源列表的窗口调用
        /// </summary>
        /// <param name="resInfo">资源信息</param>
        /// <returns>成功 true，失败 false</returns>
        public bool AddMyRes(ResourseInfo resInfo,ref string strMess)
        {
            // Each of the four type codes maps to a category argument for ResourseHelper.AddMyRes:
            // T001 to "2", T002 to "1", T004 to "4" and T003 to "3". A false return from the
            // helper ends the method with the retry message. A type outside these four makes no
            // call and falls through to the success message. Inside this method the parameter
            // hides the resInfo property.
            bool returnValue = false;
            try
            {
                if (resInfo.resType.Equals("T01,T001;"))
                {
                    //教案
                    if (!ResourseHelper.AddMyRes(resInfo.resId, resInfo.resourceFrom, "2"))
                    {
                        strMess = "操作失败,请重试";
                        return false;
                    }
                }
                if (resInfo.resType.Equals("T01,T002;"))
                {
                    //课件
                    if (!ResourseHelper.AddMyRes(resInfo.resId, resInfo.resourceFrom, "1"))
                    {
                        strMess = "操作失败,请重试";
                        return false;
                    }
                }
                if (resInfo.resType.Equals("T01,T004;"))
                {
                    //素材
                    if (!ResourseHelper.AddMyRes(resInfo.resId, resInfo.resourceFrom, "4"))
                    {
                        strMess = "操作失败,请重试";
                        return false;
                    }
                }
                if (resInfo.resType.Equals("T01,T003;"))
                {
                    //习题
                    if (!ResourseHelper.AddMyRes(resInfo.resId, resInfo.resourceFrom, "3"))
                    {
                        strMess = "操作失败,请重试";
                        return false;
                    }
                }
                strMess = "收藏成功";
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is written to a log named by today's date in yyyy-MM-dd form and
                // reported as a failure.
                strMess = "操作失败,请重试";
                returnValue = false;
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex, "AddMyRes");
            }

            return returnValue;
        }

        /// <summary>
        /// 切换上一个
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            // A linear search finds the current resource by resId, and if it is not in the list
            // nothing happens. For example, with three items, prev at index 0 shows the first-item
            // alert, while prev at index 2 opens index 1.
            for (int i = 0; i < ResList.Count; i++)
            {
                if (ResList[i].resId == resInfo.resId)
                {
                    if (i == 0)
                    {
                        Alert.Show("已经是第一个");
                        return;
                    }
                    resInfo = ResList[i - 1];
                    SelectChange_Click(resInfo);
                    return;
                }
            }
        }

        /// <summary>
        /// 切换下一个
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of btnPrev_Click: at the last index (Count - 1) it shows the last-item alert
            // instead of moving.
            for (int i = 0; i < ResList.Count; i++)
            {
                if (ResList[i].resId == resInfo.resId)
                {
                    if (i == ResList.Count - 1)
                    {
                        Alert.Show("已经是最后一个");
                        return;
                    }
                    resInfo = ResList[i + 1];
                    SelectChange_Click(resInfo);
                    return;
                }
            }
        }
       
        /// <summary>
        /// 打印
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // resView is set by OpenRes during Window_Loaded, so printing acts on the resource
            // currently shown.
            resView.Print();
        }

        /// <summary>
        /// 预览文件
        /// </summary>
        /// <param name="resList">需要预览的文件</param>
        /// <returns>成功true,失败false</returns>
        public bool OpenRes(ResourseInfo resList)
        {
            try
            {

                // The first call only creates and hosts the viewer. Later calls dispose the old
                // viewer's web component, clear the grid and host a fresh viewer, so webGrid holds
                // one viewer at a time.
                if (resView == null)
                {
                    resView = new global::ResView.MainWindow();

                    webGrid.Children.Clear();
                    webGrid.Children.Add(resView);
                }
                else
                {
                    resView.web.setDispose();
                    resView = null;
                    webGrid.Children.Clear();
                    resView = new global::ResView.MainWindow();
                    webGrid.Children.Add(resView);

                }
                // The extension is read from the resInfo property, while the id comes from the
                // parameter; SelectChange_Click sets resInfo to that same object first. Case is
                // ignored, so "MP4" goes to the video player, while other extensions and a null
                // one go to the document viewer.
                if (resInfo.resExt != null)
                {
                    if (resInfo.resExt.ToLower().Equals("swf") || resInfo.resExt.ToLower().Equals("flv") || resInfo.resExt.ToLower().Equals("mp4")  || resInfo.resExt.ToLower().Equals("mp3"))
                    {
                        // The URL is the server's preview base, then the resource id, then the
                        // logged-in user's account.
                        resView.VideoPaly(ServerConfig.SERVER_RES_VIEW2 + resList.resId+"&userAccount="+LoginInfo.UserId);
                    }
                    else
                    {
                        resView.OfficeView(ServerConfig.SERVER_RES_VIEW2 + resList.resId + "&userAccount=" + LoginInfo.UserId);
                    }
                }
                else
                {
                    resView.OfficeView(ServerConfig.SERVER_RES_VIEW2 + resList.resId + "&userAccount=" + LoginInfo.UserId);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false; SelectChange_Click does not check the
                // result.
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
                return false;
            }

        }

        /// <summary>
        /// 收藏到我的资源
        /// </summary>
        private void btnCollect_Click(object sender, RoutedEventArgs e)
        {
            bool added = false;
            // A user who isn't logged in first gets a modal login dialog owned by this window. The
            // add runs only if that login succeeded, so cancelling the login ends the click.
            if (!BBTPublic.IsLogin)
            {
                Login lo = new Login();
                lo.Owner = this;
                lo.ShowDialog();
                if(BBTPublic.IsLogin)
                {
                    string strMess = "";
                    added = AddMyRes(resInfo, ref strMess);
                    MsgBoxEx msg = new MsgBoxEx(1, strMess);
                    msg.Show();
                }
            }
            else
            {
                string strMess = "";
                added = AddMyRes(resInfo, ref strMess);
                MsgBoxEx msg = new MsgBoxEx(1, strMess);
                msg.Show();

            }
            // The favorites counter on the cloud window counts only resources AddMyRes added.
            if (added)
            {
                // Only a successful add increments Favorites and shows the badge with the new
                // count; for example, 3 becomes 4.
                _cloudResWindow.Favorites = _cloudResWindow.Favorites + 1;
                _cloudResWindow.boder_FavoritesCount.Visibility = Visibility.Visible;
                _cloudResWindow.txt_FavoritesCount.Text = _cloudResWindow.Favorites.ToString();
            }
        }

        /// <summary>
        /// 打开资源
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult requires the window to have been shown with ShowDialog; it
            // closes the window and returns true to that caller.
            this.DialogResult = true;
            this.Close();
        }
    }
}
