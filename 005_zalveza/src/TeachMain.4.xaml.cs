/*
 * Handles the teaching window's toolbox and resource tabs. btnTooBox_Click fills a popup with one
 * ToolBooxView per app and wires each to ShowAppList, which branches on the tool's display name to
 * launch an external program, open a camera window, or run login, class selection and the
 * exercise, quiz, random-pick or voting dialogs. Closing a tab goes through CloseTabItem_Event,
 * which finds the tab by its close button, asks ReleaseOpenedRes to shut down the viewer inside
 * it, then updates the open-resource list, the per-format open flags and a socket message. When
 * the last tab closes, the board's own canvas is set up again for inking, and Draw uses DrawBg to
 * choose between that canvas and the selected tab's canvas. Two further handlers save and load the
 * current board page as ink or bitmap files.
 */
using ClassroomQuiz;
using zalveza.kthd;
using zalveza.mycontrol;
using zalveza.PublicClass;
using zalveza.ResView;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using bbtPublic;
using System.IO;
using bbtPublic.App.DAL;
using System.Threading;
using ClassroomQuiz.Command;
using System.Diagnostics;

namespace zalveza
{
    public partial class TeachMain
    {
        #region 新增 立即演示  2021-03-30 add

        /// <summary>
        /// Click handler shared by every tool entry in the toolbox popup. The sender's name text
        /// picks the branch. The plug path and exe name are read up front because tbv is reused as
        /// the loop variable in the first branch. Branches that need an account show the Login
        /// dialog first and stop if the login flag is still false afterwards. A name matching no
        /// branch falls through to the final return and does nothing.
        /// </summary>
        private void ShowAppList(object sender, EventArgs e)
        {
            ToolBooxView tbv = sender as ToolBooxView;
            string toolName = tbv.txt_ToolName.Text.ToString();
            string pluExePath = tbv.PlugExePath;
            string pluExeName = tbv.PlugExeName;
            //仿真实验
            if (toolName == "仿真实验")
            {
                // Builds a second list from noBookList and shows it in the lv_Emulate grid. Each
                // of its entries is wired to ShowNoBookList rather than back to this handler, so
                // clicks there do not re-enter this branching.
                List<object> obj = new List<object>();
                foreach (MyApp item in noBookList)
                {
                    tbv = new ToolBooxView(item);
                    tbv.Height = 30;
                    tbv.Width = 170;
                    tbv.MouseLeftButtonDown += new ToolBooxView.MouseLeftButtonDownEventHandler(ShowNoBookList);
                    obj.Add(tbv);
                }

                lv_Emulate.ItemsSource = obj;
                gr_Emulate.Visibility = Visibility.Visible;
            }
            //几何画板
            else if (toolName == "几何画板")
            {
                // The exe name is used here without an extension and below with ".exe" appended. A
                // process already running under that name blocks a second launch and shows a
                // message instead.
                Process[] process = Process.GetProcessesByName(pluExeName);
                if (process.Length == 0)
                {
                    Delegate_Function_Action d = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                    // BeginInvoke runs FunctionStatistic.Function_Action asynchronously on a
                    // thread-pool thread with no callback, so the launch below does not wait for
                    // it. The code and "1" arguments are passed as they stand.
                    d.BeginInvoke("SK_0027", toolName, "1", null, null);

                    Process geometryProcess = new Process();
                    geometryProcess.StartInfo.CreateNoWindow = true;
                    // Both the working directory and the executable sit under
                    // MyAppDAL.AppInstalPath plus the tool's plug path. For example, plug path P
                    // and exe name N start AppInstalPath\P\N.exe with AppInstalPath\P as the
                    // current directory. The user id and lkPwd are passed as two space-separated
                    // arguments.
                    geometryProcess.StartInfo.WorkingDirectory = MyAppDAL.AppInstalPath + "\\" + pluExePath;
                    geometryProcess.StartInfo.FileName = MyAppDAL.AppInstalPath + "\\" + pluExePath + "\\" + pluExeName + ".exe";
                    geometryProcess.StartInfo.Arguments = bbtPublic.LoginInfo.UserId + " " + LoginInfo.lkPwd;
                    geometryProcess.Start();
                }
                else
                {
                    MsgBoxEx msgbox2 = new MsgBoxEx(2, "应用已打开，不能重复打开");
                    msgbox2.Show();
                }

            }

            else if (toolName == "实物展台")
            {
                Delegate_Function_Action d = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                d.BeginInvoke("SK_0015", "实物展台", "1", null, null);

                // The camera window is owned by this window but shown modelessly, so this handler
                // returns while it stays open.
                CameraViewer cameraViewer = new CameraViewer();
                cameraViewer.Owner = this;
                cameraViewer.Show();
            }

            else if (toolName == "课堂互动")
            {
                // This login block is repeated in four branches. The flag is checked again after
                // the modal Login dialog closes, so a cancelled login ends the handler before the
                // header button and user label are switched to the logged-in state.
                if (!BBTPublic.IsLogin)
                {
                    login = new Login();
                    login.ShowDialog();
                    if (!BBTPublic.IsLogin) return;
                    loginButton.Content = "退出";
                    lblUserInfo.Visibility = Visibility.Visible;
                    lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                    lblUserInfo.ToolTip = LoginInfo.UserName;
                }
                //互动题目
                ChoosingAnswerMode choosingAnswerMode = new ChoosingAnswerMode();
                choosingAnswerMode.Owner = this;
                // Only a true dialog result continues. The first entry of resList then decides the
                // path by its resType code: "21" opens an exercise, "001xt" opens the quiz after
                // class selection, and any other type opens the resources in tabs.
                var dialogResult = choosingAnswerMode.ShowDialog();
                if (dialogResult == true)
                {
                    //课堂练习
                    if (choosingAnswerMode.resList[0].resType == "21")
                    {
                        // exerWindow is a field, so an exercise window that is still loaded blocks
                        // a new one. Once that window has closed, IsLoaded is false and a fresh
                        // window replaces the reference.
                        if (exerWindow != null && exerWindow.IsLoaded)
                        {
                            Alert.Show("课堂练习已打开，请关闭后再开启新的练习！", this);
                            return;
                        }
                        // The exercise is opened modally by the first resource's resId. The
                        // reference is kept so the check above can find it on the next open.
                        exerWindow = new ClassroomQuiz.ExerciseTesting(choosingAnswerMode.resList[0].resId);
                        exerWindow.Owner = this;
                        exerWindow.ShowDialog();
                    }
                    else if (choosingAnswerMode.resList[0].resType == "001xt")
                    {
                        // The quiz needs three things before it opens: a class list on the
                        // account, no quiz window already loaded, and a class chosen in
                        // SelectClass that leaves at least one student in CommonClass.StudentList.
                        if (LoginInfo.classList == null)
                        {
                            Alert.Show("当前账号还没有班级，请先绑定班级信息！", this);
                            return;
                        }
                        if (quizWindow != null && quizWindow.IsLoaded)
                        {
                            Alert.Show("互动答题已打开！", this);
                            return;
                        }
                        ClassroomQuiz.SelectClass selectClass = new ClassroomQuiz.SelectClass();
                        // SelectClass and QuizWindow are owned by this window's own Owner, not by
                        // this window.
                        selectClass.Owner = this.Owner;
                        dialogResult = selectClass.ShowDialog();
                        if (dialogResult == true)
                        {
                            //班级遍历
                            if (CommonClass.StudentList != null && CommonClass.StudentList.Count > 0)
                            {
                                quizWindow = new QuizWindow();
                                quizWindow.Owner = this.Owner;
                                quizWindow.ShowDialog();
                            }
                            else
                            {
                                // This window is shown again before the alert, which is given this
                                // window as its owner.
                                Show();
                                zalveza.mycontrol.Alert.Show("当前班级还没有学生，请先绑定学生信息！", this);
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        #region 以前的逻辑
                        // Opening resources moves drawing from the board to the tab. The side
                        // toolbars are hidden, four tool buttons get their skin images, and DrawBg
                        // is set to 1 so Draw targets the selected tab's canvas.
                        ViewTool_Left.Visibility = Visibility.Hidden;
                        ViewTool_Right.Visibility = Visibility.Hidden;

                        ImageBrush image = new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/skin/shouke/hbax.png")));
                        blackPen.Background = image;

                        ImageBrush image1 = new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/skin/shouke/xpc.png")));
                        btnErase.Background = image1;
                        ImageBrush image2 = new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/skin/shouke/jt.png")));
                        imgJt.Background = image2;

                        ImageBrush image3 = new ImageBrush(new BitmapImage(new Uri(@"pack://application:,,,/skin/shouke/sb.png")));
                        imgMouse.Background = image3;
                        
                        DrawBg = 1;
                        // Unless IsNewUpdate is set, the pen turns black here. CloseTabItem_Event
                        // turns it back to white when the last tab closes.
                        if (!IsNewUpdate)
                        {
                            PanColor = Colors.Black;
                        }

                        OpenRes(choosingAnswerMode.resList, "");
                        #endregion
                    }

                }
                return;
            }
            else if (toolName == "随机抽人")
            {
                if (!BBTPublic.IsLogin)
                {
                    login = new Login();
                    login.ShowDialog();
                    if (!BBTPublic.IsLogin) return;
                    loginButton.Content = "退出";
                    lblUserInfo.Visibility = Visibility.Visible;
                    lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                    lblUserInfo.ToolTip = LoginInfo.UserName;
                }
                // Random pick makes the same checks as the quiz: a bound class list, a chosen
                // class, and a non-empty student list before RandomSelection opens. The dialog
                // result of RandomSelection leads to nothing.
                if (LoginInfo.classList == null)
                {
                    Alert.Show("当前账号还没有班级，请先绑定班级信息！", this);
                    return;
                }
                ClassroomQuiz.SelectClass selectClass = new ClassroomQuiz.SelectClass("请选择随机抽人的班级", "抽取班级");
                selectClass.Owner = this.Owner;
                var dialogResult = selectClass.ShowDialog();
                if (dialogResult == true)
                {
                    //班级遍历
                    if (CommonClass.StudentList != null && CommonClass.StudentList.Count > 0)
                    {
                        RandomSelection objMode = new RandomSelection();
                        objMode.Owner = this.Owner;
                        dialogResult = objMode.ShowDialog();
                        if (dialogResult == true)
                        {
                        }
                    }
                    else
                    {
                        Show();
                        zalveza.mycontrol.Alert.Show("当前班级还没有学生，请先绑定学生信息！", this);
                        return;
                    }
                }
                return;
            }
            #region 备课中心
            else if (toolName == "备课中心")
            {
                //登录
                if (!BBTPublic.IsLogin)
                {
                    login = new Login();
                    login.ShowDialog();
                    if (!BBTPublic.IsLogin) return;
                    loginButton.Content = "退出";
                    lblUserInfo.Visibility = Visibility.Visible;
                    lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                    lblUserInfo.ToolTip = LoginInfo.UserName;
                }
                //课件中心
                BeikeMain objMode = new BeikeMain(this, null);
                objMode.Owner = this;
                // When the lesson-prep window returns true, the first entry of its resList is
                // opened as an exercise, under the same one-window rule as above. The result of
                // that dialog is kept in s but not read.
                var dialogResult = objMode.ShowDialog();
                if (dialogResult == true)
                {
                    if (exerWindow != null && exerWindow.IsLoaded)
                    {
                        Alert.Show("课堂练习已打开，请关闭后再开启新的练习！", this);
                        return;
                    }
                    exerWindow = new ClassroomQuiz.ExerciseTesting(objMode.resList[0].resId);
                    exerWindow.Owner = this;
                    var s = exerWindow.ShowDialog();
                }
                return;
            }
            #endregion
            else if (toolName == "投票")
            {
                if (!BBTPublic.IsLogin)
                {
                    login = new Login();
                    login.ShowDialog();
                    if (!BBTPublic.IsLogin) return;
                    loginButton.Content = "退出";
                    lblUserInfo.Visibility = Visibility.Visible;
                    lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                    lblUserInfo.ToolTip = LoginInfo.UserName;
                }
                if (LoginInfo.classList == null)
                {
                    Alert.Show("当前账号还没有班级，请先绑定班级信息！", this);
                    return;
                }
                // Voting makes the same class and student checks. VotingWindow is shown modally
                // with no owner set.
                ClassroomQuiz.SelectClass selectClass = new ClassroomQuiz.SelectClass("请选择投票的班级", "投票班级");
                selectClass.Owner = this.Owner;
                var dialogResult = selectClass.ShowDialog();
                if (dialogResult == true)
                {
                    //班级遍历
                    if (CommonClass.StudentList != null && CommonClass.StudentList.Count > 0)
                    {
                        VotingWindow votingWindow = new VotingWindow();
                        votingWindow.ShowDialog();
                    }
                    else
                    {
                        Show();
                        zalveza.mycontrol.Alert.Show("当前班级还没有学生，请先绑定学生信息！", this);
                        return;
                    }
                }
                else
                {
                    return;
                }

            }
            return;
        }
        #endregion

        //工具包
        private void btnTooBox_Click(object sender, RoutedEventArgs e)
        {
            // appList is loaded only when it is empty. If Get_AppList reports failure the popup
            // stays closed. A successful load that leaves the list empty opens an empty popup, and
            // the next click tries the load again.
            if (appList.Count == 0)
            {
                if (!Get_AppList(""))
                {
                    return;
                }
            }
            // A new ToolBooxView is built for each app on every click, each sized 170 by 30 and
            // wired to ShowAppList. ShowAppList reads the name, path and exe name from whichever
            // view was clicked. The toolBooxView field ends up referring to the last view built.
            List<object> obj = new List<object>();
            foreach (MyApp item in appList)
            {
                toolBooxView = new ToolBooxView(item);
                toolBooxView.Height = 30;
                toolBooxView.Width = 170;
                toolBooxView.MouseLeftButtonDown += new ToolBooxView.MouseLeftButtonDownEventHandler(ShowAppList);
                obj.Add(toolBooxView);
            }

            lv_TooBoox.ItemsSource = obj;
            pop_ToolBoox.IsOpen = true;
            // The simulation sub-list grid is collapsed here, so it only shows again after its
            // entry is clicked.
            gr_Emulate.Visibility = Visibility.Collapsed;
        }

        private void tabControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        //保存
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Saves the current board page, listCanvas[canvasIndex]. FilterIndex is 1-based, so 1
            // selects the ink format and 2 the bitmap. FileMode.Create overwrites an existing
            // file. Any exception is shown in a message box titled with this window's title.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter =
            "板书文件 (*.isf)|*.isf|Bitmap files (*.bmp)|*.bmp";
            if (sfd.ShowDialog(this).Value == true)
            {
                try
                {
                    InkCanvas canv = listCanvas[canvasIndex];
                    using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write))
                    {
                        if (sfd.FilterIndex == 1)
                        {
                            // The ink format stores only the stroke collection, not the canvas
                            // background or children, so a reload restores strokes alone.
                            canv.Strokes.Save(fs);
                            fs.Close();
                        }
                        else
                        {
                            // The left margin is subtracted from both the width and the height.
                            // For example, a 1000 by 600 canvas with a left margin of 20 renders
                            // to a 980 by 580 bitmap. A margin that does not parse as an integer
                            // throws into the catch below.
                            int row = int.Parse((canv.Margin.Left).ToString());
                            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)canv.ActualWidth - row, (int)canv.ActualHeight - row, 0, 0, PixelFormats.Default);
                            renderBitmap.Render(canv);
                            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(renderBitmap));//将BitmapSource 加入BmpBitmapEncoder容器
                            encoder.Save(fs);
                            fs.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        //打开
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Loads strokes into the current board page. CheckFileExists makes the dialog reject
            // missing names. Because the All files filter allows any name, the extension is
            // checked case-insensitively after the file is opened, and other files only get a
            // message.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.CheckFileExists = true;
            ofd.Filter = "板书文件 (*.isf)|*.isf|All files (*.*)|*.*";
            InkCanvas canv = listCanvas[canvasIndex];
            if (ofd.ShowDialog(this).Value == true)
            {
                try
                {
                    using (FileStream fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read))
                    {
                        if (!ofd.FileName.ToLower().EndsWith(".isf"))/*判断打开的文件是否为isf文件*/
                        {
                            System.Windows.MessageBox.Show("The requested file is not a Ink Serialized Format file\r\n\r\nplease retry", this.Title);
                        }
                        else
                        {
                            // Replaces the canvas's stroke collection with the strokes read from
                            // the file. The page is cleared only once the file has been read, so a
                            // rejected or unreadable file leaves its strokes as they were.
                            StrokeCollection strokes = new StrokeCollection(fs);
                            canv.Strokes.Clear();
                            canv.Strokes = strokes;
                            fs.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Shuts down the viewer hosted in a tab before the tab is removed. The branch is chosen by
        /// the content's exact runtime type, so a subclass of these views matches none. Each branch
        /// closes the viewer's side toolbars and tool layer, and document and media viewers close
        /// their hosted control first. It returns false only from the task branch, when the user
        /// backs out of choosing a class or the send fails. Exceptions are caught and the result is
        /// still true, so the caller removes the tab.
        /// </summary>
        public bool ReleaseOpenedRes(System.Windows.Controls.TabItem item)
        {
            try
            {
                if (tabControl != null)
                {
                    Object content = item.Content;
                    if (content.GetType() == typeof(ppt_viewer))
                    {
                        ppt_viewer pptview = content as ppt_viewer;
                        // The frame control is closed and disposed before the toolbars.
                        // setPowerpoint runs last, on the already closed viewer.
                        pptview.dsoFramer.Close();
                        pptview.dsoFramer.Dispose();
                        pptview.ViewTool_Left.Close();
                        pptview.ViewTool_Right.Close();
                        pptview.toolLayer.Close();

                        (content as ppt_viewer).setPowerpoint();
                    }
                    else if (content.GetType() == typeof(word_viewer))
                    {
                        word_viewer wordviewer = content as word_viewer;
                        wordviewer.dsoFramer.Close();
                        wordviewer.dsoFramer.Dispose();
                        wordviewer.ViewTool_Left.Close();
                        wordviewer.ViewTool_Right.Close();

                        wordviewer.toolLayer.Close();
                    }
                    else if (content.GetType() == typeof(excel_viewer))
                    {
                        excel_viewer excelview = content as excel_viewer;
                        // The spreadsheet viewer closes its workbooks and quits, instead of the
                        // close-and-dispose used for the other two document types.
                        excelview.dsoFramer.Workbooks.Close();
                        excelview.dsoFramer.Quit();
                        excelview.ViewTool_Left.Close();
                        excelview.ViewTool_Right.Close();
                        excelview.toolLayer.Close();
                    }
                    else if (content.GetType() == typeof(flash_viewer))
                    {
                        flash_viewer flashview = content as flash_viewer;
                        flashview.flasPalyer.Dispose();
                        flashview.ViewTool_Left.Close();
                        flashview.ViewTool_Right.Close();

                        flashview.toolLayer.Close();
                    }
                    else if (content.GetType() == typeof(PictureViewer))
                    {
                        PictureViewer pictureviewer = content as PictureViewer;
                        pictureviewer.ViewTool_Left.Close();
                        pictureviewer.ViewTool_Right.Close();

                        pictureviewer.toolLayer.Close();
                    }
                    else if (content.GetType() == typeof(TaskViewer))
                    {
                        TaskViewer pictureviewer = content as TaskViewer;

                        #region zx
                        // Before a task tab closes, IsSendWrok is checked for
                        // PersonalityClass.ClassID if PadHuDong is among the user's items. If it
                        // reports the work as not yet sent, the teacher is asked whether to send
                        // it. This prompt appears only when the account has classes and
                        // CommonClass.StudentList is non-empty.
                        if (UserItemsClass.IsItemsHave(UserItemsClass.PadHuDong))
                        {
                            string resultMsg = "";
                            bool isSendWrok = pictureviewer.IsSendWrok(PersonalityClass.ClassID, pictureviewer.resInfo.resId, ref resultMsg);
                            if (!isSendWrok)//未发送
                            {
                                if (LoginInfo.classList != null && LoginInfo.classList.Count > 0)
                                {
                                    if (CommonClass.StudentList != null && CommonClass.StudentList.Count > 0)
                                    {
                                        var dialogResult = MessageBoxX.Show("系统提示", "您尚未发送课堂作业《" + pictureviewer.resInfo.resName + "》 ，是否现在发送？", "发送", "不发送");
                                        if (dialogResult == true)
                                        {
                                            // Without a current class id the teacher must first
                                            // pick a receiving class. Cancelling returns false,
                                            // which keeps the tab open.
                                            if (string.IsNullOrEmpty(PersonalityClass.ClassID))
                                            {
                                                SelectClass selectClass = new SelectClass("请选择接收班级");
                                                selectClass.Owner = this;
                                                dialogResult = selectClass.ShowDialog();
                                                if (dialogResult != true)
                                                {
                                                    return false;
                                                }
                                            }

                                            // A failed send shows an alert and returns false, so
                                            // the tab stays open for another try. After a
                                            // successful send, the calling thread sleeps for two
                                            // seconds before the toolbars close.
                                            bool isSendOk = pictureviewer.Send_Work(ref resultMsg);
                                            if (!isSendOk)
                                            {
                                                zalveza.mycontrol.Alert.Show("作业发送失败，请重新发送！", this);
                                                return false;
                                            }
                                            Thread.Sleep(2000);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        pictureviewer.ViewTool_Left.Close();
                        pictureviewer.ViewTool_Right.Close();

                        pictureviewer.toolLayer.Close();
                    }
                    else if (content.GetType() == typeof(AnswerViewer))
                    {
                        AnswerViewer answerViewer = content as AnswerViewer;
                        answerViewer.ViewTool_Left.Close();
                        answerViewer.ViewTool_Right.Close();
                        answerViewer.toolLayer.Close();
                    }
                    else if (content.GetType() == typeof(SKVideoPlay))
                    {
                        SKVideoPlay skVideoPlay = content as SKVideoPlay;
                        skVideoPlay.MediaEL.Close();
                        skVideoPlay.ViewTool_Left.Close();
                        skVideoPlay.ViewTool_Right.Close();

                        skVideoPlay.toolLayer.Close();
                        // Window_Closed is called directly with null arguments, after the media
                        // element and toolbars are closed.
                        skVideoPlay.Window_Closed(null, null);
                    }
                    else if (content.GetType() == typeof(zalveza.kthd.ObjectiveResult))
                    {
                        ObjectiveResult skVideoPlay = content as zalveza.kthd.ObjectiveResult;
                        skVideoPlay.toolLayer.Close();
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return true;
        }

        // 关闭TarBar
        private void CloseTabItem_Event(object sender, RoutedEventArgs e)
        {
            // The clicked close button is matched against each tab's descendant named btnClose.
            // The message starts as "6," and gets the tab's resId appended once that tab is found.
            Button btnObj = sender as Button;
            var contentTagStr = "6,";
            foreach (System.Windows.Controls.TabItem item in tabControl.Items)
            {
                Button button = this.FindFirstVisualChild<Button>(item, "btnClose");
                if (button != null && button == btnObj)
                {
                    // If the release is refused, the loop stops and the tab stays in place. The
                    // message below is still sent, with only its prefix.
                    if (!ReleaseOpenedRes(item))
                    {
                        break;
                    }
                    contentTagStr += (item.Tag as ResourseInfo).resId;
                    // Content is cleared before the tab is removed. The loop breaks right after
                    // the removal, so the changed Items collection is not enumerated further.
                    item.Content = null;
                    tabControl.Items.Remove(item);
                    // Tab widths are recomputed for the new count before the resource is dropped
                    // from resOpenList.
                    tabItemCount_Changed();

                    resOpenList.Remove(item.Tag as ResourseInfo);
                    // Each closed document clears the open flag for its format family:
                    // presentation extensions clear IsOpenWPS, word-processor ones IsOpenWord and
                    // spreadsheet ones IsOpenExcel. The extension is compared lower-cased, so PPTX
                    // and pptx match alike.
                    if ((item.Tag as ResourseInfo).resExt.ToLower().ToString() == "ppt" || (item.Tag as ResourseInfo).resExt.ToLower().ToString() == "pptx" || (item.Tag as ResourseInfo).resExt.ToLower().ToString() == "dps")
                    {
                        if (BBTPublic.IsOpenWPS)
                        {
                            BBTPublic.IsOpenWPS = false;
                        }
                    }
                    if ((item.Tag as ResourseInfo).resExt.ToLower().ToString() == "doc" || (item.Tag as ResourseInfo).resExt.ToLower().ToString() == "docx" || (item.Tag as ResourseInfo).resExt.ToLower().ToString() == "wps")
                    {
                        if (BBTPublic.IsOpenWord)
                        {
                            BBTPublic.IsOpenWord = false;
                        }
                    }
                    if ((item.Tag as ResourseInfo).resExt.ToLower().ToString() == "xls" || (item.Tag as ResourseInfo).resExt.ToLower().ToString() == "xlsx" || (item.Tag as ResourseInfo).resExt.ToLower().ToString() == "et")
                    {
                        if (BBTPublic.IsOpenExcel)
                        {
                            BBTPublic.IsOpenExcel = false;
                        }
                    }
                    // Closing the last tab returns to the board. The tab area and switch buttons
                    // hide, DrawBg goes back to 0, the side toolbars return, and the current page
                    // is set up for pen ink.
                    if (tabControl.Items.Count == 0)
                    {
                        border_res.Visibility = Visibility.Hidden;
                        btnSwitchKj.Visibility = Visibility.Hidden;
                        btnSwitchLb.Visibility = Visibility.Hidden;
                        DrawBg = 0;
                        ViewTool_Left.Visibility = Visibility.Visible;
                        ViewTool_Right.Visibility = Visibility.Visible;

                        drawMode = "drawPen";

                        if (!IsNewUpdate)
                        {
                            PanColor = Colors.White;
                        }

                        InitPen_2(listCanvas[canvasIndex]);
                        listCanvas[canvasIndex].EditingMode = InkCanvasEditingMode.Ink;
                        inkCanv = listCanvas[canvasIndex];
                        // Handlers are removed before they are added, so each is attached to this
                        // canvas once however many times the last tab has been closed.
                        inkCanv.StrokeCollected -= inkCanv_StrokeCollected;
                        inkCanv.StrokeErasing -= inkCanv_StrokeErasing;
                        inkCanv.StrokeErased -= inkCanv_StrokeErased;
                        inkCanv.StrokeCollected += inkCanv_StrokeCollected;
                        inkCanv.StrokeErasing += inkCanv_StrokeErasing;
                        inkCanv.StrokeErased += inkCanv_StrokeErased;
                    }
                    break;
                }
            }

            // The close message is sent unless SocketCout equals 1. A send failure is ignored, so
            // the tab close still completes.
            if (BBTPublic.SocketCout != 1)
            {
                try
                {
                    ConSocket.conSocket.sendSocket(contentTagStr);
                }
                catch (Exception ee)
                {
                }
            }
        }

        /// <summary>
        /// Searches depth-first, in child order, below obj but not obj itself. It returns the first
        /// element of type T whose Name equals childName, or null when none matches. Each child is
        /// tested first, and its own children are searched only if it does not match.
        /// </summary>
        public T FindFirstVisualChild<T>(DependencyObject obj, string childName) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T && child.GetValue(FrameworkElement.NameProperty).ToString() == childName)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = FindFirstVisualChild<T>(child, childName);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }



        private void tabItemCount_Changed()
        {
            // Each tab is given 230 units of width once 100 are reserved. When more tabs exist
            // than fit, all of them share the remaining width equally. For example, a 1020-wide
            // border fits (1020 - 100) / 230 = 4 tabs, so a fifth tab makes every tab 920 / 5 =
            // 184 wide. At or below that count the widths are left as they are.
            int maxCount = (int)(border_res.ActualWidth - 100) / 230;
            if (tabControl.Items.Count <= maxCount)
            {
                return;
            }
            double head = (border_res.ActualWidth - 100) / tabControl.Items.Count;
            for (int i = 0; i < tabControl.Items.Count; i++)
                (tabControl.Items[i] as System.Windows.Controls.TabItem).Width = head;


        }

        /// <summary>
        /// Turns the pen on for whichever canvas is active. With DrawBg 0 that is the board's
        /// current page. Otherwise it is the canvas of the selected tab's viewer, whose tool layer
        /// is made visible and set up with the pen color and thickness from HandWritingClass and
        /// the drawPen mode. Nothing happens when no tab is selected or its content matches none of
        /// the listed types.
        /// </summary>
        public void Draw()
        {
            if (DrawBg == 0)
            {
                drawMode = "drawPen";

                InitPen_2(listCanvas[canvasIndex]);
                listCanvas[canvasIndex].EditingMode = InkCanvasEditingMode.Ink;
            }
            else
            {
                drawMode = "drawPen";
                Object tabItem = tabControl.SelectedContent;

                if (tabItem == null)
                {
                    return;
                }
                if (tabItem.GetType() == typeof(ResView.ppt_viewer))
                {
                    ppt_viewer pptViewer = tabControl.SelectedContent as ppt_viewer;

                    pptViewer.toolLayer.Visibility = Visibility.Visible;
                    // CurrentSlide is 1-based while listCanvas is 0-based, so slide 1 draws on
                    // listCanvas[0]. Each slide has its own canvas.
                    InkCanvas canv = pptViewer.listCanvas[pptViewer.CurrentSlide - 1];

                    InitPen_2(canv);

                    pptViewer.toolLayer.InitCanvas(canv, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
                else if (tabItem.GetType() == typeof(word_viewer))
                {
                    word_viewer wordViewer = tabControl.SelectedContent as word_viewer;

                    wordViewer.toolLayer.Visibility = Visibility.Visible;
                    InkCanvas canv = wordViewer.inkCanvas;

                    InitPen_2(canv);

                    wordViewer.toolLayer.InitCanvas(canv, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
                else if (tabItem.GetType() == typeof(excel_viewer))
                {
                    excel_viewer excelViewer = tabControl.SelectedContent as excel_viewer;
                    excelViewer.toolLayer.Visibility = Visibility.Visible;
                    InitPen_2(excelViewer.inkCanvas);
                    excelViewer.toolLayer.InitCanvas(excelViewer.inkCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
                else if (tabItem.GetType() == typeof(PictureViewer))
                {
                    PictureViewer pictureBrowse = tabControl.SelectedContent as PictureViewer;
                    pictureBrowse.toolLayer.Visibility = Visibility.Visible;
                    InkCanvas canv = pictureBrowse.inkCanvas;

                    InitPen_2(canv);

                    pictureBrowse.toolLayer.InitCanvas(canv, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
                else if (tabItem.GetType() == typeof(TaskViewer))
                {
                    TaskViewer taskViewer = (tabControl.SelectedContent as TaskViewer);

                    taskViewer.toolLayer.Visibility = Visibility.Visible;
                    InkCanvas canv = taskViewer.inkCanvas;

                    InitPen_2(canv);

                    taskViewer.toolLayer.InitCanvas(canv, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
                else if (tabItem.GetType() == typeof(AnswerViewer))
                {
                    AnswerViewer answerViewer = tabControl.SelectedContent as AnswerViewer;

                    answerViewer.toolLayer.Visibility = Visibility.Visible;
                    // The answer viewer also keeps one canvas per page, indexed by its
                    // selectIndex.
                    InkCanvas canv = answerViewer.listCanvas[answerViewer.selectIndex];

                    InitPen_2(canv);

                    answerViewer.toolLayer.InitCanvas(canv, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
                else if (tabItem.GetType() == typeof(flash_viewer))
                {
                    flash_viewer flashViewer = tabControl.SelectedContent as flash_viewer;

                    flashViewer.toolLayer.Visibility = Visibility.Visible;
                    InkCanvas canv = flashViewer.inkCanvas;

                    InitPen_2(canv);

                    flashViewer.toolLayer.InitCanvas(canv, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
                else if (tabItem.GetType() == typeof(SKVideoPlay))
                {
                    SKVideoPlay skVideoPlay = tabControl.SelectedContent as SKVideoPlay;

                    skVideoPlay.toolLayer.Visibility = Visibility.Visible;
                    InkCanvas canv = skVideoPlay.inkCanvas;

                    InitPen_2(canv);

                    skVideoPlay.toolLayer.InitCanvas(canv, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
                else if (tabItem.GetType() == typeof(zalveza.kthd.ObjectiveResult))
                {
                    zalveza.kthd.ObjectiveResult skVideoPlay = (zalveza.kthd.ObjectiveResult)tabControl.SelectedContent;

                    skVideoPlay.toolLayer.Visibility = Visibility.Visible;
                    InkCanvas canv = skVideoPlay.inkCanvas;

                    InitPen_2(canv);

                    skVideoPlay.toolLayer.InitCanvas(canv, HandWritingClass.PanColor, HandWritingClass.PenThickness, drawMode);
                }
            }
        }
    }
}
