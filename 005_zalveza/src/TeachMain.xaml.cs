/*
 * Runs the receive loop for a TCP connection from a tablet ("pad") that remote-controls the
 * teaching window. Each received chunk is decoded as ASCII and split on commas, and the first
 * field selects a command. Most commands do their work inside Dispatcher.Invoke on the UI thread:
 * opening a package's resources and homework, paging or zooming the viewer in a tab, closing a
 * tab, resetting the blackboard, or changing pen settings. PreOperateFrom and CursorModel are set
 * to "pad"/"hide" while the pad drives the window and back to "PC"/"show" when the connection
 * ends. The raw message is kept in BBTPublic.SocketInfo and re-split inside the dispatched
 * lambdas. IsInsideFolder keeps locally built file paths under the temp folder.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using bbtPublic;
using zalveza.mycontrol;
using zalveza.ResView;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using zalveza.PublicClass;



namespace zalveza
{
    /// <summary>
    /// TeachMain.xaml 的交互逻辑
    /// </summary>
    public partial class TeachMain : Window
    {
        /// <summary>
        /// Resolves both paths with Path.GetFullPath, which folds "." and ".." segments, then does
        /// a prefix test. Example: with base C:\app\, "C:\app\temp\..\x.mp4" becomes
        /// "C:\app\x.mp4", which does not start with "C:\app\temp\", so the result is false.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            // GetFullPath throws on null, empty or malformed paths; the catch turns those cases
            // into "outside" so callers simply skip the item.
            try
            {
                string fullPath = Path.GetFullPath(path);
                string fullFolder = Path.GetFullPath(folder);
                // A trailing separator is needed so that a sibling such as "C:\app\temp2\a" does
                // not pass as inside "C:\app\temp".
                if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    fullFolder += Path.DirectorySeparatorChar;
                }
                // The comparison ignores case because Windows paths are case-insensitive, so
                // "TEMP\" and "temp\" must match.
                return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The parameter is typed object and cast to Socket, so any other argument throws before
        /// the loop starts. Receive blocks and all UI work goes through Dispatcher.Invoke, so this
        /// method must run on a thread other than the UI thread. It returns only when the peer
        /// closes or an exception ends the session.
        /// </summary>
        public void ReceiveMessage(object clientSocket)
        {
            {
                Socket myClientSocket = (Socket)clientSocket;
                // The pad is marked as the controlling side as soon as the loop starts, before the
                // first message arrives.
                PreOperateFrom = "pad";
                CursorModel = "hide";
                while (true)
                {

                    try
                    {
                        //通过clientSocket接收数据
                        int receiveNumber = myClientSocket.Receive(result);
                        // Zero bytes from Receive means the peer closed the connection gracefully.
                        // The socket is closed, PC mode is restored and the loop ends. Each
                        // Receive into the shared buffer `result` is handled as exactly one
                        // command.
                        if (receiveNumber == 0)
                        {
                            myClientSocket.Close();
                            PreOperateFrom = "PC";
                            CursorModel = "show";
                            break;
                        }
                        // Only the first receiveNumber bytes are decoded, so leftover bytes from a
                        // longer earlier message are ignored. The text is stored globally because
                        // the dispatched lambdas split it again when they run.
                        BBTPublic.SocketInfo = Encoding.ASCII.GetString(result, 0, receiveNumber).ToString();
                        // Field 0 is the command code. For most commands field 1 is the resId of
                        // the tab to act on. A missing field raises IndexOutOfRangeException,
                        // which reaches the outer catch and ends the session.
                        string[] socketInfoList = BBTPublic.SocketInfo.Split(',');
                        // SocketCout is set to 1 while a command is being handled and reset to 0
                        // after it. SocketIsBusines is set to 1 here and never cleared in this
                        // method.
                        BBTPublic.SocketCout = 1;
                        BBTPublic.SocketIsBusines = 1;
                        // Command "1" opens a package. Field 1 is the packageId and fields 2
                        // onward are resource or homework ids. The whole command runs on the UI
                        // thread, including its HTTP posts, so the window does not respond until
                        // they finish. This test stands outside the else-if chain that follows,
                        // but since the code differs, at most one branch runs.
                        if (socketInfoList[0].ToString() == "1")
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                                // A fresh MyResource gives every command "1" an empty resList.
                                // Command "9" later appends to this same list.
                                wpf = new MyResource();
                                // Both the resource list and the homework list are fetched again
                                // for each id. Example: "1,P7,a,b" runs two iterations; each posts
                                // both queries for package P7, the first matches entries with id
                                // "a" and the second entries with id "b".
                                for (int j = 2; j < socketInfoList1.Length; j++)
                                {
                                    try
                                    {
                                        // 资源信息
                                        ServerHelper myHelper = new ServerHelper();
                                        // The body is form-encoded: the logged-in account from
                                        // LoginInfo.userInfo plus the packageId.
                                        string postStr = "";
                                        postStr += "userAccount=" + LoginInfo.userInfo["userAccount"];
                                        postStr += "&packageId=" + socketInfoList1[1].ToString();

                                        string str1 = myHelper.PostData_test(ServerConfig.PackResList_URL, postStr);

                                        // A result of "01" is handled as a request failure. The
                                        // return exits the whole dispatched lambda, so the
                                        // remaining ids are skipped, the toolbar is not reset and
                                        // OpenRes is not called. The nested Dispatcher.Invoke is
                                        // already on the UI thread, so it runs immediately.
                                        if (str1 == "01")
                                        {
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                Alert.Show("资源加载失败！", this);
                                            }), null);
                                            return;
                                        }

                                        object obj1 = JsonConvert.DeserializeObject(str1);
                                        // The JSON must contain "code" and, after trimming, it
                                        // must equal "200". Otherwise resource matching is
                                        // skipped, but the homework query below still runs for
                                        // this id.
                                        JObject josn1 = JObject.Parse(str1);
                                        string code1 = josn1["code"].ToString();
                                        if ("200".Equals(code1.Trim()))
                                        {
                                            // A missing "result" key gives null, which skips
                                            // matching. A value that is not an array makes the
                                            // cast throw, which is caught per id below.
                                            JArray ja1 = (JArray)josn1["result"];
                                            if (ja1 != null)
                                            {


                                                foreach (JObject jo1 in ja1)
                                                {
                                                    // Only server entries whose packageResId equals the
                                                    // current id become a ResourseInfo. If several
                                                    // entries share that id, each one is added.
                                                    if (jo1["packageResId"].ToString() == socketInfoList1[j].ToString())
                                                    {
                                                        ResourseInfo res1 = new ResourseInfo();
                                                        res1.resName = jo1["resName"].ToString();
                                                        res1.FileUrl = jo1["downloadUrl"].ToString();
                                                        res1.resExt = jo1["extName"].ToString();
                                                        res1.resId = jo1["packageResId"].ToString();
                                                        res1.resType = jo1["resType"].ToString();
                                                        res1.resSize = jo1["resSize"].ToString();
                                                        // The value is read from the "jyyResId" key into the
                                                        // field jjyResId.
                                                        res1.jjyResId = jo1["jyyResId"].ToString(); // 教学应用资源id


                                                        // 判断资源是否存在（视频、音频、图片）(在resource下的temp文件夹)
                                                        if (res1.resExt.ToLower().Equals("mp4") || res1.resExt.ToLower().Equals("mp3") || res1.resExt.ToLower().Equals("wma") || res1.resType == "20")
                                                        {
                                                            // Media files (mp4, mp3 or wma, in any case) and
                                                            // type "20" get their local path from
                                                            // RecDetailClass.Get_ResFilePath, keyed by jjyResId
                                                            // and resourceFrom; the resId it writes back is not
                                                            // used. If the lookup throws, the item is not added,
                                                            // an alert is shown and matching continues.
                                                            try
                                                            {
                                                                string resId = "";
                                                                res1.LocalPath = RecDetailClass.Get_ResFilePath(res1.jjyResId, res1.resourceFrom, ref resId);
                                                                wpf.resList.Add(res1);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                this.Dispatcher.Invoke(new Action(() =>
                                                                {
                                                                    Alert.Show("资源加载失败！", this);
                                                                }), null);
                                                            }
                                                        }

                                                        // 判断资源是否存在
                                                        else
                                                        {

                                                            // Other types are cached as temp\{resId}.{extName}
                                                            // under the application folder. Both parts come from
                                                            // the server response.
                                                            string m_path = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + res1.resId + "." + res1.resExt;
                                                            // The containment check stops a resId or extension
                                                            // containing ".." or a rooted path from pointing
                                                            // outside temp. Such items are skipped without an
                                                            // alert and never reach resList.
                                                            if (!IsInsideFolder(m_path, AppDomain.CurrentDomain.BaseDirectory + "temp\\"))
                                                            {
                                                                continue;
                                                            }
                                                            // An existing file is reused as is. LocalPath is set
                                                            // in both branches, so SingledownWorker_DoWork
                                                            // receives res1 with its target path already filled
                                                            // in.
                                                            if (File.Exists(m_path))
                                                            {
                                                                res1.LocalPath = m_path;
                                                            }
                                                            else
                                                            {
                                                                res1.LocalPath = m_path;
                                                                SingledownWorker_DoWork(res1);
                                                            }
                                                            // The item is added whether it was cached or just
                                                            // passed to SingledownWorker_DoWork.
                                                            wpf.resList.Add(res1);

                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // 作业信息
                                        myHelper = new ServerHelper();
                                        // This query sends only the packageId, with no
                                        // userAccount.
                                        StringBuilder str = new StringBuilder();
                                        str.Append("packageId=" + socketInfoList1[1].ToString());


                                        string strR = myHelper.PostData_test(ServerConfig.SERVER_HOMEWORK_QUERY_URL, str.ToString());
                                        // A failure here also returns from the whole lambda, so no
                                        // window changes are made and OpenRes is not called.
                                        if (strR == "01")
                                        {
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                Alert.Show("作业加载失败！", this);
                                            }), null);
                                            return;
                                        }

                                        // code1 is reused for the homework response and must again
                                        // be "200" after trimming.
                                        JObject jo = JObject.Parse(strR);
                                        code1 = jo["code"].ToString();
                                        if ("200".Equals(code1.Trim()))
                                        {
                                            JArray ja = (JArray)jo["result"];
                                            if (ja != null)
                                            {
                                                foreach (JObject jor in ja)
                                                {
                                                    // Homework entries match on workId. Each match is
                                                    // built with an empty extension and resType "20", so
                                                    // the media-or-type-20 test below is always true for
                                                    // them.
                                                    if (jor["workId"].ToString() == socketInfoList1[j].ToString())
                                                    {
                                                        ResourseInfo res1 = new ResourseInfo();
                                                        res1.resName = jor["workTitle"].ToString();  // 资源名称
                                                        res1.resExt = ""; // 资源后缀
                                                        res1.resId = jor["workId"].ToString(); // 资源Id
                                                        res1.resType = "20"; // 资源类型
                                                        res1.resSize = ""; // 资源大小
                                                        res1.jjyResId = jor["workId"].ToString(); // 教学应用资源id


                                                        // 判断资源是否存在（视频、音频、图片）(资源在云盘已下载)
                                                        if (res1.resExt.ToLower().Equals("mp4") || res1.resExt.ToLower().Equals("mp3") || res1.resExt.ToLower().Equals("wma") || res1.resType == "20")
                                                        {
                                                            try
                                                            {
                                                                string resId = "";
                                                                // The homework's local path is looked up by workId
                                                                // through the same RecDetailClass call used for
                                                                // media. If the lookup throws, the item is not added
                                                                // and a homework alert is shown.
                                                                res1.LocalPath = RecDetailClass.Get_ResFilePath(res1.jjyResId, res1.resourceFrom, ref resId);
                                                                wpf.resList.Add(res1);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                this.Dispatcher.Invoke(new Action(() =>
                                                                {
                                                                    Alert.Show("作业加载失败！", this);
                                                                }), null);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }


                                    }
                                    catch (Exception e)
                                    {
                                        // Any exception within one id's iteration is caught here,
                                        // for example a missing JSON key (the JObject indexer
                                        // returns null, so ToString throws) or a parse error. The
                                        // alert is shown and the next id is processed.
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            Alert.Show("资源加载失败！", this);
                                        }), null);
                                    }
                                }

                                // Once all ids are processed, the side toolbars are hidden and the
                                // tool buttons switch to the images under skin/shouke, loaded as
                                // application resources through pack URIs.
                                ViewTool_Left.Visibility = Visibility.Hidden;
                                ViewTool_Right.Visibility = Visibility.Hidden;

                                Uri tmpUri = new Uri("pack://application:,,,/skin/shouke/hbax.png");
                                blackPen.Background = new ImageBrush(new BitmapImage(tmpUri));
                                tmpUri = new Uri("pack://application:,,,/skin/shouke/xpc.png");
                                btnErase.Background = new ImageBrush(new BitmapImage(tmpUri));
                                tmpUri = new Uri("pack://application:,,,/skin/shouke/jt.png");
                                imgJt.Background = new ImageBrush(new BitmapImage(tmpUri));
                                tmpUri = new Uri("pack://application:,,,/skin/shouke/sb.png");
                                imgMouse.Background = new ImageBrush(new BitmapImage(tmpUri));

                                // DrawBg stays 1 while resources are open. Command "6" sets it
                                // back to 0 when the last tab closes, and command "13" does the
                                // same when it clears the tabs.
                                DrawBg = 1;

                                // The pen turns black unless the pad has already chosen a colour
                                // with command "17", which sets IsNewUpdate. Command "13" clears
                                // IsNewUpdate again.
                                if (!IsNewUpdate)
                                {
                                    PanColor = Colors.Black;
                                }

                                // The list may be empty if no id matched. OpenRes is then called
                                // with nothing to add.
                                OpenRes(wpf.resList, "1");
                                PreOperateFrom = "pad";
                                CursorModel = "hide";


                            }), null);
                        }
                        // Command "2" selects the tab whose resId equals field 1. For a ppt_viewer
                        // with a dsoFramer, or a word_viewer or excel_viewer with an inkCanvas, it
                        // activates that viewer and calls its ViewTool_NextClick. Tabs with any
                        // other content are only selected.
                        if (socketInfoList[0].ToString() == "2")
                        {
                            // 上一页
                            PreOperateFrom = "pad";
                            CursorModel = "hide";
                            // The split happens on the receive thread, and the lambda captures the
                            // array.
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // Every tab's Tag must be a ResourseInfo, or the resId read throws
                                // inside the lambda. Dispatcher.Invoke rethrows that exception on
                                // this thread, where the outer catch ends the session.
                                foreach (TabItem t in tabControl.Items)
                                {
                                    if ((t.Tag as ResourseInfo).resId == socketInfoList1[1].ToString())
                                    {
                                        tabControl.SelectedItem = t;
                                        object obj = ((t as TabItem).Content as object);
                                        // GetType() is compared exactly, so a subclass of a viewer
                                        // type matches none of the branches.
                                        if (obj.GetType() == typeof(ppt_viewer) && (obj as ppt_viewer).dsoFramer != null)
                                        {
                                            ppt_viewer s = (obj as ppt_viewer);
                                            s.Focus();
                                            s.dsoFramer.Activate();
                                            // The viewer is stored in the window's field, so later
                                            // window-level calls act on this tab's viewer.
                                            this.pptview = s;
                                            pptview.ViewTool_NextClick(null, null);
                                        }
                                        else if (obj.GetType() == typeof(word_viewer) && (obj as word_viewer).inkCanvas != null)
                                        {

                                            word_viewer s = (obj as word_viewer);
                                            s.Focus();
                                            s.dsoFramer.Activate();

                                            this.wordview = s;
                                            wordview.ViewTool_NextClick(null, null);
                                        }
                                        else if (obj.GetType() == typeof(excel_viewer) && (obj as excel_viewer).inkCanvas != null)
                                        {

                                            excel_viewer s = (obj as excel_viewer);
                                            s.Focus();

                                            this.excelviewer = s;
                                            excelviewer.ViewTool_NextClick(null, null);
                                        }
                                    }
                                }
                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "3")
                        {
                            // 下一页
                            PreOperateFrom = "pad";
                            // Command "3" is the same tab lookup as "2", but it calls each
                            // viewer's ViewTool_PreClick.
                            CursorModel = "hide";
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                foreach (TabItem t in tabControl.Items)
                                {
                                    if ((t.Tag as ResourseInfo).resId == socketInfoList1[1].ToString())
                                    {
                                        tabControl.SelectedItem = t;
                                        object obj = ((t as TabItem).Content as object);
                                        if (obj.GetType() == typeof(ppt_viewer) && (obj as ppt_viewer).dsoFramer != null)
                                        {
                                            ppt_viewer s = (obj as ppt_viewer);
                                            s.Focus();
                                            s.dsoFramer.Activate();
                                            this.pptview = s;
                                            pptview.ViewTool_PreClick(null, null);
                                        }
                                        else if (obj.GetType() == typeof(word_viewer) && (obj as word_viewer).inkCanvas != null)
                                        {

                                            word_viewer s = (obj as word_viewer);
                                            s.Focus();
                                            s.dsoFramer.Activate();

                                            this.wordview = s;
                                            wordview.ViewTool_PreClick(null, null);
                                        }
                                        else if (obj.GetType() == typeof(excel_viewer) && (obj as excel_viewer).inkCanvas != null)
                                        {

                                            excel_viewer s = (obj as excel_viewer);
                                            s.Focus();

                                            this.excelviewer = s;
                                            excelviewer.ViewTool_PreClick(null, null);
                                        }
                                    }
                                }
                            }), null);

                        }
                        else if (socketInfoList[0].ToString() == "4")
                        {
                            // 刷新图片
                            PreOperateFrom = "pad";
                            // Command "4" selects the matching tab, but only a ppt_viewer with a
                            // dsoFramer is refreshed.
                            CursorModel = "hide";
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                foreach (TabItem t in tabControl.Items)
                                {
                                    if ((t.Tag as ResourseInfo).resId == socketInfoList1[1].ToString())
                                    {
                                        tabControl.SelectedItem = t;
                                        object obj = ((t as TabItem).Content as object);
                                        if (obj.GetType() == typeof(ppt_viewer) && (obj as ppt_viewer).dsoFramer != null)
                                        {
                                            ppt_viewer s = (obj as ppt_viewer);
                                            s.Focus();
                                            s.dsoFramer.Activate();
                                            this.pptview = s;
                                            pptview.ViewTool_RefreshClick(null, null);
                                        }
                                    }
                                }
                            }), null);

                        }
                        else if (socketInfoList[0].ToString() == "5")
                        {
                            // 课件切换
                            PreOperateFrom = "pad";
                            // Command "5" only changes the selection. If several tabs share the
                            // resId, each one is selected in turn, so the last match in tab order
                            // ends up selected.
                            CursorModel = "hide";
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                foreach (TabItem t in tabControl.Items)
                                {
                                    if ((t.Tag as ResourseInfo).resId == socketInfoList1[1].ToString())
                                    {
                                        tabControl.SelectedItem = t;
                                    }
                                }
                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "6")
                        {
                            // 关资源
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // Command "6" closes the tab for resId field 1, but only if its
                                // visual tree contains a Button named "btnClose".
                                string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                                foreach (TabItem t in tabControl.Items)
                                {
                                    if ((t.Tag as ResourseInfo).resId == socketInfoList1[1].ToString())
                                    {
                                        // A tab without that button is left open, and the loop
                                        // keeps looking for another tab with the same resId.
                                        Button closeButton = FindFirstVisualChild<Button>(t, "btnClose");
                                        if (closeButton != null)
                                        {
                                            // 关闭资源
                                            bool bResult = ReleaseOpenedRes(t);
                                            // If ReleaseOpenedRes reports failure, the loop stops
                                            // and the tab stays open with its content intact.
                                            if (!bResult)
                                                break;


                                            PreOperateFrom = "pad";
                                            CursorModel = "hide";
                                            // The content is detached before the tab is removed.
                                            // tabItemCount_Changed then updates the tab control
                                            // height, and the resource is dropped from resOpenList
                                            // so both collections stay in step.
                                            t.Content = null;
                                            this.tabControl.Items.Remove(t);
                                            // 设置tabControl高度
                                            tabItemCount_Changed();
                                            // 移除打开资源集合
                                            resOpenList.Remove(t.Tag as ResourseInfo);
                                            // When the last tab closes, the resource panel and
                                            // switch buttons are hidden and the blackboard returns
                                            // to pen drawing on the current canvas page.
                                            if (this.tabControl.Items.Count == 0)
                                            {
                                                this.border_res.Visibility = Visibility.Hidden;
                                                this.btnSwitchKj.Visibility = Visibility.Hidden;
                                                this.btnSwitchLb.Visibility = Visibility.Hidden;
                                                this.DrawBg = 0;
                                                ViewTool_Left.Visibility = Visibility.Visible;
                                                ViewTool_Right.Visibility = Visibility.Visible;

                                                this.drawMode = "drawPen";
                                                // InitPen_2 prepares the pen on the current canvas,
                                                // which is put in Ink mode and made the active
                                                // inkCanv.
                                                this.InitPen_2(this.listCanvas[canvasIndex]);
                                                this.listCanvas[canvasIndex].EditingMode = System.Windows.Controls.InkCanvasEditingMode.Ink;
                                                this.inkCanv = listCanvas[canvasIndex];
                                                // Each handler is removed before it is added, so
                                                // closing tabs repeatedly never attaches it twice.
                                                // Removing a handler that is not attached does
                                                // nothing.
                                                this.inkCanv.StrokeCollected -= new System.Windows.Controls.InkCanvasStrokeCollectedEventHandler(this.inkCanv_StrokeCollected);
                                                this.inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(this.inkCanv_StrokeErasing);
                                                this.inkCanv.StrokeErased -= new System.Windows.RoutedEventHandler(this.inkCanv_StrokeErased);
                                                this.inkCanv.StrokeCollected += new System.Windows.Controls.InkCanvasStrokeCollectedEventHandler(this.inkCanv_StrokeCollected);
                                                this.inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(this.inkCanv_StrokeErasing);
                                                this.inkCanv.StrokeErased += new System.Windows.RoutedEventHandler(this.inkCanv_StrokeErased);

                                            }

                                            // This break is required: the tab was removed from
                                            // tabControl.Items, and continuing the foreach over a
                                            // changed collection would throw.
                                            break;
                                        }

                                    }
                                }


                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "7")
                        {
                            // 图片放大
                            PreOperateFrom = "pad";
                            // Command "7" zooms in on the matching tab's PictureViewer or
                            // TaskViewer. Other tab contents are only selected.
                            CursorModel = "hide";
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                foreach (TabItem t in tabControl.Items)
                                {
                                    if ((t.Tag as ResourseInfo).resId == socketInfoList1[1].ToString())
                                    {
                                        tabControl.SelectedItem = t;
                                        object obj_1 = ((t as TabItem).Content as object);
                                        if (obj_1.GetType() == typeof(PictureViewer))
                                        {
                                            PictureViewer s = (obj_1 as PictureViewer);
                                            this.PicViewer.Focus();
                                            // The PicViewer field is pointed at this tab's viewer
                                            // before zooming. Focus is called on the field's
                                            // previous value, not on this viewer.
                                            this.PicViewer = s;
                                            this.PicViewer.ViewTool_ZoomInClick(null, null);
                                        }
                                        else if (obj_1.GetType() == typeof(TaskViewer))
                                        {
                                            // TaskViewer is focused directly and stored in
                                            // taskViewer before zooming.
                                            TaskViewer s = (obj_1 as TaskViewer);
                                            s.Focus();

                                            this.taskViewer = s;
                                            this.taskViewer.ViewTool_ZoomInClick(null, null);
                                        }

                                    }
                                }
                            }), null);

                        }
                        else if (socketInfoList[0].ToString() == "8")
                        {
                            // 图片缩小
                            PreOperateFrom = "pad";
                            // Command "8" mirrors "7", calling ViewTool_ZoomOutClick instead.
                            CursorModel = "hide";
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                foreach (TabItem t in tabControl.Items)
                                {
                                    if ((t.Tag as ResourseInfo).resId == socketInfoList1[1].ToString())
                                    {
                                        tabControl.SelectedItem = t;
                                        object obj_1 = ((t as TabItem).Content as object);
                                        if (obj_1.GetType() == typeof(PictureViewer))
                                        {
                                            PictureViewer s = (obj_1 as PictureViewer);
                                            this.PicViewer.Focus();
                                            this.PicViewer = s;
                                            this.PicViewer.ViewTool_ZoomOutClick(null, null);
                                        }
                                        else if (obj_1.GetType() == typeof(TaskViewer))
                                        {
                                            TaskViewer s = (obj_1 as TaskViewer);
                                            s.Focus();

                                            this.taskViewer = s;
                                            this.taskViewer.ViewTool_ZoomOutClick(null, null);
                                        }
                                    }
                                }
                            }), null);

                        }
                        else if (socketInfoList[0].ToString() == "9")
                        {
                            // 加载备课
                            PreOperateFrom = "pad";
                            // Command "9" opens one prepared item. The fields are id, extension,
                            // name and jjyResId. Example: "9,R5,pptx,Lesson,J9" uses temp\R5.pptx
                            // with resId R5 and jjyResId J9. Unlike command "1", the file check
                            // and download run on the receive thread.
                            CursorModel = "hide";
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');

                            string m_path = AppDomain.CurrentDomain.BaseDirectory + "\\temp\\" + socketInfoList1[1].ToString() + "." + socketInfoList1[2].ToString();
                            // Both arguments pass through GetFullPath, so the same normalised
                            // prefix is compared. A path that resolves outside temp causes the
                            // command to be ignored without an alert.
                            if (IsInsideFolder(m_path, AppDomain.CurrentDomain.BaseDirectory + "\\temp\\"))
                            {
                                ResourseInfo res1 = new ResourseInfo();
                                res1.resName = socketInfoList1[3].ToString();  // 资源名称
                                res1.resExt = socketInfoList1[2].ToString(); // 资源后缀
                                res1.resId = socketInfoList1[1].ToString(); // 资源Id
                                res1.resType = "20"; // 资源类型
                                res1.resSize = ""; // 资源大小
                                res1.jjyResId = socketInfoList1[4].ToString(); // 教学应用资源id

                                // 判断资源是否存在（视频、音频、图片）(在resource下的temp文件夹)
                                if (File.Exists(m_path))
                                {
                                    res1.LocalPath = m_path;
                                }
                                else
                                {
                                    res1.LocalPath = m_path;
                                    // This call finishes on the receive thread before the UI is
                                    // asked to open the item.
                                    SingledownWorker_DoWork(res1);
                                }
                                // The item is appended to the resList built by the last command
                                // "1". The whole list, including items already opened, is passed
                                // to OpenRes with "" instead of "1".
                                wpf.resList.Add(res1);
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    OpenRes(wpf.resList, "");
                                }), null);
                            }
                        }
                        else if (socketInfoList[0].ToString() == "10")
                        {
                            // 隐藏课件
                            PreOperateFrom = "pad";
                            // Commands "10" and "11" call the same click handlers as the on-screen
                            // switch buttons, passing null for sender and event arguments.
                            CursorModel = "hide";
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                btnSwitchLb_Click(null, null);
                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "11")
                        {
                            // 显示课件
                            PreOperateFrom = "pad";
                            CursorModel = "hide";
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                btnSwitchKj_Click(null, null);
                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "12")
                        {
                            // 图片标注
                            PreOperateFrom = "pad";
                            CursorModel = "hide";
                            // Command "12" only records a flag and the image id from field 1 for
                            // other code to read. It makes no UI change.
                            BBTPublic.SocketImgCout = 1;
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                            socketImgID = socketInfoList1[1].ToString();
                        }
                        else if (socketInfoList[0].ToString() == "13")
                        {
                            // 启用连接PAD上课的方式
                            string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                            // Command "13" saves the pad's IP for ConSocket and opens the outgoing
                            // connection. If the first attempt throws, a new IPv4 TCP socket is
                            // created and opened once more. A second failure reaches the outer
                            // catch and ends this session.
                            BBTPublic.SocketPadIP = socketInfoList1[1].ToString();
                            try
                            {
                                ConSocket.conSocket.openSocket();
                            }
                            catch (Exception ex)
                            {
                                ConSocket.clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                ConSocket.conSocket.openSocket();
                            }

                            // This is set before the UI reset below, while that reset is still
                            // waiting to run.
                            isConnectionPad = true;
                            this.Dispatcher.Invoke(new Action(() =>
                            {

                                // The QR code panel is hidden because the pad is now connected.
                                this.Pad_QRC.Visibility = Visibility.Hidden;
                                this.Pad_QRC.IsShowQRC = false;

                                // Any open tabs and the open-resource list are cleared, and the
                                // resource panel is hidden.
                                if (this.tabControl.Items.Count > 0 || resOpenList.Count > 0)
                                {
                                    this.tabControl.Items.Clear();
                                    resOpenList.Clear();
                                    this.border_res.Visibility = Visibility.Hidden;
                                    this.btnSwitchKj.Visibility = Visibility.Hidden;
                                    this.btnSwitchLb.Visibility = Visibility.Hidden;
                                    this.DrawBg = 0;
                                }


                                // The blackboard is rebuilt as a single page. listCanvas must be
                                // cleared and canvasIndex set to 0 before AddCavas, so that the
                                // new canvas is listCanvas[0] when InitPen_2 and the border use
                                // it. The pen is reset to white, thickness 5, with IsNewUpdate
                                // cleared.
                                drawMode = "drawPen";
                                PanColor = Colors.White;
                                border_blackboard.Child = null;
                                listCanvas.Clear();
                                canvasIndex = 0;
                                AddCavas();
                                PenThickness = 5;
                                IsNewUpdate = false;
                                InitPen_2(listCanvas[0]);//初始化笔
                                topPageInfo.lblPageInfo.Text = "1/1";




                                // The new canvas is attached and its stroke handlers are rewired,
                                // removing each first so none is attached twice.
                                this.border_blackboard.Child = this.listCanvas[0];
                                inkCanv = listCanvas[canvasIndex];
                                this.inkCanv.StrokeCollected -= new System.Windows.Controls.InkCanvasStrokeCollectedEventHandler(this.inkCanv_StrokeCollected);
                                this.inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(this.inkCanv_StrokeErasing);
                                this.inkCanv.StrokeErased -= new System.Windows.RoutedEventHandler(this.inkCanv_StrokeErased);
                                this.inkCanv.StrokeCollected += new System.Windows.Controls.InkCanvasStrokeCollectedEventHandler(this.inkCanv_StrokeCollected);
                                this.inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(this.inkCanv_StrokeErasing);
                                this.inkCanv.StrokeErased += new System.Windows.RoutedEventHandler(this.inkCanv_StrokeErased);
                                PreOperateFrom = "pad";
                                CursorModel = "hide";
                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "14")
                        {
                            // 上一页PPT
                            this.Dispatcher.Invoke(new Action(() =>
                            {

                                PreOperateFrom = "pad";
                                CursorModel = "hide";
                                // Commands "14" and "15" call the window's own page handlers,
                                // which work on whichever viewer the window currently holds, not
                                // on a tab looked up by id.
                                ViewTool_PreClick(null, null);
                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "15")
                        {
                            // 下一页PPT
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                PreOperateFrom = "pad";
                                CursorModel = "hide";
                                ViewTool_NextClick(null, null);
                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "17")
                        {
                            // 切换画笔颜色和粗细
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                PreOperateFrom = "pad";
                                CursorModel = "hide";
                                // Command "17" is driven by field 1. Codes 0–4 pick white, blue,
                                // red, black or yellow and set IsNewUpdate. Codes 5–9 set the
                                // thickness to 5, 8, 11, 14 or 17 (steps of 3). Code 10 switches
                                // back to pen mode. Example: "17,7" gives thickness 11. Draw()
                                // runs afterwards for every code, including unknown ones.
                                string[] socketInfoList1 = BBTPublic.SocketInfo.Split(',');
                                if (socketInfoList1[1].ToString() == "0")
                                {
                                    IsNewUpdate = true;
                                    PanColor = Colors.White;

                                }
                                if (socketInfoList1[1].ToString() == "1")
                                {
                                    IsNewUpdate = true;
                                    PanColor = Colors.Blue;

                                }
                                if (socketInfoList1[1].ToString() == "2")
                                {
                                    IsNewUpdate = true;
                                    PanColor = Colors.Red;

                                }
                                if (socketInfoList1[1].ToString() == "3")
                                {
                                    IsNewUpdate = true;
                                    PanColor = Colors.Black;

                                }
                                if (socketInfoList1[1].ToString() == "4")
                                {
                                    IsNewUpdate = true;
                                    PanColor = Colors.Yellow;

                                }


                                if (socketInfoList1[1].ToString() == "5")
                                {
                                    PenThickness = 5;
                                }
                                if (socketInfoList1[1].ToString() == "6")
                                {
                                    PenThickness = 8;
                                }
                                if (socketInfoList1[1].ToString() == "7")
                                {
                                    PenThickness = 11;
                                }
                                if (socketInfoList1[1].ToString() == "8")
                                {
                                    PenThickness = 14;
                                }
                                if (socketInfoList1[1].ToString() == "9")
                                {
                                    PenThickness = 17;
                                }
                                if (socketInfoList1[1].ToString() == "10")
                                {
                                    drawMode = "drawPen";
                                }
                                Draw();
                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "18")
                        {
                            // 鼠标
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // Commands "18" and "19" call the mouse and pen tool handlers with
                                // null arguments, as if the buttons had been pressed.
                                PreOperateFrom = "pad";
                                CursorModel = "hide";
                                imgMouse_MouseLeftButtonDown(null, null);

                            }), null);
                        }
                        else if (socketInfoList[0].ToString() == "19")
                        {
                            // 画笔
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                PreOperateFrom = "pad";
                                CursorModel = "hide";
                                blackPen_Click(null, null);

                            }), null);
                        }
                        // The counter is cleared only when handling completes without an
                        // exception. A return inside a command "1" lambda only leaves that lambda,
                        // so this line still runs.
                        BBTPublic.SocketCout = 0;


                    }
                    catch (Exception e)
                    {
                        // Any exception from Receive, parsing or a rethrown Dispatcher.Invoke ends
                        // the session. The socket is closed and PC control is restored, so one bad
                        // message drops the pad connection.
                        Console.WriteLine(e.Message);
                        // Shutdown throws too when the pad reset the connection.
                        try
                        {
                            myClientSocket.Shutdown(SocketShutdown.Both);
                        }
                        catch (Exception)
                        {
                        }
                        // Close is called whether or not Shutdown succeeded, and the mode fields
                        // are then reset to PC values before the loop exits.
                        myClientSocket.Close();
                        PreOperateFrom = "PC";
                        CursorModel = "show";
                        break;
                    }


                }
            }
        }
    }
}
