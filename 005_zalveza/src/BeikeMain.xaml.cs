/*
 * Code-behind for the lesson-preparation window, which manages lesson packages, opens tool and
 * course dialogs, switches to the teaching window, and shuts the application down when it closes.
 * Creating a package posts to the server and adds it to the shared packageList. Selecting the new
 * package then starts loadPackgeResWorker to fetch that package's resources. Long work runs in
 * background workers while the modal loading dialog blocks input, and the worker's completion
 * handler hides that dialog again. gridMask is shown behind every child dialog and collapsed once
 * the dialog returns. The selected package's id is kept in BBTPublic.PackID for other code to
 * read.
 */
using bbtPublic;
using ClassroomQuiz;
using ClassroomQuiz.Command;
using kecsz;
using zalveza.beike;
using zalveza.mycontrol;
using zalveza.PublicClass;
using zalveza.PublicPage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using static zalveza.TeachMain;

namespace zalveza
{
    /// <summary>
    /// BeikeMain.xaml 的交互逻辑
    /// </summary>
    public partial class BeikeMain : Window
    {
        /// <summary>
        /// Searches the tree depth-first for the node whose Tag, stripped of its "root=" or
        /// "child=" prefix, equals nodeText, and selects it; for example a Tag of "child=123"
        /// matches "123". Each node is expanded before its children are searched so they are
        /// generated, and its old expanded state is restored when nothing matches below it, so only
        /// the path to a match stays open. Every item in Items must be a TreeViewItem for the
        /// foreach cast to succeed.
        /// </summary>
        private Boolean FindItemToSelect(ItemCollection Items, String nodeText)
        {
            foreach (TreeViewItem node in Items)
            {
                string tagstr = node.Tag.ToString().Replace("root=", "").Replace("child=", "");
                if (node != null && tagstr.Equals(nodeText))
                {
                    if (!node.IsSelected)
                    {
                        node.IsSelected = true;
                        return true;
                    }
                }
                if (node != null)
                {
                    bool wasExpanded = node.IsExpanded;
                    node.IsExpanded = true;
                    if (node.HasItems && FindItemToSelect(node.Items, nodeText))
                        return true;
                    node.IsExpanded = wasExpanded;
                }
            }

            return false;
        }

        //退出聊天连接
        private void ExitChat()
        {
            // Leave is called before Close so the service is told about the departure before the
            // channel shuts. A failure in either is only logged, and the instance is set to null
            // in both cases.
            if (DrawMeServiceClient.Instance != null)
            {
                try
                {
                    DrawMeServiceClient.Instance.Leave();
                    DrawMeServiceClient.Instance.Close();
                }
                catch (Exception ex)
                {
                    LogText tex = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    tex.ErrWriter(ex, false);
                }
                DrawMeServiceClient.Instance = null;
            }
            // A non-empty login code is deleted through ConSocket. Null and empty codes are both
            // skipped.
            if (ConSocket.LoginCode != "" && ConSocket.LoginCode != null)
            {
                ConSocket.Del_LoginCode(ConSocket.LoginCode);
            }
            // The local server is stopped only when this process started it as server.
            if (App.s_IsServer)
            {
                App.StopServer();
            }
        }
        //退出
        private void btn_quit_Click(object sender, RoutedEventArgs e)
        {
            // Pending downloads need a confirmation first. Answering no returns without closing,
            // and Close runs Window_Closing, which cancels the workers.
            if (this.recordList.bkWorkerList.Count > 0)
            {
                if (MessageBoxX.Show("系统提示", "还有正在下载的备课包，确定要关闭当前窗口吗？", this) == false)//弹出是否确定提示框
                    return;
                this.Close();
            }
            else
                this.Close();

        }

        /// <summary>
        /// Closing always cancels the downloads, saves the open file, and records a logged-out state
        /// in config.ini; "Beike" as the window to show only when the program is exited from this
        /// window (shown, not the teaching window's dialog). Any exception is logged and does not
        /// cancel the close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {

                // CancelAsync only requests cancellation, and the close carries on without waiting
                // for the workers to stop.
                for (int i = 0; i < recordList.bkWorkerList.Count; i++)
                {
                    recordList.bkWorkerList[i].CancelAsync();
                }

