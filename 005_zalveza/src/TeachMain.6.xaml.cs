/*
 * Part of the teaching window: it opens answer results and help videos as tabs, keeps the ink
 * canvas in step with other users through DrawMeServiceClient, installs a low-level mouse hook
 * that arms mouseHookTimer, draws background grids into the line panel, and handles login, cloud
 * resources and screen recording. Every tab-opening method follows the same order: build a
 * ResourseInfo, store it in the tab's Tag, insert the tab at index 0 so the newest is first, then
 * call tabItemCount_Changed. PreOperateFrom and CursorModel switch to pad/hide when strokes arrive
 * from the service and back to PC/show on local mouse activity. squareType records which grid is
 * drawn so picking the same one again does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Ink;
using bbtPublic;
using System.Windows.Threading;
using zalveza.kthd;
using zalveza.mycontrol;
using System.Diagnostics;
using zalveza.PublicClass;
using zalveza.PublicPage;

namespace zalveza
{
    /// <summary>
    /// TeachMain.xaml 的交互逻辑
    /// </summary>
    public partial class TeachMain : System.Windows.Window
    {
        #region 全局资源及全局变量
        /// <summary>
        /// 添加一个客观题结果
        /// </summary>
        public void OpenObjectiveResult(string examID, string standardAnwser)
        {
            // A null, empty or whitespace-only exam ID opens nothing and leaves the current tabs
            // and tool state untouched.
            if (string.IsNullOrWhiteSpace(examID)) { return; }
            ViewTool_Left.Visibility = Visibility.Collapsed;
            ViewTool_Right.Visibility = Visibility.Collapsed;
            // resId carries the exam ID and resType "answer" marks the tab; the object ends up in
            // tab.Tag.
            ResourseInfo resInfo = new ResourseInfo();
            resInfo.resExt = "";
            resInfo.resType = "answer";
            resInfo.resName = "客观题答题结果";
            resInfo.resId = examID;
            DrawBg = 1;
            // When IsNewUpdate is true the pen color already chosen is kept; otherwise it is reset
            // to black together with DrawBg = 1.
            if (!IsNewUpdate)
            {
                PanColor = Colors.Black;
            }

            // The window passes itself in so the result view can call back into it; the instance
            // is also kept in objectiveResult.
            ObjectiveResult obj = new ObjectiveResult(examID, standardAnwser, this);
            border_res.Visibility = Visibility.Visible;
            tabControl.Visibility = Visibility.Visible;
            TabItem tab = new TabItem();
            tab.Width = 230;
            tab.Height = 25;
            tab.Header = resInfo.resName;           // 标题
            tab.Tag = resInfo;
            tab.Content = obj;                     //显示的内容
            // Index 0 puts the new tab in front; tabItemCount_Changed must run after the insert so
            // it sees the new count.
            tabControl.Items.Insert(0, tab);
            tabItemCount_Changed();
            btnSwitchKj.Visibility = Visibility.Collapsed;
            btnSwitchLb.Visibility = Visibility.Visible;

            objectiveResult = obj;
            // The tool state is set back to the pen, and the four tool buttons get their images
            // reset to match.
            drawMode = "drawPen";
            Uri uriimg1 = new Uri("pack://application:,,,/skin/shouke/hbax.png", UriKind.Absolute);
            blackPen.Background = new ImageBrush(new BitmapImage(uriimg1));
            uriimg1 = new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute);
            imgMouse.Background = new ImageBrush(new BitmapImage(uriimg1));
            uriimg1 = new Uri("pack://application:,,,/skin/shouke/xpc.png", UriKind.Absolute);
            btnErase.Background = new ImageBrush(new BitmapImage(uriimg1));
            uriimg1 = new Uri("pack://application:,,,/skin/shouke/jt.png", UriKind.Absolute);
            imgJt.Background = new ImageBrush(new BitmapImage(uriimg1));
        }

        #endregion

        #region 笔迹
        public void OnInkStrokesUpdate(byte[] bytesStroke)
        {
            try
            {
                // bytesStroke is expected to hold a StrokeCollection saved as bytes, as
                // SaveGesture produces; anything else throws and lands in the catch.
                MemoryStream ms = new MemoryStream(bytesStroke);
                StrokeCollection stroke = new StrokeCollection(ms);
                // The whole collection is replaced, not merged, so local strokes not in the
                // received data are dropped. Assigning Strokes does not raise StrokeCollected, so
                // a received drawing is not sent straight back out.
                this.inkCanv.Strokes = stroke;
                // Marks the last input as coming from the pad and hides the cursor; Border2's
                // mouse handlers switch back to PC/show.
                PreOperateFrom = "pad";
                CursorModel = "hide";
            }

            catch (Exception ex)
            {
                // The error is written to a log named by today's date, shown to the user, and the
                // input mode is put back to PC so the cursor reappears.
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex, false);
                Alert.Show("接收笔迹时出现异常：" + ex.Message, this);
                PreOperateFrom = "PC";
                CursorModel = "show";
            }

        }
        /// <summary>
        /// Sends the whole drawing (the canvas's strokes, saved as bytes) through the DrawMe service
        /// to the other joined users, whose OnInkStrokesUpdate replaces their canvas with it.
        /// </summary>
        private void SaveGesture()
        {
            // With no service client (never joined, or cleared by ExitChat or ServerDisconnected)
            // nothing is sent.
            if (DrawMeServiceClient.Instance != null)
            {
                try
                {
                    MemoryStream ms = new MemoryStream();
                    this.inkCanv.Strokes.Save(ms);
                    DrawMeServiceClient.Instance.SendInkStrokes(ms.ToArray());
                }
                catch (Exception ex)
                {
                    LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    log.ErrWriter(ex, false);
                }
            }
        }
        /// <summary>
        /// Each finished stroke sends the full collection, not just the new stroke.
        /// </summary>
        public void inkCanv_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            SaveGesture();
        }

        /// <summary>
        /// StrokeErasing fires before the stroke is removed, so this send still contains it;
        /// StrokeErased then sends the state after removal, making two sends per erase.
        /// </summary>
        public void inkCanv_StrokeErasing(object sender, InkCanvasStrokeErasingEventArgs e)
        {
            SaveGesture();
        }

        public void inkCanv_StrokeErased(object sender, RoutedEventArgs e)
        {
            SaveGesture();
        }
        #endregion

        #region 教师端聊天
        private void ExitChat()
        {
            // Leave is called before Close so the service is told the user left before the channel
            // goes away.
            if (DrawMeServiceClient.Instance != null)
            {
                try
                {
                    DrawMeServiceClient.Instance.Leave();
                    DrawMeServiceClient.Instance.Close();
                }
                catch (Exception ex)
                {
                    LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    log.ErrWriter(ex, false);
                }
                DrawMeServiceClient.Instance = null;
            }

            // Only the instance that hosted the WCF service stops it.
            if (App.s_IsServer)
            {
                App.StopServer();//停止WCF服务端
            }
            //如果在移除轮询状态前退出，手动移除状态
            if (ConSocket.LoginCode != "" && ConSocket.LoginCode != null)
            {
                // Removes this client's login code from ConSocket when one is set, so no stale
                // state remains if the window exits early.
                ConSocket.Del_LoginCode(ConSocket.LoginCode);
            }
        }

        //让ChatClient处理具体操作，界面只读数据
        public void UpdateUsersList(List<DrawMeObjects.ChatUser> listChatUsers)
        {
        }

        public void LastUserDraw(DrawMeObjects.ChatUser chatUser)
        {
        }

        /// <summary>
        /// Clearing Instance makes SaveGesture and ExitChat skip the service from here on.
        /// </summary>
        public void ServerDisconnected()
        {
            DrawMeServiceClient.Instance = null;
        }

        #endregion

       
       

        #region 获取PPT坐标
        /// <summary>
        /// Any mouse movement over Border2 marks input as coming from the PC again and shows the
        /// cursor, undoing the pad mode set by OnInkStrokesUpdate.
        /// </summary>
        private void Border2_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
           
            PreOperateFrom = "PC";
            CursorModel = "show";
        }

        private void Border2_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            PreOperateFrom = "PC";
            CursorModel = "show";
        }

        public void StartMouse()
        {
            // A non-zero hMouseHook means a hook is already installed, so repeat calls do not
            // stack hooks.
            if (hMouseHook == 0)
            {
                // The delegate is held in a field so it is not garbage collected while Windows
                // still calls it through the hook.
                MouseHookProcedure = new HookProc(MouseHookProc);
                using (Process curProcess = Process.GetCurrentProcess())
                using (ProcessModule curModule = curProcess.MainModule)
                {
                    // WH_MOUSE_LL with thread ID 0 watches mouse input for the whole desktop; the
                    // callback runs on this thread, so it needs a running message loop.
                    hMouseHook = SetWindowsHookEx(WH_MOUSE_LL,
                            MouseHookProcedure, GetModuleHandle(curModule.ModuleName), 0);

                }
                // If installation failed hMouseHook is still 0, so mouseHookStop leaves ret true
                // and does not throw.
                if (hMouseHook == 0)
                {
                    mouseHookStop();
                }

            }

        }
        public void mouseHookStop()
        {
            bool ret = true;
            // Resets the handle to 0 even when unhooking fails, so StartMouse can install again; a
            // failed unhook is then reported by throwing.
            if (hMouseHook != 0)
            {
                ret = UnhookWindowsHookEx(hMouseHook);
                hMouseHook = 0;
            }
            if (!ret)
                throw new Exception("UnhookWindowsHookEx failed.");
        }

        private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
        {
            // Negative codes get 0 here rather than being passed on with CallNextHookEx.
            if (nCode < 0)
            {
                return 0;
            }
            else
            {
                // A left-button press anywhere only switches mouseHookTimer on; the slide reading
                // itself happens later on the UI thread in setPPTYm, outside the hook callback.
                if (wParam == WM_LBUTTONDOWN)
                {
                    mouseHookTimer.IsEnabled = true;
                }
                // Every other message, and the press itself, goes on to the next hook so other
                // applications still get their mouse input.
                return CallNextHookEx(hMouseHook, nCode, wParam, lParam);
            }
        }

        private void setPPTYm(object sender, EventArgs e)
        {
            // With no tabs open there is nothing to read, so the timer is turned off and the hook
            // removed; StartMouse must be called again to reinstall it.
            if (tabControl.Items.Count == 0)
            {
               
                mouseHookTimer.IsEnabled = false;
                mouseHookStop();
            }
            else
            {
                // A deck with exactly one slide does nothing here, and mouseHookTimer is left
                // running.
                if (pptview.CurrentSlide == 1 && pptview.CurrentSlide == pptview.SlideCount) { }
                else
                {
                    // getYM runs once per armed click; the timer is then disabled until the hook
                    // sees the next left-button press.
                    getYM();
                    mouseHookTimer.IsEnabled = false;
                }

            }

        }
        #endregion
        #region 登录
        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The button's text is the state: "登录" means logged out. The comparison uses the exact
            // literal, so changing the text in XAML or here alone breaks the toggle.
            if (loginButton.Content.ToString() == "登录")
            {
                // If BBTPublic already shows a login (made elsewhere), the dialog is skipped and
                // only the UI is updated.
                if (!bbtPublic.BBTPublic.IsLogin)
                {
                    login = new Login();
                    login.ShowDialog();
                    //某厂商登陆成功后会退出当前应用程序，因此需要再次显示出来
                    if (!bbtPublic.BBTPublic.IsLogin) return;
                }
                loginButton.Content = "退出";
                lblUserInfo.Visibility = Visibility.Visible;
                lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                lblUserInfo.ToolTip = LoginInfo.UserName;
            }
            else
            {
                // Logging out only clears IsLogin and resets the UI; LoginInfo is not cleared
                // here.
                if (MessageBoxX.Show("系统提示", "确定要退出吗 ? ", this, 0) == true)
                {
                    loginButton.Content = "登录";
                    lblUserInfo.Visibility = Visibility.Collapsed;
                    BBTPublic.IsLogin = false;
                }
            }
        }
        #endregion
        #region 云资源
        private void imgWklz_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // Only one recording tool may run; any status other than Unstart shows a notice and
            // returns.
            if (RecordInterface.Status != RecordInterface.RecordStatus.Unstart)
            {
                MsgBoxEx m = new MsgBoxEx(2, "该工具已打开");
                m.Show();
                return;
            }
            bbtPublic.Delegate_Function_Action fa = bbtPublic.FunctionStatistic.Function_Action;
            // BeginInvoke runs the usage-statistics call asynchronously so it does not hold up
            // opening the recorder; its result is never collected.
            fa.BeginInvoke("SK_0014", "使用教学录屏", "1", null, null);
            ScreenRecording sr = new ScreenRecording("授课");
            sr.Owner = this;
            // ShowDialog blocks until the recorder window closes; the login polling below starts
            // only after that.
            sr.ShowDialog();
            // This polls every 500 ms and stops only once IsLogin is true. Each click creates a
            // new timer and stops the one it replaces.
            if (timerLoginState != null)
            {
                timerLoginState.Stop();
            }
            timerLoginState = new DispatcherTimer();
            timerLoginState.Interval = TimeSpan.FromMilliseconds(500);
            timerLoginState.Tick += new EventHandler(timer_Tick_LoginState);
            timerLoginState.Start();
        }
        /// <summary>
        /// 监测登录状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer_Tick_LoginState(object sender, EventArgs e)
        {
            // Shows the same logged-in UI as the login button, then stops timerLoginState; because
            // each click replaces the field, this is always the newest timer.
            if (bbtPublic.BBTPublic.IsLogin)
            {
                loginButton.Content = "退出";
                lblUserInfo.Visibility = Visibility.Visible;
                lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                lblUserInfo.ToolTip = LoginInfo.UserName;
                timerLoginState.Stop();
            }
        }

        #endregion

        private void btnSquare_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Opening the grid menu also counts as PC input, so the cursor is shown.
            pop_square.IsOpen = true;
            PreOperateFrom = "PC";
            CursorModel = "show";
        }

        private void btn_tianzi_square_click(object sender, RoutedEventArgs e)
        {
            pop_square.IsOpen = false;
            // squareType 1 is this grid; choosing it again while it is shown keeps the existing
            // lines.
            if (squareType != 1)
            {
                line.Children.Clear();
                squareType = 1;
                int zi = 50;
                // Cell size is 50; 50 px of width and 130 px of height are held back. Example for
                // a 1920x1040 work area: floor(1870/50)=37 columns, floor(910/50)=18 rows.
                int gezi_widthcont = Convert.ToInt32(Math.Floor((SystemParameters.WorkArea.Width - 50) / zi));
                int gezi_heightcont = Convert.ToInt32(Math.Floor((SystemParameters.WorkArea.Height - 130) / zi));
                // The leftover space is split evenly. Width start = (1920-37*50)/2 = 35; height
                // start = (1040-55-18*50)/2 = 42 with integer division, 55 px being held back at
                // the bottom.
                int gezi_width_start = (Convert.ToInt32(SystemParameters.WorkArea.Width - zi * gezi_widthcont)) / 2;
                int gezi_height_start = (Convert.ToInt32(SystemParameters.WorkArea.Height - 55 - zi * gezi_heightcont)) / 2;

                // Rows+1 horizontal lines bound the cells: with 18 rows that is 19 lines from y=42
                // to y=942, each from x=35 to 1920-35=1885, dashed 10 on, 7 off.
                for (int i = 0; i < gezi_heightcont + 1; i++)
                {
                    System.Windows.Shapes.Line line_shehgua = new System.Windows.Shapes.Line();
                    line_shehgua.X1 = gezi_width_start;
                    line_shehgua.Y1 = gezi_height_start + zi * i;
                    line_shehgua.X2 = SystemParameters.WorkArea.Width - gezi_width_start;
                    line_shehgua.Y2 = gezi_height_start + zi * i;
                    line_shehgua.Stroke = Brushes.White;
                    line_shehgua.StrokeDashArray = new DoubleCollection() { 10, 7 };
                    line_shehgua.StrokeThickness = 0.8;
                    line.Children.Add(line_shehgua);
                }
                // Columns+1 vertical lines: 38 lines from x=35 to x=1885, running from y=42 to
                // 1040-55-42=943.
                for (int i = 0; i < gezi_widthcont + 1; i++)
                {
                    System.Windows.Shapes.Line line_shezhong = new System.Windows.Shapes.Line();
                    line_shezhong.X1 = gezi_width_start + zi * i;
                    line_shezhong.Y1 = gezi_height_start;
                    line_shezhong.X2 = gezi_width_start + zi * i;
                    line_shezhong.Y2 = SystemParameters.WorkArea.Height - 55 - gezi_height_start;
                    line_shezhong.Stroke = Brushes.White;
                    line_shezhong.StrokeDashArray = new DoubleCollection() { 10, 7 };
                    line_shezhong.StrokeThickness = 0.8;
                    line.Children.Add(line_shezhong);
                }
            }
        }

        private void btn_mizi_square_click(object sender, RoutedEventArgs e)
        {
            pop_square.IsOpen = false;
            if (squareType != 2)
            {
                line.Children.Clear();
                squareType = 2;
                // Each cell takes a 184x320 slot holding a 180x284 image, leaving 4 px and 36 px
                // gaps. For 1920x1040: floor(1870/184)=10 columns and floor(910/320)=2 rows.
                int gezi_widthcont = Convert.ToInt32(Math.Floor((SystemParameters.WorkArea.Width - 50) / 184));
                int gezi_heightcont = Convert.ToInt32(Math.Floor((SystemParameters.WorkArea.Height - 130) / 320));
                int gezi_width_start = (Convert.ToInt32(SystemParameters.WorkArea.Width - 184 * gezi_widthcont)) / 2;
                // The starts center the slots over the full work area, without the 55 px bottom
                // offset used by the other grids: (1920-1840)/2=40 and (1040-640)/2=200.
                int gezi_height_start = (Convert.ToInt32(SystemParameters.WorkArea.Height - 320 * gezi_heightcont)) / 2;

                for (int j = 0; j < gezi_heightcont; j++)
                {
                    for (int s = 0; s < gezi_widthcont; s++)
                    {
                        // A new BitmapImage is built for every cell from the packaged image and
                        // placed only by its Margin inside line.
                        BitmapImage logo = new BitmapImage();
                        logo.BeginInit();
                        logo.UriSource = new Uri("pack://application:,,,/skin/shouke/rice_square.png", UriKind.Absolute);
                        logo.EndInit();
                        Image _Logo = new Image();
                        _Logo.Source = logo;
                        _Logo.Width = 180;
                        _Logo.Height = 284;
                        _Logo.Margin = new Thickness(gezi_width_start + s * 184, gezi_height_start + j * 320, 0, 0);
                        line.Children.Add(_Logo);

                    }

                }
            }
        }

        private void btn_fourline_square_click(object sender, RoutedEventArgs e)
        {
            pop_square.IsOpen = false;
            if (squareType != 3)
            {
                line.Children.Clear();
                squareType = 3;
                int four_line = 30;
                int gezi_heightcont = Convert.ToInt32(Math.Floor((SystemParameters.WorkArea.Height - 130) / 150));
                int gezi_width_start = 50;
                int gezi_height_start = (Convert.ToInt32(SystemParameters.WorkArea.Height - 55 - 150 * gezi_heightcont)) / 2;

                for (int j = 0; j < gezi_heightcont; j++)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        System.Windows.Shapes.Line line_shehgua = new System.Windows.Shapes.Line();
                        line_shehgua.X1 = gezi_width_start;
                        // Band j draws lines at y = 42+150j plus 30, 60, 90 and 120; the lines
                        // span from x=50 to the width minus 50.
                        line_shehgua.Y1 = gezi_height_start + i * four_line + j * 150 + 30;
                        line_shehgua.X2 = SystemParameters.WorkArea.Width - gezi_width_start;
                        line_shehgua.Y2 = gezi_height_start + i * four_line + j * 150 + 30;
                        line_shehgua.Stroke = Brushes.White;
                        line_shehgua.StrokeThickness = 0.8;
                        line.Children.Add(line_shehgua);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other grid choices this always clears, and squareType 0 means no grid, so any
        /// grid can be drawn again afterwards.
        /// </summary>
        private void btn_null_square_click(object sender, RoutedEventArgs e)
        {
            pop_square.IsOpen = false;
            line.Children.Clear();
            squareType = 0;
        }
       
        private void btnSelectRes_Click(object sender, RoutedEventArgs e)
        {
            CloudResWindow resWin = new CloudResWindow();
            resWin.Owner = this;
            // The login state is refreshed whatever the dialog returns, because a login can happen
            // inside the cloud resource window.
            bool? status = resWin.ShowDialog();

            if (BBTPublic.IsLogin)
            {
                loginButton.Content = "退出";
                lblUserInfo.Visibility = Visibility.Visible;
                lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                lblUserInfo.ToolTip = LoginInfo.UserName;
            }
          
            // status is a nullable bool, so only an explicit true result opens the selected
            // resources; false or null does nothing.
            if (status == true)
            {
                ViewTool_Left.Visibility = Visibility.Collapsed;
                ViewTool_Right.Visibility = Visibility.Collapsed;
                Uri uriimg = new Uri("pack://application:,,,/skin/shouke/hbax.png", UriKind.Absolute);
                blackPen.Background = new ImageBrush(new BitmapImage(uriimg));
                uriimg = new Uri("pack://application:,,,/skin/shouke/xpc.png", UriKind.Absolute);
                btnErase.Background = new ImageBrush(new BitmapImage(uriimg));
                uriimg = new Uri("pack://application:,,,/skin/shouke/jt.png", UriKind.Absolute);
                imgJt.Background = new ImageBrush(new BitmapImage(uriimg));
                uriimg = new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute);
                imgMouse.Background = new ImageBrush(new BitmapImage(uriimg));
                DrawBg = 1;
                if (!IsNewUpdate)
                {
                    PanColor = Colors.Black;
                }
                // resWin.resList holds the resources picked in the dialog and is read after it
                // closes.
                OpenRes(resWin.resList, "");
            }


        }

        private void btnHelp_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            pop_Help.IsOpen = true;
            PreOperateFrom = "PC";
            CursorModel = "show";
        }

        private void help1_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Each help item follows the same steps: hide recvHomework, build a ResourseInfo for a
            // video file in the application's base directory, play it in a new front tab and close
            // the help popup.
            recvHomework.Visibility = Visibility.Collapsed;
            string path = AppDomain.CurrentDomain.BaseDirectory;
            path = path + "\\alinkup.mp4";
            ResourseInfo resInfo = new ResourseInfo();
            resInfo.resName = "如何收取作业？";
            resInfo.resId = "help1";
            resInfo.FileUrl = path;
            resInfo.resExt = "mp4";
            // The player gets the window so it can call back into it; it is also kept in
            // VideoPlay.
            SKVideoPlay svp = new SKVideoPlay(resInfo, true, this);
            border_res.Visibility = Visibility.Visible;
            tabControl.Visibility = Visibility.Visible;
            TabItem tab = new TabItem();
            tab.Width = 230;
            tab.Height = 25;
            tab.Header = resInfo.resName;           // 标题
            tab.Tag = resInfo;
            tab.Content = svp;                     //显示的内容
            // Like the other tabs, the new one goes in at index 0 and tabItemCount_Changed runs
            // after the insert.
            tabControl.Items.Insert(0, tab);
            tabItemCount_Changed();
            btnSwitchKj.Visibility = Visibility.Collapsed;
            btnSwitchLb.Visibility = Visibility.Visible;
            VideoPlay = svp;
            pop_Help.IsOpen = false;

        }

        private void help2_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            recvHomework.Visibility = Visibility.Collapsed;
            string path = AppDomain.CurrentDomain.BaseDirectory;
            path = path + "\\alinkup.mp4";
            ResourseInfo resInfo = new ResourseInfo();
            resInfo.resName = "如何上传自己的资源？";
            // This item reuses the same resId and video file as the first help item; only the tab
            // title differs.
            resInfo.resId = "help1";
            resInfo.FileUrl = path;
            resInfo.resExt = "mp4";
            SKVideoPlay svp = new SKVideoPlay(resInfo, true, this);
            border_res.Visibility = Visibility.Visible;
            tabControl.Visibility = Visibility.Visible;
            TabItem tab = new TabItem();
            tab.Width = 230;
            tab.Height = 25;
            tab.Header = resInfo.resName;           // 标题
            tab.Tag = resInfo;
            tab.Content = svp;                     //显示的内容
            tabControl.Items.Insert(0, tab);
            tabItemCount_Changed();
            btnSwitchKj.Visibility = Visibility.Collapsed;
            btnSwitchLb.Visibility = Visibility.Visible;
            VideoPlay = svp;
            pop_Help.IsOpen = false;
        }

        private void help3_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            recvHomework.Visibility = Visibility.Collapsed;
            string path = AppDomain.CurrentDomain.BaseDirectory;
            path = path + "\\alinkup.mp4";
            ResourseInfo resInfo = new ResourseInfo();
            resInfo.resName = "如何使用答题器发起答题？";
            // Same tab-building steps as the other help items, with its own title.
            resInfo.resId = "help1";
            resInfo.FileUrl = path;
            resInfo.resExt = "mp4";
            SKVideoPlay svp = new SKVideoPlay(resInfo, true, this);
            border_res.Visibility = Visibility.Visible;
            tabControl.Visibility = Visibility.Visible;
            TabItem tab = new TabItem();
            tab.Width = 230;
            tab.Height = 25;
            tab.Header = resInfo.resName;           // 标题
            tab.Tag = resInfo;
            tab.Content = svp;                     //显示的内容
            tabControl.Items.Insert(0, tab);
            tabItemCount_Changed();
            btnSwitchKj.Visibility = Visibility.Collapsed;
            btnSwitchLb.Visibility = Visibility.Visible;
            VideoPlay = svp;
            pop_Help.IsOpen = false;
        }

        private void help4_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            recvHomework.Visibility = Visibility.Collapsed;
            string path = AppDomain.CurrentDomain.BaseDirectory;
            path = path + "\\alinkup.mp4";
            ResourseInfo resInfo = new ResourseInfo();
            resInfo.resName = "如何创建自己的习题？";
            // Same tab-building steps as the other help items, with its own title.
            resInfo.resId = "help1";
            resInfo.FileUrl = path;
            resInfo.resExt = "mp4";
            SKVideoPlay svp = new SKVideoPlay(resInfo, true, this);
            border_res.Visibility = Visibility.Visible;
            tabControl.Visibility = Visibility.Visible;
            TabItem tab = new TabItem();
            tab.Width = 230;
            tab.Height = 25;
            tab.Header = resInfo.resName;           // 标题
            tab.Tag = resInfo;
            tab.Content = svp;                     //显示的内容
            tabControl.Items.Insert(0, tab);
            tabItemCount_Changed();
            btnSwitchKj.Visibility = Visibility.Collapsed;
            btnSwitchLb.Visibility = Visibility.Visible;
            VideoPlay = svp;
            pop_Help.IsOpen = false;
        }

        private void help5_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            recvHomework.Visibility = Visibility.Collapsed;
            string path = AppDomain.CurrentDomain.BaseDirectory;
            path = path + "\\alinkup.mp4";
            ResourseInfo resInfo = new ResourseInfo();
            resInfo.resName = "如何录制微课？";
            // Same tab-building steps as the other help items, with its own title.
            resInfo.resId = "help1";
            resInfo.FileUrl = path;
            resInfo.resExt = "mp4";
            SKVideoPlay svp = new SKVideoPlay(resInfo, true, this);
            border_res.Visibility = Visibility.Visible;
            tabControl.Visibility = Visibility.Visible;
            TabItem tab = new TabItem();
            tab.Width = 230;
            tab.Height = 25;
            tab.Header = resInfo.resName;           // 标题
            tab.Tag = resInfo;
            tab.Content = svp;                     //显示的内容
            tabControl.Items.Insert(0, tab);
            tabItemCount_Changed();
            btnSwitchKj.Visibility = Visibility.Collapsed;
            btnSwitchLb.Visibility = Visibility.Visible;
            VideoPlay = svp;
            pop_Help.IsOpen = false;
        }

        private void help6_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            recvHomework.Visibility = Visibility.Collapsed;
            string path = AppDomain.CurrentDomain.BaseDirectory;
            path = path + "\\alinkup.mp4";
            ResourseInfo resInfo = new ResourseInfo();
            resInfo.resName = "如何修改资源？";
            // Same tab-building steps as the other help items, with its own title.
            resInfo.resId = "help1";
            resInfo.FileUrl = path;
            resInfo.resExt = "mp4";
            SKVideoPlay svp = new SKVideoPlay(resInfo, true, this);
            border_res.Visibility = Visibility.Visible;
            tabControl.Visibility = Visibility.Visible;
            TabItem tab = new TabItem();
            tab.Width = 230;
            tab.Height = 25;
            tab.Header = resInfo.resName;           // 标题
            tab.Tag = resInfo;
            tab.Content = svp;                     //显示的内容
            tabControl.Items.Insert(0, tab);
            tabItemCount_Changed();
            btnSwitchKj.Visibility = Visibility.Collapsed;
            btnSwitchLb.Visibility = Visibility.Visible;
            // VideoPlay is overwritten by each help item, so it refers to the most recently opened
            // player.
            VideoPlay = svp;
            pop_Help.IsOpen = false;
        }

    }
}
