/*
 * Carries out teaching-window commands that arrive as comma-separated text in
 * BBTPublic.SocketInfo; each private handler splits that string and usually reads index 1 as its
 * argument. The loader fetches the resource and homework lists of a package and opens the matching
 * items in tabs. The other handlers close one tab, reset the blackboard, turn pages, change pen
 * colour or width, or call the window's existing click handlers with null arguments. Many of them
 * also set PreOperateFrom to "pad" and CursorModel to "hide". The nested POINT, MONITORINFO and
 * RECT types follow the Win32 structure layouts for interop.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using zalveza.PublicClass;
using zalveza.mycontrol;
using bbtPublic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace zalveza
{
    /// <summary>
    /// TeachMain.xaml 的交互逻辑
    /// </summary>
    public partial class TeachMain : Window
    {
        #region 定义模块通用的变量

        /// <summary>
        /// 写入socket收到的数据
        /// </summary>
        public static byte[] result = new byte[1024];
        /// <summary>
        /// 鼠标事件钩子ID
        /// </summary>
        private static int hMouseHook = 0;

        #endregion
        #region 获取Socket中的指令信息
        /// <summary>
        /// 获取资源
        /// </summary>
        private void fz()
        {
            // Index 1 holds the package id and every index from 2 on holds one item id, so
            // "x,P1,R5,R9" loads R5 and R9 from package P1; index 0 is not read here.
            string[] socketInfoList = BBTPublic.SocketInfo.Split(',');
            //教师端
            wpf = new MyResource();
            //socket更新资源
            for (int i = 2; i < socketInfoList.Length; i++)
            {
                // Any exception while handling one id is caught below, shown as an alert, and the
                // loop moves on to the next id.
                try
                {
                    //获取课件详细
                    ServerHelper sh = new ServerHelper();
                    string Param = "";
                    // The body is form-encoded, and LoginInfo.userInfo must already hold
                    // "userAccount" or the indexer throws into the catch below.
                    Param = Param + "userAccount=" + LoginInfo.userInfo["userAccount"].ToString();
                    Param = Param + "&packageId=" + socketInfoList[1].ToString();
                    string urlPh = sh.PostData_test(ServerConfig.PackResList_URL, Param);
                    // "01" is the failure value of PostData_test; the return leaves fz entirely,
                    // so the toolbar setup and OpenRes after the loop never run and items gathered
                    // for earlier ids stay unopened.
                    if (urlPh == "01")
                    {
                        // The alert goes through the window's Dispatcher so that it runs on the UI
                        // thread.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Alert.Show("资源加载失败！", this);
                        }));
                        return;
                    }

                    object objCase = JsonConvert.DeserializeObject(urlPh);
                    // A trimmed "code" of "200" means success; any other code skips the resource
                    // step for this id without an alert and goes on to homework.
                    JObject objall = JObject.Parse(urlPh);
                    string code = objall["code"].ToString();
                    if ("200".Equals(code.Trim()))
                    {
                        // A missing "result" gives null and skips the step; a non-array value
                        // fails the cast and lands in the outer catch.
                        JArray objArr = (JArray)objall["result"];
                        if (objArr != null)
                        {
                            //将资源包中的试题转换为相应的对象
                            foreach (JObject res in objArr)
                            {
                                // Only entries whose packageResId equals the current id are taken,
                                // so an id absent from the list adds nothing, and repeated entries
                                // would each be added.
                                if (res["packageResId"].ToString() == socketInfoList[i].ToString())
                                {
                                    ResourseInfo ri = new ResourseInfo();
                                    ri.resName = res["resName"].ToString();
                                    ri.FileUrl = res["downloadUrl"].ToString();
                                    ri.resExt = res["extName"].ToString();
                                    ri.resId = res["packageResId"].ToString();
                                    ri.resType = res["resType"].ToString();
                                    ri.resSize = res["resSize"].ToString();
                                    ri.jjyResId = res["jyyResId"].ToString();
                                    //如果是视频类资源
                                    if (ri.resExt.ToLower().Equals("mp4") || ri.resExt.ToLower().Equals("mp3") || ri.resExt.ToLower().Equals("wma") || ri.resType == "20")
                                    {
                                        try
                                        {
                                            string fileName = "";
                                            ri.LocalPath = RecDetailClass.Get_ResFilePath(ri.jjyResId, ri.resourceFrom, ref fileName);
                                            //前面已经下载了，此处只要加入资源到资源列表即可
                                            this.wpf.resList.Add(ri);
                                        }
                                        catch (Exception ex)
                                        {
                                            // A lookup failure skips only this item; the rest
                                            // of the load still opens.
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                Alert.Show("资源加载失败！", this);
                                            }));
                                        }

                                    }
                                    else
                                    {
                                        // Other files are cached under the application base
                                        // directory, so resId "R5" with extension "pdf" gives
                                        // <base>temp\R5.pdf.
                                        string p = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + ri.resId + "." + ri.resExt;
                                        if (File.Exists(p))
                                        {
                                            ri.LocalPath = p;
                                        }
                                        else
                                        {
                                            // The same path is stored whether or not the file
                                            // exists; SingledownWorker_DoWork is called directly
                                            // with the item only when the file is absent.
                                            ri.LocalPath = p;
                                            //调用下载文件的方法
                                            SingledownWorker_DoWork(ri);
                                        }

                                        // The item is added whatever the download outcome.
                                        this.wpf.resList.Add(ri);
                                    }
                                }
                            }
                        }
                    }


                    //获取课件中的作业
                    sh = new ServerHelper();
                    StringBuilder paramNew = new StringBuilder();
                    // The homework query sends only the package id, without the user account.
                    paramNew.Append("packageId=" + socketInfoList[1].ToString());
                    urlPh = sh.PostData_test(ServerConfig.SERVER_HOMEWORK_QUERY_URL, paramNew.ToString());
                    if (urlPh == "01")
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Alert.Show("作业加载失败！", this);
                        }));
                        return;
                    }

                    JObject objallNew = JObject.Parse(urlPh);
                    code = objallNew["code"].ToString();
                    if ("200".Equals(code.Trim()))
                    {
                        JArray objArrNew = (JArray)objallNew["result"];
                        if (objArrNew != null)
                        {
                            //将资源包中的作业转换为相应的对象
                            foreach (JObject res in objArrNew)
                            {
                                // Homework is matched by workId, so one id from the socket string
                                // can match a resource, a homework, or both.
                                if (res["workId"].ToString() == socketInfoList[i].ToString())
                                {
                                    ResourseInfo ri = new ResourseInfo();
                                    ri.resName = res["workTitle"].ToString();
                                    // With an empty extension and resType fixed to "20", the media
                                    // branch below is always taken, and the path is looked up by
                                    // workId.
                                    ri.resExt = "";
                                    ri.resId = res["workId"].ToString();
                                    ri.resType = "20";
                                    ri.resSize = "";
                                    ri.jjyResId = res["workId"].ToString();
                                    //如果是视频类资源
                                    if (ri.resExt.ToLower().Equals("mp4") || ri.resExt.ToLower().Equals("mp3") || ri.resExt.ToLower().Equals("wma") || ri.resType == "20")
                                    {
                                        try
                                        {
                                            string fileName = "";
                                            ri.LocalPath = RecDetailClass.Get_ResFilePath(ri.jjyResId, ri.resourceFrom, ref fileName);
                                            //前面已经下载了，此处只要加入资源到资源列表即可
                                            this.wpf.resList.Add(ri);
                                        }
                                        catch (Exception ex)
                                        {
                                            // A lookup failure drops only this homework item and
                                            // shows the homework alert.
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                Alert.Show("作业加载失败！", this);
                                            }));
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ef)
                {
                    // Catches parse errors, missing JSON keys and bad casts for the whole id and
                    // moves on to the next one.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        Alert.Show("资源加载失败！", this);
                    }));
                }
            }
            // Runs after every id has been handled: hides the view tools and skins the tool
            // buttons from images packed under skin/shouke.
            ViewTool_Left.Visibility = Visibility.Hidden;
            ViewTool_Right.Visibility = Visibility.Hidden;
            Uri imgUri = new Uri("pack://application:,,,/skin/shouke/hbax.png", UriKind.Absolute);
            blackPen.Background = new ImageBrush(new BitmapImage(imgUri));

            imgUri = new Uri("pack://application:,,,/skin/shouke/xpc.png", UriKind.Absolute);
            btnErase.Background = new ImageBrush(new BitmapImage(imgUri));

            imgUri = new Uri("pack://application:,,,/skin/shouke/jt.png", UriKind.Absolute);
            imgJt.Background = new ImageBrush(new BitmapImage(imgUri));

            imgUri = new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute);
            imgMouse.Background = new ImageBrush(new BitmapImage(imgUri));
            // DrawBg 1 marks that resources cover the board.
            this.DrawBg = 1;
            // IsNewUpdate is set by gk whenever the pad picks a colour, so that choice survives
            // here; without one the pen falls back to black.
            if (this.IsNewUpdate == false)
            {
                this.PanColor = Colors.Black;
            }
            // wpf is rebuilt at the start of fz, so only the items from this command are opened.
            this.OpenRes(wpf.resList, "1");
            this.PreOperateFrom = "pad";
            this.CursorModel = "hide";
        }
        /// <summary>
        /// Socket关闭课件列表
        /// </summary>
        private void gd()
        {
            //获取课件详细
            string[] socketInfoList = BBTPublic.SocketInfo.Split(',');
            // Every tab's Tag is expected to be a ResourseInfo; its resId is compared with index 1
            // of the socket string.
            foreach (TabItem item in tabControl.Items)
            {
                ResourseInfo ri = item.Tag as ResourseInfo;
                if (ri.resId == socketInfoList[1].ToString())
                {
                    //获取关闭按钮
                    Button btnClose = FindFirstVisualChild<Button>(item, "btnClose");
                    // Tabs without a "btnClose" child are passed over even when their id matches.
                    if (btnClose != null)
                    {
                        //释放资源
                        bool flag = this.ReleaseOpenedRes(item);
                        // If ReleaseOpenedRes reports failure, the tab stays open and the search
                        // stops.
                        if (!flag)
                        {
                            //退出遍历
                            break;
                        }

                        this.PreOperateFrom = "pad";
                        this.CursorModel = "hide";
                        // Content is cleared before the tab leaves the control.
                        item.Content = null;
                        //从选项卡中移除
                        tabControl.Items.Remove(item);
                        //处理选项卡数量改变时的处理
                        this.tabItemCount_Changed();

                        //移除此资源
                        resOpenList.Remove(item.Tag as ResourseInfo);

                        // Closing the last tab returns to plain blackboard mode: resource border
                        // and switch buttons hidden, view tools shown, pen mode on the current
                        // canvas.
                        if (tabControl.Items.Count == 0)
                        {
                            border_res.Visibility = Visibility.Hidden;
                            btnSwitchKj.Visibility = Visibility.Hidden;
                            btnSwitchLb.Visibility = Visibility.Hidden;
                            DrawBg = 0;
                            ViewTool_Left.Visibility = Visibility.Visible;
                            ViewTool_Right.Visibility = Visibility.Visible;
                            drawMode = "drawPen";
                            InitPen_2(this.listCanvas[canvasIndex]);
                            this.listCanvas[canvasIndex].EditingMode = InkCanvasEditingMode.Ink;
                            inkCanv = this.listCanvas[canvasIndex];
                            // Removing each handler before adding it keeps exactly one
                            // subscription even when the canvas was already wired.
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        // Items was just changed by Remove, so the foreach must stop before its
                        // next iteration.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 获取资源
        /// </summary>
        private void ge()
        {
            // Reopens the list built by the most recent fz, with an empty mode argument instead of
            // the "1" that fz passes.
            OpenRes(wpf.resList, "");
        }
        /// <summary>
        /// 切换为讲评模式
        /// </summary>
        private void gf()
        {
            // The click handler is called with null sender and arguments, so it must not rely on
            // either.
            btnSwitchLb_Click(null, null);
        }
        /// <summary>
        /// 切换为课件模式
        /// </summary>
        private void gg()
        {
            // Same null-argument call as gf, for the courseware view.
            btnSwitchKj_Click(null, null);
        }
        /// <summary>
        /// 清除画笔
        /// </summary>
        private void gh()
        {
            // The pad QR overlay is hidden as well as the board being reset.
            this.Pad_QRC.Visibility = Visibility.Hidden;
            this.Pad_QRC.IsShowQRC = false;
            // Open tabs are dropped only when there are any; the board steps below always run.
            if (tabControl.Items.Count > 0 || resOpenList.Count > 0)
            {
                tabControl.Items.Clear();
                resOpenList.Clear();
                border_res.Visibility = Visibility.Hidden;
                btnSwitchKj.Visibility = Visibility.Hidden;
                btnSwitchLb.Visibility = Visibility.Hidden;
                DrawBg = 0;
            }
            drawMode = "drawPen";
            // Width goes back to 5 and IsNewUpdate to false, so the next fz sets the pen to black
            // again.
            PanColor = Colors.White;
            // The canvas is detached from the border before listCanvas is cleared, and AddCavas
            // then creates the single new page shown as "1/1".
            border_blackboard.Child = null;
            this.listCanvas.Clear();
            this.canvasIndex = 0;
            this.AddCavas();
            PenThickness = 5;
            this.IsNewUpdate = false;
            InitPen_2(this.listCanvas[0]);
            this.topPageInfo.lblPageInfo.Text = "1/1";
            border_blackboard.Child = this.listCanvas[0];
            inkCanv = this.listCanvas[canvasIndex];
            // Removing before adding keeps one subscription per event on the new canvas.
            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
            this.PreOperateFrom = "pad";
            this.CursorModel = "hide";
        }
        /// <summary>
        /// 上翻页
        /// </summary>
        private void gi()
        {
            this.PreOperateFrom = "pad";
            this.CursorModel = "hide";
            // Page turning itself is left to the existing toolbar handler; gj below does the same
            // for the next page.
            ViewTool_PreClick(null, null);
        }
        /// <summary>
        /// 下翻页
        /// </summary>
        private void gj()
        {
            this.PreOperateFrom = "pad";
            this.CursorModel = "hide";
            ViewTool_NextClick(null, null);
        }
        /// <summary>
        /// 画笔相关操作
        /// </summary>
        private void gk()
        {
            this.PreOperateFrom = "pad";
            this.CursorModel = "hide";
            string[] socketInfoList = BBTPublic.SocketInfo.Split(',');
            // Codes 0 to 4 pick white, blue, red, black or yellow and set IsNewUpdate; 5 to 9 set
            // widths 5, 8, 11, 14, 17, rising by 3; 10 returns to pen mode. "x,7" gives width 11.
            if (socketInfoList[1].ToString() == "0")
            {
                this.IsNewUpdate = true;
                this.PanColor = Colors.White;
            }
            if (socketInfoList[1].ToString() == "1")
            {
                this.IsNewUpdate = true;
                this.PanColor = Colors.Blue;
            }
            if (socketInfoList[1].ToString() == "2")
            {
                this.IsNewUpdate = true;
                this.PanColor = Colors.Red;
            }
            if (socketInfoList[1].ToString() == "3")
            {
                this.IsNewUpdate = true;
                this.PanColor = Colors.Black;
            }
            if (socketInfoList[1].ToString() == "4")
            {
                this.IsNewUpdate = true;
                this.PanColor = Colors.Yellow;
            }
            // The string comparisons are exact, so at most one branch matches; any other code
            // changes nothing, but Draw still runs.
            if (socketInfoList[1].ToString() == "5")
            {
                PenThickness = 5;
            }
            if (socketInfoList[1].ToString() == "6")
            {
                PenThickness = 8;
            }
            if (socketInfoList[1].ToString() == "7")
            {
                PenThickness = 11;
            }
            if (socketInfoList[1].ToString() == "8")
            {
                PenThickness = 14;
            }
            if (socketInfoList[1].ToString() == "9")
            {
                PenThickness = 17;
            }
            if (socketInfoList[1].ToString() == "10")
            {
                drawMode = "drawPen";
            }
            // Draw applies whatever colour, width and mode are now stored.
            this.Draw();
        }
        /// <summary>
        /// 鼠标
        /// </summary>
        private void gl()
        {
            this.PreOperateFrom = "pad";
            this.CursorModel = "hide";
            // Reuses the mouse-tool click handler with null arguments.
            imgMouse_MouseLeftButtonDown(null, null);
        }
        /// <summary>
        /// 画笔
        /// </summary>
        private void gm()
        {
            this.PreOperateFrom = "pad";
            this.CursorModel = "hide";
            // Reuses the pen button handler with null arguments.
            blackPen_Click(null, null);
        }
        #endregion

        #region 模块用到的结构
        /// <summary>
        /// Two ints in x, y order, the same field layout as the Win32 POINT.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }
        /// <summary>
        /// Sequential layout keeps the fields in Win32 MONITORINFO order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>
            /// Win32 GetMonitorInfo requires cbSize to hold the structure size, so it is filled in
            /// when the object is created.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor = new RECT();
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
        }
        /// <summary>
        /// Four ints in left, top, right, bottom order, the same layout as Win32 RECT.
        /// </summary>
        public struct RECT
        {
            /// <summary>
            /// Empty is the default value, with all four fields zero.
            /// </summary>
            public static readonly RECT Empty;
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Width is absolute, so left 10 and right 4 give 6.
            /// </summary>
            public int Width
            {
                get
                {
                    return Math.Abs(this.right - this.left);
                }
            }
            /// <summary>
            /// Height is not absolute, so top 10 and bottom 4 give -6.
            /// </summary>
            public int Height
            {
                get
                {
                    return this.bottom - this.top;
                }
            }
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }
            /// <summary>
            /// Zero or negative extent on either axis counts as empty, so (0,0,0,5) is empty.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return this.left >= this.right || this.top >= this.bottom;
                }
            }
            public override string ToString()
            {
                // The comparison is by field, so any RECT whose four fields are zero prints as
                // Empty.
                if (this == RECT.Empty)
                {
                    return "RECT {Empty}";
                }
                return "RECT { left : " + this.left + " / top : " + this.top + " / right : " + this.right + " / bottom : " + this.bottom + " }";
            }
            /// <summary>
            /// Only a boxed RECT can be equal; any other type, or null, returns false.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is RECT))
                {
                    return false;
                }
                return this == (RECT)obj;
            }
            /// <summary>
            /// The hash is the sum of the fields, so (1,2,3,4) and (4,3,2,1) share 10; equal
            /// rectangles still always hash the same.
            /// </summary>
            public override int GetHashCode()
            {
                return this.left.GetHashCode() + this.top.GetHashCode() + this.right.GetHashCode() + this.bottom.GetHashCode();
            }
            /// <summary>
            /// Equality needs all four fields to match.
            /// </summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }

        #endregion
    }
}
