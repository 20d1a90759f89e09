/*
 * Handles several teaching-window actions that share the window's pen state and popup windows.
 * Switching to the courseware view resets the pen, shows the document area and moves ink handling
 * onto the ink layer of whichever viewer sits in the selected tab. That layer is tracked in the
 * shared inkCanv field, which the stroke handlers act on. Opening a resource requires a login
 * first, then either starts a modal exercise window or hands the chosen list to OpenRes. The tool
 * list is filled from a server JSON reply into two lists, and a tool tile click checks the path,
 * downloads the tool if needed and starts its executable.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using bbtPublic;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using zalveza.PublicClass;
using zalveza.ResView;
using zalveza.mycontrol;
using ClassroomQuiz;
using bbtPublic.App.DAL;
using Newtonsoft.Json;


namespace zalveza
{
    public partial class TeachMain : Window
    {
        /// <summary>
        /// Switches from the blackboard to the resource view. It resets pen state, re-prepares the
        /// main canvas, swaps the visible tool sets, and then wires the selected tab's ink layer to
        /// the shared stroke handlers.
        /// </summary>
        private void btnSwitchKj_Click(object sender, RoutedEventArgs e)
        {
            DrawBg = 1;
            drawMode = "drawPen";
            // The pen colour is forced to black only when IsNewUpdate is false; otherwise the
            // colour the user last chose is kept.
            if (!IsNewUpdate)
                PanColor = Colors.Black;
            recvHomework.Visibility = Visibility.Collapsed;
            // InitPen_2 prepares the canvas at canvasIndex before the next line puts that canvas
            // into Ink mode.
            this.InitPen_2(listCanvas[canvasIndex]);
            this.listCanvas[this.canvasIndex].EditingMode = InkCanvasEditingMode.Ink;
            this.border_res.Visibility = Visibility.Visible;
            this.ViewTool_Left.Visibility = Visibility.Collapsed;
            this.ViewTool_Right.Visibility = Visibility.Collapsed;
            // btnSwitchLb and btnSwitchKj swap visibility, so only the switch leading back the
            // other way is offered.
            this.btnSwitchLb.Visibility = Visibility.Visible;
            this.btnSwitchKj.Visibility = Visibility.Collapsed;
            // Each branch compares the exact runtime type with GetType, so a subclass of a viewer
            // type matches no branch, and inkCanv then keeps pointing at the previous canvas.
            object obj = this.tabControl.SelectedContent;
            if (obj.GetType() == typeof(ppt_viewer))
            {
                ppt_viewer viewer = this.tabControl.SelectedContent as ppt_viewer;
                viewer.toolLayer.Visibility = Visibility.Visible;
                viewer.ViewTool_Left.Visibility = Visibility.Visible;
                viewer.ViewTool_Right.Visibility = Visibility.Visible;
                // CurrentSlide is 1-based while listCanvas is 0-based: on slide 3 the ink layer is
                // listCanvas[2].
                InkCanvas curCanvas = viewer.listCanvas[viewer.CurrentSlide - 1];//当前页的笔迹层
                // The tool layer takes its colour and thickness from the static HandWritingClass
                // values, not from the PanColor field set above.
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                // ppt_ym is shown only when at least one tab exists and the window has been
                // created.
                if (tabControl.Items.Count > 0&&ppt_ym!=null)
                {
                    ppt_ym.Show();
                }
                // inkCanv is the window-wide reference to the active ink layer, and the stroke
                // handlers below work on whatever it points to.
                inkCanv = curCanvas;//当前页的笔迹层
                // The handlers are removed before they are added, so a canvas that was wired
                // earlier still ends up with exactly one subscription each. Removing a handler
                // that is not attached does nothing. A freshly created RoutedEventHandler compares
                // equal to the earlier one because both have the same target and method.
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;//添加stroke
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;//橡皮擦的时候删除它原本擦除的区域
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);//橡皮擦擦除之后消除已擦除区域
            }
            else if (obj.GetType() == typeof(word_viewer))
            {
                // A Word document has a single inkCanvas for the whole document rather than one
                // per page as in the slide viewer.
                word_viewer viewer = this.tabControl.SelectedContent as word_viewer;
                viewer.toolLayer.Visibility = Visibility.Visible;//笔迹控制层根据状态
                viewer.ViewTool_Left.Visibility = Visibility.Visible;
                InkCanvas curCanvas = viewer.inkCanvas;//当前文档的笔迹层
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                viewer.ViewTool_Right.Visibility = Visibility.Visible;
                inkCanv = curCanvas;//当前文档的笔迹层定义全局变量
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;//添加stroke
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;//橡皮擦的时候删除它原本擦除的区域
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);//橡皮擦擦除之后消除已擦除区域

            }
            else if (obj.GetType() == typeof(excel_viewer))
            {
                // A spreadsheet follows the same single-layer pattern as the Word viewer.
                excel_viewer viewer = this.tabControl.SelectedContent as excel_viewer;
                viewer.toolLayer.Visibility = Visibility.Visible;
                viewer.ViewTool_Left.Visibility = Visibility.Visible;
                viewer.ViewTool_Right.Visibility = Visibility.Visible;
                InkCanvas curCanvas = viewer.inkCanvas;
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                inkCanv = curCanvas;
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
            }
            else if (obj.GetType() == typeof(PictureViewer))
            {
                PictureViewer viewer = this.tabControl.SelectedContent as PictureViewer;
                viewer.toolLayer.Visibility = Visibility.Visible;//笔迹控制层根据状态
                viewer.ViewTool_Left.Visibility = Visibility.Visible;
                viewer.ViewTool_Right.Visibility = Visibility.Visible;
                InkCanvas curCanvas =  viewer.inkCanvas;//所有笔迹层
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                inkCanv = curCanvas;//当前文档的笔迹层定义全局变量
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;//添加stroke
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;//橡皮擦的时候删除它原本擦除的区域
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);//橡皮擦擦除之后消除已擦除区域

            }
            else if (obj.GetType() == typeof(TaskViewer))
            {
                TaskViewer viewer = this.tabControl.SelectedContent as TaskViewer;
                viewer.toolLayer.Visibility = Visibility.Visible;//笔迹控制层根据状态
                viewer.ViewTool_Left.Visibility = Visibility.Visible;
                viewer.ViewTool_Right.Visibility = Visibility.Visible;
                InkCanvas curCanvas = viewer.inkCanvas;//所有笔迹层
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                inkCanv = curCanvas;//当前文档的笔迹层定义全局变量
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;//添加stroke
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;//橡皮擦的时候删除它原本擦除的区域
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);//橡皮擦擦除之后消除已擦除区域
            }
            else if (obj.GetType() == typeof(AnswerViewer))
            {
                AnswerViewer viewer = this.tabControl.SelectedContent as AnswerViewer;
                viewer.toolLayer.Visibility = Visibility.Visible;//笔迹控制层根据状态
                viewer.ViewTool_Left.Visibility = Visibility.Visible;
                viewer.ViewTool_Right.Visibility = Visibility.Visible;
                // AnswerViewer's selectIndex is used directly as the list index, with no 1-based
                // adjustment as in the slide case.
                InkCanvas curCanvas =  viewer.listCanvas[viewer.selectIndex];
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                inkCanv = curCanvas;//当前文档的笔迹层定义全局变量
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;//添加stroke
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;//橡皮擦的时候删除它原本擦除的区域
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);//橡皮擦擦除之后消除已擦除区域
            }
            else if (obj.GetType() == typeof(flash_viewer))
            {
                flash_viewer viewer = this.tabControl.SelectedContent as flash_viewer;
                viewer.toolLayer.Visibility = Visibility.Visible;
                viewer.ViewTool_Left.Visibility = Visibility.Visible;
                viewer.ViewTool_Right.Visibility = Visibility.Visible;
                InkCanvas curCanvas = viewer.inkCanvas;//所有笔迹层
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                inkCanv = curCanvas;//当前文档的笔迹层定义全局变量
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;//添加stroke
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;//橡皮擦的时候删除它原本擦除的区域
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);//橡皮擦擦除之后消除已擦除区域
            }
            else if (obj.GetType() == typeof(SKVideoPlay))
            {
                SKVideoPlay viewer = this.tabControl.SelectedContent as SKVideoPlay;
                viewer.toolLayer.Visibility = Visibility.Visible;//笔迹控制层根据状态
                viewer.ViewTool_Left.Visibility = Visibility.Visible;
                viewer.ViewTool_Right.Visibility = Visibility.Visible;
                InkCanvas curCanvas = viewer.inkCanvas;//所有笔迹层
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                inkCanv = curCanvas;//当前文档的笔迹层定义全局变量
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;//添加stroke
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;//橡皮擦的时候删除它原本擦除的区域
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);//橡皮擦擦除之后消除已擦除区域
            }
            else if (obj.GetType() == typeof(kthd.ObjectiveResult))
            {
                // For this result view only the tool layer is shown; its side toolbars are left as
                // they were.
                kthd.ObjectiveResult viewer = this.tabControl.SelectedContent as kthd.ObjectiveResult;
                viewer.toolLayer.Visibility = Visibility.Visible;//笔迹控制层根据状态
                InkCanvas curCanvas = viewer.inkCanvas;//所有笔迹层
                viewer.toolLayer.InitCanvas(curCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, "drawPen");
                inkCanv = curCanvas;//当前文档的笔迹层定义全局变量
                inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                inkCanv.StrokeCollected += inkCanv_StrokeCollected;//添加stroke
                inkCanv.StrokeErasing += inkCanv_StrokeErasing;//橡皮擦的时候删除它原本擦除的区域
                inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);//橡皮擦擦除之后消除已擦除区域
            }
            // The message is sent only when SocketCout is not 1. Send failures are swallowed, so
            // the view switch above stays in effect either way.
            if (BBTPublic.SocketCout != 1)
            {
                //发送广播通知学生本地添加课堂训练按钮(课堂活动)
                string strLegal5 = "11,";
                try
                {
                    ConSocket.conSocket.sendSocket(strLegal5);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Opens the personal resource picker, logging in first when needed. An exercise resource
        /// is shown in its own modal window, and anything else is loaded into the main window.
        /// </summary>
        private void btnOpenMyRes_Click(object sender, RoutedEventArgs e)
        {
            // When not logged in, the login dialog is shown and the header is updated only after a
            // successful login.
            if (!BBTPublic.IsLogin)
            {
                login = new Login();
                login.ShowDialog();
                // If the login dialog is closed without logging in, the method stops and no picker
                // is shown.
                if (!BBTPublic.IsLogin) return;
                loginButton.Content = "退出";
                lblUserInfo.Visibility = Visibility.Visible;
                lblUserInfo.Text = "欢迎您，" + bbtPublic.LoginInfo.UserName;
                lblUserInfo.ToolTip = bbtPublic.LoginInfo.UserName;
            }
            PreOperateFrom = "PC";
            CursorModel = "show";
            wpf = new MyResource();
            wpf.Owner = this;
            // ShowDialog returns a nullable bool; only an explicit true proceeds, so null or false
            // opens nothing.
            bool? _res = wpf.ShowDialog();
            if (_res == true)
            {
                // Only the first selected entry's resType decides the branch, which assumes
                // resList is non-empty whenever the picker returns true.
                if (wpf.resList[0].resType == "21")
                {
                    #region 打开课堂练习
                    // At most one exercise window may be open. A window that has been closed
                    // reports IsLoaded false, so a stale reference does not block a new one.
                    if (exerWindow != null && exerWindow.IsLoaded)
                    {
                        Alert.Show("课堂练习已打开，请关闭后再开启新的练习！", this);
                        return;
                    }
                    exerWindow = new ExerciseTesting(wpf.resList[0].resId);
                    exerWindow.Owner = this;
                    // The mask is sized to the window's current actual size. It stays visible
                    // while the modal ShowDialog blocks and is collapsed once the exercise window
                    // closes.
                    this.gridMask.Width = this.ActualWidth;
                    this.gridMask.Height = this.ActualHeight;
                    this.gridMask.Visibility = Visibility.Visible;
                    exerWindow.ShowDialog();
                    this.gridMask.Visibility = Visibility.Collapsed;
                    #endregion
                }
                else
                {
                    #region 资源库资源
                    ViewTool_Left.Visibility = Visibility.Collapsed;
                    ViewTool_Right.Visibility = Visibility.Collapsed;
                    // The pen, eraser, arrow and mouse buttons are reset to their default images
                    // before the resource opens.
                    this.blackPen.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/hbax.png", UriKind.Absolute)));
                    this.btnErase.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/xpc.png", UriKind.Absolute)));
                    this.imgJt.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/jt.png", UriKind.Absolute)));
                    this.imgMouse.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute)));
                    DrawBg = 1;
                    if (!IsNewUpdate)
                        PanColor = Colors.Black;
                    // OpenRes receives the whole selection, not only the first entry used for the
                    // type check.
                    OpenRes(wpf.resList, "");
                    #endregion
                }
            }
        }

        /// <summary>
        /// Builds the toolbox lists from the server's tool list reply. It returns true when the
        /// reply's code is 200 and false otherwise.
        /// </summary>
        public bool Get_AppList(string appType)
        {
            // The fixed first entry is appended before the server is contacted, so appList holds
            // it even when the method returns false. Each call appends it again.
            MyApp app = new MyApp();
            app.iconPath = "skin/ToolBox/beike.png";
            app.plugName = "备课中心";
            appList.Add(app);
            ServerHelper tool = new ServerHelper();
            string jsonData = tool.GetData(ServerConfig.SERVER_getToolmainList);
            // This literal reply is checked before any parsing and ends the method with false.
            if (jsonData == "01" ||
                     jsonData == "01")
            {
                return false;
            }
            // The reply is parsed twice, and only the JObject from the second parse is read below.
            object jsonCode = JsonConvert.DeserializeObject(jsonData);
            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(jsonData);
            string code = json["code"].ToString();
            // Only a code of exactly 200 after trimming counts as success; any other code returns
            // false with just the fixed entry added.
            if ("200".Equals(code.Trim()))
            {
                Newtonsoft.Json.Linq.JArray jArray = (Newtonsoft.Json.Linq.JArray)json["result"];
                // A reply without a result array still returns true, with no server entries added.
                if (jArray != null)
                {
                    foreach (Newtonsoft.Json.Linq.JObject app_json in jArray)
                    {
                        string plugName = Convert.ToString(app_json["plugName"]);
                        // Entries with this one plug name are skipped and appear in neither list.
                        if (plugName == "教学录屏")
                        {
                            continue;
                        }
                        MyApp appLocal = new MyApp();
                        // Convert.ToString turns a missing key into an empty string. The key names
                        // must match the server's spelling exactly, including intRoduction,
                        // plugExename and plugExepath.
                        appLocal.downloadPath = Convert.ToString(app_json["downloadPath"]);
                        appLocal.introduction = Convert.ToString(app_json["intRoduction"]);
                        appLocal.newFeature = Convert.ToString(app_json["newFeature"]);
                        appLocal.plugAppid = Convert.ToString(app_json["plugAppid"]);
                        appLocal.plugDescription = Convert.ToString(app_json["plugDescription"]);
                        appLocal.plugExeName = Convert.ToString(app_json["plugExename"]);
                        appLocal.plugExePath = Convert.ToString(app_json["plugExepath"]);
                        appLocal.plugFlag = Convert.ToString(app_json["plugFlag"]);
                        appLocal.downloadFile = Convert.ToString(app_json["downloadFile"]);
                        appLocal.iconPath = Convert.ToString(app_json["iconPath"]);
                        appLocal.updateFile = Convert.ToString(app_json["updateFile"]);
                        appLocal.plugIndex = Convert.ToString(app_json["plugIndex"]);
                        appLocal.plugKey = Convert.ToString(app_json["plugKey"]);
                        appLocal.plugName = Convert.ToString(app_json["plugName"]);
                        appLocal.plugSize = Convert.ToString(app_json["plugSize"]);
                        appLocal.plugSource = Convert.ToString(app_json["plugSource"]);
                        appLocal.plugStatus = Convert.ToString(app_json["plugStatus"]);
                        appLocal.plugVersion = Convert.ToString(app_json["plugVersion"]);
                        appLocal.proposeValue = Convert.ToString(app_json["proposeValue"]);
                        appLocal.releaseTime = Convert.ToString(app_json["releaseTime"]);
                        appLocal.supportSystem = Convert.ToString(app_json["supportSystem"]);
                        appLocal.isLoaded = Convert.ToString(app_json["isLoaded"]);
                        appLocal.workingEnvironment = Convert.ToString(app_json["workingEnvironment"]);
                        // plugSource decides the target list: entries equal to the literal go to
                        // noBookList, and all others go to appList.
                        if (Convert.ToString(app_json["plugSource"]) == "NoBook")
                        {
                            noBookList.Add(appLocal);
                        }
                        else
                        {
                            appList.Add(appLocal);
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Click handler for a toolbox tile. It checks the OS restriction and the path, downloads
        /// the tool if its executable is absent, and starts the tool unless a process with that
        /// name is already running.
        /// </summary>
        private void ShowNoBookList(object sender, EventArgs e)
        {
            // The sender must be a ToolBooxView, since its tool name and path fields are read
            // directly.
            ToolBooxView v = sender as ToolBooxView;
            string plugName = v.txt_ToolName.Text.ToString();
            string plugExePath = v.PlugExePath.ToString();
            string plugExeName = v.PlugExeName.ToString();
            string downloadFile = v.DownloadFile.ToString();
            // This MyApp is built only to pass to the download dialog further down.
            MyApp app = new MyApp();
            app.plugName = plugName;
            app.plugExePath = plugExePath;
            app.plugExeName = plugExeName;
            app.downloadFile = downloadFile;
            if (plugExePath != "" && plugName != "")
            {
                #region 检测是否是XP操作系统禁止某些应用
                // The XP block applies only when the path contains EmulateTest and the name is one
                // of those listed; every other tool passes on XP.
                if (plugExePath.Contains("EmulateTest") && SystemVersion.IsWindowsXP)
                {
                    if (plugExeName == "NobookApp.Czsw" ||
                        plugExeName == "NobookApp.Gzsw")
                    {
                        Alert.Show("生物实验仅支持Win7及以上操作系统", this);
                        return;
                    }
                    else if (plugExeName == "NobookApp.xxkx")
                    {
                        Alert.Show("小学科学实验仅支持Win7及以上操作系统", this);
                        return;
                    }
                }
                #endregion
            }
            // A path that resolves outside the install folder makes the click return silently,
            // before any directory is created.
            if (!IsInAppInstalPath(plugExePath, plugExeName))
            {
                return;
            }
            // The folder is created up front so the download dialog has a target directory.
            if (!Directory.Exists(MyAppDAL.AppInstalPath + plugExePath + "\\"))
            {
                Directory.CreateDirectory(MyAppDAL.AppInstalPath + plugExePath + "\\");
            }
            if (File.Exists(MyAppDAL.AppInstalPath + plugExePath + "\\" + plugExeName + ".exe"))
            {
                // Usage for known tool names is recorded asynchronously via BeginInvoke on a
                // thread-pool thread. This happens only when the executable was already present,
                // not after a fresh download.
                switch (plugExeName)
                {
                    case "NobookApp.wl":
                        Delegate_Function_Action ga2 = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        ga2.BeginInvoke("SK_0021", "物理实验", "0", null, null);
                        break;
                    case "NobookApp.hx":
                        Delegate_Function_Action ga3 = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        ga3.BeginInvoke("SK_0022", "化学实验", "0", null, null);
                        break;
                    case "NobookApp.Czsw":
                        Delegate_Function_Action ga4 = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        ga4.BeginInvoke("SK_0023", "初中生物实验", "0", null, null);
                        break;
                    case "NobookApp.Gzsw":
                        Delegate_Function_Action ga5 = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        ga5.BeginInvoke("SK_0024", "高中生物实验", "0", null, null);
                        break;
                    case "NobookApp.xxkx":
                        Delegate_Function_Action ga6 = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                        ga6.BeginInvoke("SK_0025", "小学科学实验", "0", null, null);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The tool is downloaded modally; any result other than true, including closing
                // the dialog, abandons the launch.
                DownloadToolBox dod = new DownloadToolBox(app);
                dod.Owner = this;
                dod.ShowDialog();
                if (dod.DialogResult != true)
                {
                    return;
                }
            }
            // GetProcessesByName expects a name without the .exe extension, which is why
            // plugExeName is passed as is. Any running process with that name counts, whatever
            // folder it was started from.
            System.Diagnostics.Process[] run = System.Diagnostics.Process.GetProcessesByName(plugExeName);
            if (run.Length == 0)
            {
                // A separate usage record is sent for each launch, using the tool's display name.
                Delegate_Function_Action ga = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                ga.BeginInvoke("SK_0027", plugName, "1", null, null);
                System.Diagnostics.Process pro = new System.Diagnostics.Process();
                pro.StartInfo.CreateNoWindow = true;
                pro.StartInfo.WorkingDirectory = MyAppDAL.AppInstalPath + "\\" + plugExePath;
                pro.StartInfo.FileName = MyAppDAL.AppInstalPath + "\\" + plugExePath + "\\" + plugExeName + ".exe";
                pro.StartInfo.Arguments = bbtPublic.LoginInfo.UserId + " " + bbtPublic.LoginInfo.lkPwd;
                // Start returns without waiting, so the tool keeps running independently of this
                // window.
                pro.Start();
            }
            else
            {
                // When an instance is already running, a message is shown and nothing new is
                // started.
                MsgBoxEx m = new MsgBoxEx(2, "应用已打开，不能重复打开");
                m.Show();
            }
        }

        /// <summary>
        /// Reports whether the executable path built from the install folder, plugExePath and
        /// plugExeName resolves to a location inside the install folder. Any error counts as
        /// outside.
        /// </summary>
        private static bool IsInAppInstalPath(string plugExePath, string plugExeName)
        {
            try
            {
                // An empty or null install path falls back to the current directory.
                string baseDir = Path.GetFullPath(string.IsNullOrEmpty(MyAppDAL.AppInstalPath) ? "." : MyAppDAL.AppInstalPath);
                // The trailing separator keeps the prefix test from accepting a sibling folder:
                // with C:\Apps\ as the base, C:\AppsOld\x.exe does not match.
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseDir += Path.DirectorySeparatorChar;
                // GetFullPath collapses .. segments. With base C:\Apps\, plugExePath ..\Other and
                // name T, the result is C:\Other\T.exe, which fails the prefix test.
                string exePath = Path.GetFullPath(baseDir + plugExePath.TrimStart('\\', '/') + "\\" + plugExeName + ".exe");
                // The comparison ignores case, matching how Windows treats path names.
                return exePath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths that GetFullPath rejects, such as those with invalid characters, are
                // reported as outside the folder.
                return false;
            }
        }
    }
}