                // SaveOpenFile receives "1" on this close path, while WndProc passes "2" when the
                // session ends.
                SaveOpenFile("1");

                if (Owner == null && IsVisible)
                {
                    IniFiles ini = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + @"\config.ini");
                    ini.WriteString("ShowWindowTag", "CurrentWindow", @"Beike");
                }

                IniFiles iniLogin1 = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + @"\config.ini");
                iniLogin1.WriteString("LoginFlag", "State", "False");
            }
            catch (Exception ex)
            {
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex, "从备课退出系统异常");
            }
            // Shut-down is explicit: closing the lesson-preparation window that is not a dialog exits the system.
            if (Owner == null)
            {
                ExitChat();
                Application.Current.Shutdown();
            }
        }

        private void btn_max_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Maximized;
        }

        private void btn_min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Window message hook. A maximized window is limited to the monitor's work area, and the
        /// open file is saved when the session ends. handled is set only for the min-max case, so
        /// every other message still reaches default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            switch (msg)
            {
                case 0x74://最小化
                    this.Hide();//隐藏当前窗口  
                    break;
                // This message shows and activates the window again after case 0x74 hid it.
                case 0x77:
                    this.Show();//显示当前窗口  
                    this.Activate();
                    break;
                case 0x24:
                    // Marking the message handled keeps the default min-max values from replacing
                    // the ones written into lParam.
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
                case 0x16://WM_ENDSESSION
                    SaveOpenFile("2");
                    break;
            }

            return hwnd;
        }

        /// <summary>
        /// Reads the MINMAXINFO that lParam points to, fits its maximized position and size to the
        /// work area of the nearest monitor, and writes it back in place. With the monitor at
        /// 0,0–1920,1080 and a 40-pixel taskbar at the bottom (work area 0,0–1920,1040), the result
        /// is position (0,0) and size 1920×1040. A 60-pixel taskbar on the left gives position x =
        /// 60.
        /// </summary>
        private static void WmGetMinMaxInfo(System.IntPtr hwnd, System.IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // When no monitor is found the structure is written back unchanged.
            if (monitor != System.IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }
            // fDeleteOld is true, so the old contents at lParam are released before the updated
            // structure is copied over them.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
        }

        private void btn_expander_Click(object sender, RoutedEventArgs e)
        {
            // Only swaps the arrow buttons; the expander's state is not changed here.
            btn_expander_right.Visibility = Visibility.Visible;
            btn_expander_left.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Toggles the side expander. expander_Expanded then sets the arrow buttons to match the
        /// new state.
        /// </summary>
        private void btn_expander_left_Click(object sender, RoutedEventArgs e)
        {
            btn_expander_right.Visibility = Visibility.Visible;
            btn_expander_left.Visibility = Visibility.Hidden;
            if (expander.IsExpanded)
            {
                expander.IsExpanded = false;
            }
            else
            {
                expander.IsExpanded = true;
            }
        }

        private void btn_expander_right_Click(object sender, RoutedEventArgs e)
        {
            if (expander.IsExpanded)
            {
                expander.IsExpanded = false;
            }
            else
            {
                expander.IsExpanded = true;
            }
            //重新往右侧布局
            WrapPanel_MouseLeftButtonDown(null, null);
        }

        /// <summary>
        /// Keeps the two arrow buttons in step with the expander: the left arrow is shown while it
        /// is expanded, the right arrow while it is collapsed.
        /// </summary>
        private void expander_Expanded(object sender, RoutedEventArgs e)
        {
            if (expander.IsExpanded)
            {
                btn_expander_right.Visibility = Visibility.Hidden;
                btn_expander_left.Visibility = Visibility.Visible;
            }
            else
            {
                btn_expander_right.Visibility = Visibility.Visible;
                btn_expander_left.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 切换课程
        /// </summary>
        private void change_lesson_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //重新往右侧布局
            WrapPanel_MouseLeftButtonDown(null, null);
            // The course-change dialog is modal and owned by this window, and gridMask stays
            // visible while it is open.
            CurriculumChange newwin = new CurriculumChange();
            newwin.Owner = this;
            gridMask.Visibility = Visibility.Visible;

            if (newwin.ShowDialog() == true)
            {
                gridMask.Visibility = Visibility.Collapsed;
                #region 修改版本信息
                // The label shows grade, course and volume names joined without a space, then a
                // space and the version name. FormatStrLength cuts it to 31, and the full text
                // remains in the tooltip.
                string newValue = bbtPublic.LoginInfo.CourseInfo["gradeName"].ToString() + bbtPublic.LoginInfo.CourseInfo["courseName"].ToString() + bbtPublic.LoginInfo.CourseInfo["volumeName"].ToString() + " " + bbtPublic.LoginInfo.CourseInfo["versionName"].ToString();
                versionInfo.ToolTip = newValue;
                versionInfo.Content = FormatStrLength(newValue, 31);
                #endregion
                treeView.Items.Clear();
                // The tree worker starts before loading.ShowDialog because ShowDialog blocks this
                // method until the loading window is hidden.
                loadTreeWorker.RunWorkerAsync();
                loading.ShowDialog();
            }
            // Runs on both paths, so the mask is cleared even when the dialog is cancelled.
            gridMask.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Posts the current user and course ids with the given articleId to the save-course
        /// service. A request envelope carries a streaming number and timestamp taken from the
        /// current time. A reply of "01" or an empty reply changes nothing. A Status of "0"
        /// replaces LoginInfo.CourseInfo with the first entry of eduConfList; any other status is
        /// ignored.
        /// </summary>
        private void SetCourse(string articleId, string articleName)
        {
            bbtPublic.ServerHelper httpPost = new bbtPublic.ServerHelper();
            bbtPublic.Json json = new Json();
        
            json.Add("StreamingNo", System.DateTime.Now.ToString("yyyyMMddhhmmss"));
            json.Add("TimeStamp", System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            bbtPublic.Json jParams = new bbtPublic.Json();
            jParams.Add("userId",LoginInfo.userInfo["userId"].ToString());
            jParams.Add("userAccount", LoginInfo.userInfo["userAccount"].ToString());
            jParams.Add("custId", LoginInfo.userInfo["custId"].ToString());
            jParams.Add("custAccount", LoginInfo.userInfo["custAccount"].ToString());
            jParams.Add("gradeId", LoginInfo.CourseInfo["gradeId"].ToString());
            jParams.Add("courseId", LoginInfo.CourseInfo["courseId"].ToString());
            jParams.Add("versionId", LoginInfo.CourseInfo["versionId"].ToString());
            jParams.Add("volumeId", LoginInfo.CourseInfo["volumeId"].ToString());
            jParams.Add("articleId", articleId);
            json.Add("Params",jParams);
            json.Add("AppId", BBTPublic.APPID_2);
            json.Add("Source", BBTPublic.APPID_Type);

            string result = httpPost.PostData(ServerConfig.SERVER_SAVE_COURSE_URL, json);

            if (result == "01" || String.IsNullOrEmpty(result))
            {
            }
            else
            {
                dynamic d = JsonConvert.DeserializeObject(result);
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(result);
                string str = jo["Status"].ToString();
                if ("0".Equals(str.Trim()))
                {
                    var info = bbtPublic.LoginInfo.eduConfList;
                    // Throws if eduConfList is empty, and CourseInfo becomes null if that entry is
                    // not a JObject.
                    bbtPublic.LoginInfo.CourseInfo = info[0] as Newtonsoft.Json.Linq.JObject;
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Opens the app-tool dialog. On a true result it starts either the classroom quiz or
        /// screen recording, depending on the flag the dialog set. gridMask is cleared on every
        /// path.
        /// </summary>
        private void btnTool_Click(object sender, RoutedEventArgs e)
        {
            //重新往右侧布局
            WrapPanel_MouseLeftButtonDown(null, null);
            MyAppTool win = new MyAppTool("备课");
            win.Owner = this;
            gridMask.Visibility = Visibility.Visible;

            if (win.ShowDialog() == true)
            {
                if (win.isOpenHDDT)
                {
                    // Only one quiz may run: a QuizWindow that is still loaded blocks a new one.
                    if (quizWindow != null && quizWindow.IsLoaded)
                    {
                        Alert.Show("答题正在进行中！", this);
                        gridMask.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // The class picker and quiz window are owned by this window's Owner rather
                        // than by this window.
                        ClassroomQuiz.SelectClass select = new ClassroomQuiz.SelectClass();
                        select.Owner = this.Owner;
                        gridMask.Visibility = Visibility.Visible;
                        if (select.ShowDialog() == true)
                        {
                            // The quiz starts only when the chosen class has at least one student.
                            // Otherwise the user is told to bind students first.
                            if (CommonClass.StudentList != null && CommonClass.StudentList.Count > 0)
                            {
                                quizWindow = new QuizWindow();
                                quizWindow.Owner = this.Owner;
                                quizWindow.ShowDialog();
                                gridMask.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                this.Show();
                                Alert.Show("当前班级还没有学生，请先绑定学生信息！", this);
                                gridMask.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            gridMask.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    ScreenRecording newwin = new ScreenRecording("备课");
                    newwin.Owner = this;
                    gridMask.Visibility = Visibility.Visible;
                    newwin.ShowDialog();
                    gridMask.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                gridMask.Visibility = Visibility.Collapsed;
            }
            return;
        }

        private void lblTool_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //重新往右侧布局
            WrapPanel_MouseLeftButtonDown(null, null);
            // The toolbox opens as a modal dialog behind the mask, and its result is not read.
            ToolBox toolbox = new ToolBox("备课");
            toolbox.Owner = this;
            gridMask.Visibility = Visibility.Visible;
            toolbox.ShowDialog();
            gridMask.Visibility = Visibility.Collapsed;
        }

        //切换教学
        private void TransToTeach_Click(object sender, RoutedEventArgs e)
        {
            // quizWindow is cleared first, so a newly built TeachMain always receives null.
            quizWindow = null;
            //重新往右侧布局
            WrapPanel_MouseLeftButtonDown(null, null);
            // An existing TeachMain is reused, and its constructor runs only on the first switch.
            if (teachMain == null)
            {
                teachMain = new TeachMain(quizWindow);
            }
            // The teaching window's Tag holds a reference to this window, and this window is
            // hidden rather than closed.
            teachMain.Tag = this;
            teachMain.Show();
            teachMain.WindowState = WindowState.Maximized;
            // When DrawBg is 1 the teaching window's tab-change handler runs once by hand to
            // refresh its content.
            if (teachMain.DrawBg == 1)//切版
            {
                teachMain.tabControl_SelectionChanged(null, null);
            }
            this.Hide();
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
        }

        private void package_name_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on a package acts like the rename command.
            RenamePack_Click(sender, null);
        }

        #region 备课包

        //添加备课包
        private void Add_Package_Click(object sender, RoutedEventArgs e)
        {
            // PackageTypeMain receives this window and is read only through DialogResult. The
            // package itself is created afterwards by AddPackage.
            PackageTypeMain win = new PackageTypeMain(this);
            gridMask.Visibility = Visibility.Visible;
            win.ShowDialog();
            gridMask.Visibility = Visibility.Collapsed;
            if (win.DialogResult == true)
            {
                try
                {
                    // The usage statistic is sent only when the package was really created.
                    // BeginInvoke sends it on a thread-pool thread without waiting.
                    if (AddPackage())
                    {
                        bbtPublic.Delegate_Function_Action action_set = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
                        action_set.BeginInvoke("SK_0001", "创建备课包_手动", "0", null, null);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from AddPackage, including one from the server reply, is shown
                    // to the user and not rethrown.
                    Alert.Show("添加备课包时出错！信息：" + ex.ToString(), this);
                }
            }
        }

        /// <summary>
        /// 新建一个备课包
        /// </summary>
        public Boolean AddPackage()
        {
            // A null or empty list is replaced by a new collection. It is bound to package_name
            // again further down.
            if (packageList == null || packageList.Count == 0)
            {
                packageList = new ObservableCollection<ResourseInfo>();

            }
            ResourseInfo resInfo = new ResourseInfo();
            // The default name is one more than the current row count, so with three packages
            // listed the new one is named "课时4".
            tmpID = package_name.Items.Count;
            tmpID++;
            // The "N" format gives 32 hex digits without hyphens. The same id is sent to the
            // server and later matched against element Tags.
            resInfo.resId = System.Guid.NewGuid().ToString("N");
            resInfo.resName = "课时" + tmpID.ToString();
            resInfo.toopTip = "课时" + tmpID.ToString();
            resInfo.delVisible = Visibility.Collapsed;
            resInfo.IsChosenVisible = Visibility.Collapsed;
            resInfo.packageType = packageType;
            // Type 0 uses the plain folder icons; every other type uses the alternate set.
            if (resInfo.packageType == 0)
            {
                resInfo.imgPackageNormalSrc = @"skin/FileType/Icon_Folder_normal.png";
                resInfo.imgPackageSrc = @"skin/FileType/Icon_Folder_open.png";
            }
            else
            {
                resInfo.imgPackageNormalSrc = @"skin/FileType/Icon_Folder_normal1.png";
                resInfo.imgPackageSrc = @"skin/FileType/Icon_Folder_open1.png";
            }


            // The package is added locally before the server call. On failure it is removed
            // again and the method returns false.
            packageList.Add(resInfo);

            #region 调用创建备课包接口

            // Parameters are sent as a form-style string, and the course ids come from
            // LoginInfo.CourseInfo. f1 carries the package type.
            ServerHelper httpPost = new ServerHelper();
            string param1 = "";
            param1 = param1 + "userAccount=" + LoginInfo.userInfo["userAccount"].ToString();
            param1 = param1 + "&courseListId=" + LoginInfo.CourseInfo["articleId"].ToString();
            param1 = param1 + "&versionId=" + LoginInfo.CourseInfo["versionId"].ToString();
            param1 = param1 + "&gradeId=" + LoginInfo.CourseInfo["gradeId"].ToString();
            param1 = param1 + "&volumeId=" + LoginInfo.CourseInfo["volumeId"].ToString();
            param1 = param1 + "&courseId=" + LoginInfo.CourseInfo["courseId"].ToString();
            param1 = param1 + "&packageName=" + resInfo.resName;
            param1 = param1 + "&packageId=" + resInfo.resId;
            param1 = param1 + "&f1=" + this.packageType;
            string result = httpPost.PostData_test(ServerConfig.SERVER_CREATE_PACK, param1);
            if (result == "01" || String.IsNullOrEmpty(result))
            {
                packageList.Remove(resInfo);
                Alert.Show("添加备课包失败，请重试！", this);
                return false;
            }
            else
            {
                dynamic d = JsonConvert.DeserializeObject(result);
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(result);
                string str = jo["code"].ToString();
                // Only a code of "200" counts as success. The right-hand package panel is then
                // shown and dpRightOther is hidden.
                if ("200".Equals(str.Trim()))
                {
                    if (dpRight.Visibility == Visibility.Collapsed)
                    {
                        dpRight.Visibility = Visibility.Visible;
                    }
                    if (dpRightOther.Visibility == Visibility.Visible)
                    {
                        dpRightOther.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    packageList.Remove(resInfo);
                    Alert.Show("添加备课包失败，请重试！", this);
                    return false;
                }
            }
            #endregion

            // Selecting the new package raises package_name_SelectionChanged, which loads its
            // resources behind the loading dialog.
            package_name.ItemsSource = packageList;
            package_name.SelectedItem = resInfo;
            package_name.Focus();
            if (packageList.Count > 0)
            {
                tbNoPack.Visibility = Visibility.Collapsed;
            }
            return true;
        }

        //下载备课包
        private void PackageDown_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to DownPackageRes.
            DownPackageRes();
        }

        //重命名
        private void RenamePack_Click(object sender, RoutedEventArgs e)
        {
            // A package must be selected: with nothing selected (a double-click on an empty list)
            // there is nothing to rename.
            if (package_name.SelectedItem == null)
            {
                return;
            }
            // The rename statistic is posted asynchronously before the edit box opens.
            Delegate_Function_Action action_set = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            action_set.BeginInvoke("SK_0002", "备课包重命名", "1", null, null);
            ResourseInfo resInfo = package_name.SelectedItem as ResourseInfo;
            // Row elements come from the item template, so the selected row is found by a Tag
            // equal to the package's resId. The matching TextBox is shown with the tooltip text
            // selected for editing.
            List<TextBox> textboxList = this.GetChildObjects<TextBox>(package_name, "tbPackName");
            foreach (TextBox tb in textboxList)
            {
                if (tb.Tag.ToString() == resInfo.resId)
                {
                    tb.Visibility = Visibility.Visible;
                    tb.Text = resInfo.toopTip;
                    tb.Focus();
                    tb.SelectAll();
                    break;
                }
            }
            // The selected row's delete, download and share buttons are hidden while its name is
            // being edited.
            List<ImageButton> imgList = this.GetChildObjects<ImageButton>(package_name, "imgDelete");
            foreach (ImageButton img in imgList)
            {
                if (img.Tag.ToString() == resInfo.resId)
                {
                    img.Visibility = Visibility.Hidden;
                    break;
                }
            }
            imgList = this.GetChildObjects<ImageButton>(package_name, "imgDown");
            foreach (ImageButton img in imgList)
            {
                if (img.Tag.ToString() == resInfo.resId)
                {
                    img.Visibility = Visibility.Hidden;
                    break;
                }
            }
            imgList = this.GetChildObjects<ImageButton>(package_name, "imgShare");
            foreach (ImageButton img in imgList)
            {
                if (img.Tag.ToString() == resInfo.resId)
                {
                    img.Visibility = Visibility.Hidden;
                    break;
                }
            }
        }

        //删除备课包
        private void DeletePack_Click(object sender, RoutedEventArgs e)
        {
            // The package is deleted only after confirmation, and the statistic is sent after
            // DeletePackage returns.
            if (MessageBoxX.Show("提示", "确定要删除吗？", this) == true)
            {
                DeletePackage();
                Delegate_Function_Action action_set = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                action_set.BeginInvoke("SK_0007", "删除备课", "1", null, null);
            }
        }

        /// <summary>
        /// Walks the visual tree below obj depth-first and returns every element of type T whose
        /// Name equals name. An empty or null name matches every T. Matches nested inside other
        /// matches are also collected, and only elements currently in the visual tree are found.
        /// </summary>
        public List<T>     GetChildObjects<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is T && (((T)child).Name == name || string.IsNullOrEmpty(name)))
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child, name));
            }
            return childList;
        }

        //备课包切换
        private void package_name_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection clears the shared PackID and hides the save button.
            if (package_name.SelectedIndex < 0)
            {
                bbtPublic.BBTPublic.PackID = "";
                btnSavePackRes.Visibility = Visibility.Collapsed;
            }
            else
            {
                ResourseInfo resInfo = package_name.SelectedItem as ResourseInfo;
                // The bound item's visibility properties are set for the selected package. The
                // template elements of every row are then updated directly below.
                resInfo.delVisible = Visibility.Visible;
                resInfo.downVisible = Visibility.Visible;
                resInfo.IsChosenVisible = Visibility.Visible;
                resInfo.IsNomalVisible = Visibility.Hidden;
                // PackID is set to the selected package's resId.
                bbtPublic.BBTPublic.PackID = resInfo.resId;
                btnSavePackRes.Visibility = Visibility.Collapsed;
                // Only the selected row shows its delete button; every other row hides it.
                List<ImageButton> imgList = this.GetChildObjects<ImageButton>(package_name, "imgDelete");

                foreach (ImageButton img in imgList)
                {
                    if (img.Tag.ToString() == resInfo.resId)
                    {
                        img.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        img.Visibility = Visibility.Hidden;
                    }
                }

                // The open-folder image is shown only on the selected row, and the normal image
                // only on the other rows.
                List<Image> imgPackageList = this.GetChildObjects<Image>(package_name, "imgPackage");
                foreach (Image img in imgPackageList)
                {
                    if (img.Tag.ToString() == resInfo.resId)
                    {
                        img.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        img.Visibility = Visibility.Hidden;
                    }
                }
                imgPackageList.Clear();
                imgPackageList = this.GetChildObjects<Image>(package_name, "imgPackageNormal");
                foreach (Image img in imgPackageList)
                {
                    if (img.Tag.ToString() == resInfo.resId)
                    {
                        img.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        img.Visibility = Visibility.Visible;
                    }
                }

                imgList.Clear();
                imgList = this.GetChildObjects<ImageButton>(package_name, "imgDown");
                foreach (ImageButton img in imgList)
                {
                    if (img.Tag.ToString() == resInfo.resId)
                    {
                        img.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        img.Visibility = Visibility.Hidden;
                    }
                }
                imgList.Clear();
                // Both branches hide the button, so imgShare ends hidden on every row.
                imgList = this.GetChildObjects<ImageButton>(package_name, "imgShare");
                foreach (ImageButton img in imgList)
                {
                    if (img.Tag.ToString() == resInfo.resId)
                    {
                        img.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        img.Visibility = Visibility.Hidden;
                    }
                }
                #region 备课包每点击 跳转该备课包第一张图片
                // Any current pick is cleared before the new package's resources load; the marks
                // follow when they have loaded (loadPackgeResWorker_RunWorkerCompleted).
                TJ_View.Cance_XuanYong("", "");
                #endregion

                #region 加载备课包资源
                // The package is passed to the worker as its argument. loading.ShowDialog then
                // blocks until the completion handler hides it.
                loadPackgeResWorker.RunWorkerAsync(resInfo);
                loading.ShowDialog();
                #endregion
            }
        }

        /// <summary>
        /// Runs on a worker thread. It loads both Bind_Data sets and the package's homework.
        /// Exercises and the guided-learning list are loaded only for a package type other than 0
        /// and when the user has the LearnersDong item. The Stopwatch timings are not read.
        /// </summary>
        private void loadPackgeResWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ResourseInfo resInfo = e.Argument as ResourseInfo;
            LogText log = new LogText(System.DateTime.Now.ToString("yyyy-MM-dd"));

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            Bind_Data("1");
            sw.Stop();
            sw.Restart();
            Bind_Data("2");
            sw.Stop();
            sw.Restart();
            queryHomework(resInfo.resId);
            sw.Stop();
            if (UserItemsClass.IsItemsHave(UserItemsClass.LearnersDong))
            {
                if (resInfo.packageType != 0)
                {
                    sw.Restart();
                    queryExercise(resInfo.resId);
                    sw.Stop();
                    sw.Restart();
                    queryDaoXueList();
                    sw.Stop();
                }
            }
            // The package is handed to the completion handler through Result. A throw in DoWork
            // leaves Result unreadable there, so the handler checks Error first.
            e.Result = resInfo;
        }

        /// <summary>
        /// The loading dialog is hidden first, on success and on error, so the ShowDialog call in
        /// package_name_SelectionChanged returns in both cases.
        /// </summary>
        private void loadPackgeResWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            loading.Hide();
            if (e.Error != null)
            {
                Alert.Show("加载备课包资源失败，请重试！", this);
                return;
            }
            ResourseInfo resInfo = e.Result as ResourseInfo;
            // Type 0 packages hide the exercise and guided-learning sections along with their tips
            // and lists. Other types show the section headers and images.
            if (resInfo.packageType != 0)
            {
                imgXt_title.Visibility = Visibility.Visible;
                imgXt_spilitter.Visibility = Visibility.Visible;
                imgdx_1.Visibility = Visibility.Visible;
                imgdx_2.Visibility = Visibility.Visible;
            }
            else
            {
                imgdx_1.Visibility = Visibility.Collapsed;
                imgdx_2.Visibility = Visibility.Collapsed;
                tips_dx.Visibility = Visibility.Collapsed;
                list_dx.Visibility = Visibility.Collapsed;
                imgXt_title.Visibility = Visibility.Collapsed;
                imgXt_spilitter.Visibility = Visibility.Collapsed;
                tips_xt.Visibility = Visibility.Collapsed;
                list_xt.Visibility = Visibility.Collapsed;
            }
            // The course id is taken from BBTPublic.parentId before AfterItemsSource refreshes the
            // view.
            TJ_View.O_courseId = bbtPublic.BBTPublic.parentId;
            AfterItemsSource("", null);
        }
        #endregion
    }
}
