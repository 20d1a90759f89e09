/*
 * Handles several actions of the teaching window: lasso erasing on whichever ink surface is
 * active, the live quiz cycle, the slide page counter, and opening resources into tabs. The quiz
 * cycle starts in btnStartExam_Click. It makes sure a class, the ClassInfo panel and a WebSocket
 * exist, and then OnMessage pushes online and answer counts onto the UI thread until
 * btnEndExam_Click sends the close command and shows results according to the exam type. DrawBg
 * decides whether erasing targets the blackboard canvases or the selected tab's viewer. OpenRes
 * fills tabControl and resOpenList and uses that list to skip resources that are already open.
 */
using bbtPublic;
using ClassroomQuiz.Command;
using zalveza.kthd;
using zalveza.mycontrol;
using zalveza.PublicClass;
using zalveza.ResView;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WebSocketSharp;

namespace zalveza
{
    /// <summary>
    /// TeachMain.xaml 的交互逻辑
    /// </summary>
    public partial class TeachMain : Window
    {
        //圈擦
        private void btn_point_erase_click(object sender, RoutedEventArgs e)
        {
            // Delegate BeginInvoke queues the usage-statistics call on a pool thread, so the click
            // does not wait for it; the arguments are a function code, a label and a count of 1.
            new Delegate_Function_Action(FunctionStatistic.Function_Action).BeginInvoke("SK_0031", "圈擦", "1", null, null);
            Uri uri;
            // Lasso erasing works by putting the target InkCanvas into Select mode: whatever
            // strokes the user encloses become a selection, and canvas_SelectionChanged deletes
            // them at once. DrawBg 0 targets the blackboard page at canvasIndex; any other value
            // targets the viewer in the selected tab.
            if (DrawBg == 0)
            {
                this.drawMode = "erase";
                InkCanvas inkCanvas = listCanvas[canvasIndex];
                inkCanvas.Focus();
                // InitPen_2 runs only on this blackboard branch and on the TaskViewer path in
                // OpenRes; the viewer branches below change the editing mode alone.
                InitPen_2(inkCanvas);
                inkCanvas.UseCustomCursor = false;
                inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                // The handler is attached on every click, so repeated clicks on the same canvas
                // attach it again.
                inkCanvas.SelectionChanged += canvas_SelectionChanged;
                pop_erase.IsOpen = false;
            }
            else
            {
                this.drawMode = "erase";
                // When DrawBg is not 0, a tab must be selected: a null SelectedContent would throw
                // at GetType. Exact type comparison is used, so a subclass of a viewer matches
                // none of the branches, and only the toolbar icons below change.
                object content = tabControl.SelectedContent;
                if (content.GetType() == typeof(ppt_viewer))
                {
                    ppt_viewer viewer = tabControl.SelectedContent as ppt_viewer;
                    // Slides are numbered from 1 and listCanvas from 0. For example, slide 3 uses
                    // listCanvas[2].
                    InkCanvas inkCanvas = viewer.listCanvas[viewer.CurrentSlide - 1];
                    // The viewer's toolLayer is made visible so its ink canvas sits above the
                    // document content and can receive the lasso.
                    viewer.toolLayer.Visibility = Visibility.Visible;
                    inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                    inkCanvas.SelectionChanged += canvas_SelectionChanged;
                    pop_erase.IsOpen = false;
                    inkCanvas.Focus();
                }
                else if (content.GetType() == typeof(word_viewer))
                {
                    word_viewer viewer = tabControl.SelectedContent as word_viewer;
                    InkCanvas inkCanvas = viewer.inkCanvas;
                    viewer.toolLayer.Visibility = Visibility.Visible;
                    inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                    inkCanvas.SelectionChanged += canvas_SelectionChanged;
                    pop_erase.IsOpen = false;
                    inkCanvas.Focus();
                }
                else if (content.GetType() == typeof(excel_viewer))
                {
                    excel_viewer viewer = tabControl.SelectedContent as excel_viewer;
                    InkCanvas inkCanvas = viewer.inkCanvas;
                    viewer.toolLayer.Visibility = Visibility.Visible;
                    inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                    inkCanvas.SelectionChanged += canvas_SelectionChanged;
                    pop_erase.IsOpen = false;
                    inkCanvas.Focus();
                }
                else if (content.GetType() == typeof(flash_viewer))
                {
                    flash_viewer viewer = tabControl.SelectedContent as flash_viewer;
                    InkCanvas inkCanvas = viewer.inkCanvas;
                    viewer.toolLayer.Visibility = Visibility.Visible;
                    inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                    inkCanvas.SelectionChanged += canvas_SelectionChanged;
                    pop_erase.IsOpen = false;
                    inkCanvas.Focus();
                }
                else if (content.GetType() == typeof(PictureViewer))
                {
                    PictureViewer viewer = tabControl.SelectedContent as PictureViewer;
                    InkCanvas inkCanvas = viewer.inkCanvas;
                    viewer.toolLayer.Visibility = Visibility.Visible;
                    inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                    inkCanvas.SelectionChanged += canvas_SelectionChanged;
                    pop_erase.IsOpen = false;
                    inkCanvas.Focus();
                }
                else if (content.GetType() == typeof(TaskViewer))
                {
                    TaskViewer viewer = tabControl.SelectedContent as TaskViewer;
                    InkCanvas inkCanvas = viewer.inkCanvas;
                    viewer.toolLayer.Visibility = Visibility.Visible;
                    inkCanvas.UseCustomCursor = false;
                    inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                    inkCanvas.SelectionChanged += canvas_SelectionChanged;
                    pop_erase.IsOpen = false;
                    inkCanvas.Focus();
                }
                else if (content.GetType() == typeof(AnswerViewer))
                {
                    AnswerViewer viewer = tabControl.SelectedContent as AnswerViewer;
                    viewer.toolLayer.Visibility = Visibility.Visible;
                    // The answer viewer keeps one canvas per answer page, and selectIndex picks
                    // the page currently shown.
                    InkCanvas inkCanvas = viewer.listCanvas[viewer.selectIndex];
                    inkCanvas.UseCustomCursor = false;
                    inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                    inkCanvas.SelectionChanged += canvas_SelectionChanged;
                    pop_erase.IsOpen = false;
                    inkCanvas.Focus();
                }
                else if (content.GetType() == typeof(SKVideoPlay))
                {
                    SKVideoPlay viewer = tabControl.SelectedContent as SKVideoPlay;
                    InkCanvas inkCanvas = viewer.inkCanvas;
                    viewer.toolLayer.Visibility = Visibility.Visible;
                    inkCanvas.EditingMode = InkCanvasEditingMode.Select;
                    inkCanvas.SelectionChanged += canvas_SelectionChanged;
                    pop_erase.IsOpen = false;
                    inkCanvas.Focus();
                }
            }
            // The toolbar icons are reset so that only the eraser shows its active image (xpcax);
            // the pen, mouse and arrow buttons return to their normal images.
            uri = new Uri("pack://application:,,,/skin/shouke/" + "hb.png", UriKind.Absolute);
            blackPen.Background = new ImageBrush(new BitmapImage(uri));

            uri = new Uri("pack://application:,,,/skin/shouke/" + "sb.png", UriKind.Absolute);
            imgMouse.Background = new ImageBrush(new BitmapImage(uri));

            uri = new Uri("pack://application:,,,/skin/shouke/" + "xpcax.png", UriKind.Absolute);
            btnErase.Background = new ImageBrush(new BitmapImage(uri));

            uri = new Uri("pack://application:,,,/skin/shouke/" + "jt.png", UriKind.Absolute);
            imgJt.Background = new ImageBrush(new BitmapImage(uri));

            uri = new Uri("pack://application:,,,/skin/shouke/" + "sb.png", UriKind.Absolute);
            imgMouse.Background = new ImageBrush(new BitmapImage(uri));
        }
        //擦除全部
        private void btn_all_erase_click(object sender, RoutedEventArgs e)
        {
            new Delegate_Function_Action(FunctionStatistic.Function_Action).BeginInvoke("SK_0030", "擦除全部", "1", null, null);
            pop_erase.IsOpen = false;
            // "Erase all" reuses the double-click handler, passing this button as sender and null
            // as the event args.
            UIElement_DoubleClick(sender, null);
        }
        //删除选中的笔迹
        private void canvas_SelectionChanged(object sender, EventArgs e)
        {
            // The sender is the canvas whose selection changed. The handler is only attached to
            // InkCanvas instances, so the cast is expected to succeed.
            InkCanvas inkCanvas = sender as InkCanvas;
            if (inkCanvas.GetSelectedStrokes().Count > 0)
            {
                // GetSelectedStrokes returns a new StrokeCollection, so removing from
                // inkCanvas.Strokes inside this loop does not change the collection being
                // enumerated.
                foreach (Stroke stroke in inkCanvas.GetSelectedStrokes())
                {
                    inkCanvas.Strokes.Remove(stroke);
                }
                // SaveGesture is called only when at least one stroke was removed; an empty
                // selection, such as the one raised when the selection clears, does nothing.
                SaveGesture();
            }
        }

        /// <summary>
        /// sendMessage is the payload sent through the socket when a quiz starts. examId and
        /// examType identify the running quiz, and btnEndExam_Click reads them to choose the
        /// results view.
        /// </summary>
        public string sendMessage { get; set; }
        public string examType { get; set; }
        public string examId { get; set; }

        //连接在线答题WebSocket
        #region "连接在线答题WebSocket"
        public void WebSocketConnect()
        {
            // The endpoint path is server/userId/classId/PC. For example, user 42 in class 7
            // connects to WEBSOCKET_SERVER/42/7/PC. Each call creates a new WebSocket and replaces
            // the field, and WebSocketSharp's Connect blocks until the handshake finishes or
            // fails.
            webSocket = new WebSocket(ServerConfig.WEBSOCKET_SERVER + "/" + LoginInfo.UserId + "/" + PersonalityClass.ClassID + "/PC");
            webSocket.OnOpen += OnOpen;
            webSocket.OnMessage += OnMessage;
            webSocket.OnError += OnError;
            webSocket.OnClose += OnClose;
            webSocket.Connect();
        }
        private void OnError(object sender, ErrorEventArgs e)
        {

        }
        private void OnClose(object sender, CloseEventArgs e)
        {
        }
        private void OnOpen(object sender, EventArgs e)
        {
        }
        //接收在线答题webSocket
        private void OnMessage(object sender, MessageEventArgs e)
        {
            // WebSocketSharp raises OnMessage on its own thread, so UI updates are marshalled with
            // Dispatcher.Invoke. A message that is not JSON, or that has no "code" key, throws
            // here. Codes other than 2000 (online list) and 1001 (an answer arrived) are ignored.
            JObject jo = JObject.Parse(e.Data);
            switch (jo["code"].ToString())
            {
                case "2000":
                    this.Dispatcher.Invoke(new Action(() => { Update_OnLinePeople(jo); }));
                    break;
                case "1001":
                    string result = jo["count"].ToString();
                    this.Dispatcher.Invoke(new Action(() => { Update_AnswerPeople(jo); }));
                    break;
            }
        }
        //更新在线人数
        private void Update_OnLinePeople(JObject jo)
        {
            try
            {
                // The "result" array lists the students currently connected, each with a stuId. If
                // the key is missing, the method returns and leaves the current online states
                // unchanged.
                JArray ja = (JArray)jo["result"];
                if (ja == null)
                {
                    return;
                }
                int onlineCount = 0;
                int offLineCount = 0;
                // Every student in the class list is matched against every entry in the array. For
                // example, with 30 students and 25 matching stuIds, the result is 25 online and 5
                // offline. If a stuId appears twice in the array, that student is counted online
                // twice.
                foreach (StudentModel item in PersonalityClass.StudentList)
                {
                    bool bolean = false;
                    foreach (JObject jo_in in ja)
                    {
                        if (jo_in["stuId"].ToString().Trim() == item.userAccount.ToString().Trim())
                        {
                            bolean = true;
                            item.LineStart = "在线";
                            onlineCount += 1;
                        }
                    }
                    if (!bolean)
                    {
                        item.LineStart = "离线";
                        offLineCount += 1;
                    }
                }
                // List.Sort uses StudentModel's default comparer; it runs after LineStart has been
                // set, so the ordering can use the new states.
                PersonalityClass.StudentList.Sort();
                classInfo.lblLineCount.Text = onlineCount.ToString();
                classInfo.lblOffLineCount.Text = offLineCount.ToString();
            }
            catch (Exception ex)
            {
                // The log file is named by the current date, and the raw message is written with
                // the exception to help trace bad payloads.
                LogText logInfo = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                logInfo.ErrWriter(ex, "更新在线人数失败=" + jo.ToString());
            }
        }
        //更新答题人数
        private void Update_AnswerPeople(JObject jo)     
        {
            if (jo != null)
            {
                foreach (StudentModel item in PersonalityClass.StudentList)
                {
                    // Each 1001 message names one studentId. The matching class member is added to
                    // QuizStudent only once, so repeated submissions from the same student are not
                    // counted again. A student who answers is also marked online.
                    if (item.userAccount.ToString().Trim() == jo["studentId"].ToString().Trim())
                    {
                        StudentModel m = PersonalityClass.QuizStudent.Find(model2 => model2.userAccount == item.userAccount.ToString().Trim());
                        if (m == null)
                        {
                            item.LineStart = "在线";
                            PersonalityClass.QuizStudent.Add(item);
                        }
                        break;
                    }
                }


                classInfo.lblExanCount.Text = PersonalityClass.QuizStudent.Count.ToString();
                // The number not yet answered is derived from the labels: with lblStudentCount at
                // 30 and 12 answered, it shows 18. int.Parse throws if either label does not hold
                // an integer.
                classInfo.lblNOExanCount.Text = (int.Parse(classInfo.lblStudentCount.Text) - int.Parse(classInfo.lblExanCount.Text)).ToString();
            }
            else
            {
                // A null message resets the answered count to 0, so the not-answered count equals
                // the class size.
                classInfo.lblExanCount.Text = "0";
                classInfo.lblNOExanCount.Text = (int.Parse(classInfo.lblStudentCount.Text) - int.Parse(classInfo.lblExanCount.Text)).ToString();
            }
        }
        #endregion
        //在线答题
        #region "在线答题"
        //开始答题
        private void btnStartExam_Click(object sender, RoutedEventArgs e)
        {
            PreOperateFrom = "PC";
            CursorModel = "show";
            // IsStart blocks a second start until btnEndExam_Click clears it.
            if (this.IsStart)
            {
                Alert.Show("正在答题中,请结束答题后再试！", this);
                return;
            }
            if (LoginInfo.classList == null)
            {
                Alert.Show("当前账号还没有班级，请先绑定班级信息！",this);
                return;
            }
            // With no class or an empty student list, the teacher picks a class first. Cancelling
            // the dialog, or picking a class with no students, aborts the start.
            if (string.IsNullOrEmpty(PersonalityClass.ClassID) || PersonalityClass.StudentList == null || PersonalityClass.StudentList.Count <= 0)
            {
                SelectClass win = new SelectClass("请选择答题班级");
                win.Owner = this;
                if (win.ShowDialog() == true)
                {
                    if (PersonalityClass.StudentList != null && PersonalityClass.StudentList.Count > 0)
                    {
                        this.classInfo = new ClassInfo(this);
                        // The panel is right-aligned over the blackboard with a 20-pixel margin.
                        // For example, a 1920-wide board and a 300-wide panel give Left 1600.
                        classInfo.Left = border_blackboard.RenderSize.Width - this.classInfo.Width - 20;
                        classInfo.Top = 15;
                        classInfo.InfoShow = "";
                        classInfo.Owner = this;
                        classInfo.Show();
                        WebSocketConnect();
                    }
                    else
                    {
                        Alert.Show("当前班级还没有学生，请先绑定学生信息！",this);
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // On the path through the class dialog, classInfo is already set at this point, so
            // only the case where a class was already chosen creates the panel and socket here.
            if (this.classInfo == null)
            {
                this.classInfo = new ClassInfo(this);
                classInfo.Left = border_blackboard.RenderSize.Width - classInfo.Width - 20;
                classInfo.Top = 15;
                classInfo.InfoShow = "";
                classInfo.Owner = this;
                classInfo.Show();
                WebSocketConnect();
            }
            else
            {
                classInfo.Show();
            }

            kthd.StartExam win1 = new kthd.StartExam();
            win1.teachMain = this;
            win1.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win1.Owner = this;
            // IsStart is set only after the StartExam dialog returns true; cancelling hides the
            // class panel and leaves no quiz running.
            if (win1.ShowDialog() == true)
            {
                new Delegate_Function_Action(FunctionStatistic.Function_Action).BeginInvoke("SK_0038", "开始答题", "1", null, null);

                this.IsStart = true;
                // This second check covers a socket that was never created on the earlier paths.
                // The sendMessage property is sent exactly as it stands.
                if (this.webSocket == null)
                {
                    WebSocketConnect();
                }
                webSocket.Send(this.sendMessage);

                #region 初始化学生列表
                // QuizStudent starts empty for each quiz, so answer counts from a previous quiz
                // are discarded.
                PersonalityClass.QuizStudent = new List<StudentModel>();

                #endregion

                this.classInfo.InfoShow = "exam";
                classInfo.lblExanCount.Text = "0";
                classInfo.lblNOExanCount.Text = classInfo.lblStudentCount.Text.ToString();

            }
            else
            {
                this.classInfo.Hide();
            }
        }
        //打开主观题结果
        public void OpenAnswerViewer(string examID)
        {
            // Only the empty string is rejected; null passes this check.
            if (examID != "")
            {
                ViewTool_Left.Visibility = Visibility.Hidden;
                ViewTool_Right.Visibility = Visibility.Hidden;
                //开启标注
                PublicClass.ResourseInfo resInfoz = new ResourseInfo();
                resInfoz.resExt = "";
                resInfoz.resType = "answer";
                resInfoz.resName = "主观题答题结果";
                resInfoz.resId = examID;

                // Setting DrawBg to 1 sends later erase actions to the selected tab's viewer
                // rather than to the blackboard canvases.
                DrawBg = 1;
                if (!IsNewUpdate)
                {
                    PanColor = Colors.Black;
                }
                AnswerViewer answerViewer = new AnswerViewer(resInfoz, this);
                answerViewer.Tag = resInfoz;

                border_res.Visibility = Visibility.Visible;
                tabControl.Visibility = Visibility.Visible;
                TabItem tabItem = new TabItem();
                tabItem.Width = 230;
                tabItem.Height = 25;
                tabItem.Header = resInfoz.resName;
                tabItem.Tag = resInfoz;
                tabItem.Content = answerViewer;
                // Inserting at index 0 puts the answer tab first, and tabItemCount_Changed is
                // called after each insertion.
                tabControl.Items.Insert(0, tabItem);
                tabItemCount_Changed();

                btnSwitchKj.Visibility = Visibility.Hidden;
                btnSwitchLb.Visibility = Visibility.Visible;

                this.answerViewer = answerViewer;


                // The mode switches to pen, and the icons are reset so that only the pen shows its
                // active image (hbax).
                this.drawMode = "drawPen";
                Uri uri5 = new Uri("pack://application:,,,/skin/shouke/" + "hbax.png", UriKind.Absolute);
                blackPen.Background = new ImageBrush(new BitmapImage(uri5));

                uri5 = new Uri("pack://application:,,,/skin/shouke/" + "sb.png", UriKind.Absolute);
                imgMouse.Background = new ImageBrush(new BitmapImage(uri5));

                uri5 = new Uri("pack://application:,,,/skin/shouke/" + "xpc.png", UriKind.Absolute);
                btnErase.Background = new ImageBrush(new BitmapImage(uri5));

                uri5 = new Uri("pack://application:,,,/skin/shouke/" + "jt.png", UriKind.Absolute);
                imgJt.Background = new ImageBrush(new BitmapImage(uri5));
            }
        }
        //结束答题
        private void btnEndExam_Click(object sender, RoutedEventArgs e)
        {
            PreOperateFrom = "PC";
            CursorModel = "show";
            // The button is always on the banner: with no quiz running there is no socket or class window.
            if (!this.IsStart) return;
            new Delegate_Function_Action(FunctionStatistic.Function_Action).BeginInvoke("SK_0039", "结束答题", "1", null, null);
            this.IsStart = false;
            // The helper created here is not used again in this method.
            ServerHelper helper = new ServerHelper();
            Json JSON = new Json();
            //命令  3.26 更新——服务器同步接收响应状态
            JSON.Add("code", "1009");
            //学生机任务ID
            Json jsonNext = new Json();

            jsonNext.Add("examId", this.examId);
            jsonNext.Add("classId", PersonalityClass.ClassID);
            jsonNext.Add("examType", examType);

            JSON.Add("info", jsonNext);
            // Every square bracket is stripped from the serialized text, including any that appear
            // inside the values.
            webSocket.Send(JSON.Value.Replace("[", "").Replace("]", ""));

            // Results depend on examType: "1" and "2" each open a modal result dialog for the
            // exam, and "3" marks the exam finished on the server and opens the subjective answer
            // tab. Any other type only hides the panel. The hide runs after a modal dialog closes.
            if (examType == "1")
            {
                kthd.RightValue win = new kthd.RightValue(this.examId, this);
                win.Owner = this;
                win.ShowDialog();
            }
            else if (examType == "2")//判断题
            {
                RightValueEx win = new RightValueEx(this.examId, this);
                win.Owner = this;
                win.ShowDialog();
            }
            else if (examType == "3")
            {
                Send_Answer();
                OpenAnswerViewer(this.examId);
            }
            classInfo.InfoShow = "";
            this.classInfo.Hide();
        }
        //更新考试-已结束
        private bool Send_Answer()
        {
            try
            {
                // The exam is posted as form data in the form examId=...&state=1. The method
                // returns true whether or not the post succeeds, because any exception is
                // swallowed.
                ServerHelper helper = new ServerHelper();
                string content = "";
                content += "examId=" + this.examId;
                content += "&state=1";
                string result = helper.PostData_test(ServerConfig.UpdatePadExam, content);
            }
            catch (Exception)
            {
            }
            return true;
        }
        #endregion
        //获取幻灯片页码
        public void getYM()
        {
            if (pptview != null)
            {
                // A nonzero officeHHwnd makes the method return before anything is updated or
                // shown.
                if (pptview.officeHHwnd != IntPtr.Zero)
                {
                    return;
                }
                // A CurrentSlide of 0 leaves the shared page numbers unchanged. A value past the
                // end is clamped: slide 12 of 10 is stored as 10.
                if (pptview.CurrentSlide != 0)
                {
                    if (pptview.CurrentSlide > pptview.SlideCount)
                    {
                        currentSlide = pptview.SlideCount;
                    }
                    else
                    {
                        currentSlide = pptview.CurrentSlide;
                    }
                    BBTPublic.pptNowYm = this.currentSlide;
                    BBTPublic.pptAllYm = this.pptview.SlideCount;
                }
                // The first call creates the page window near the board's right edge, 90 pixels in
                // from it. Later calls only refresh its label asynchronously, using the format
                // current/total, for example "3/10".
                if (this.ppt_ym == null)
                {
                    this.ppt_ym = new ppt_YM(this);
                    this.ppt_ym.Left = this.border_blackboard.RenderSize.Width - 90;
                    this.ppt_ym.Top = 20;
                    this.ppt_ym.Owner = this;
                    this.ppt_ym.Show();
                }
                else
                {
                    DispatcherOperation de = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.ppt_ym.YM.Content = BBTPublic.pptNowYm + "/" + BBTPublic.pptAllYm; }));
                }
            }
        }
        public void OpenRes(List<PublicClass.ResourseInfo> resList,string state)
        {
            // Resources are deduplicated by resId against resOpenList. If a single resource is
            // requested and is already open, its tab is selected. When several are requested, open
            // ones are skipped without changing the selection.
            foreach (var resourseInfo in resList)
            {
                bool bolean = false;
                foreach (PublicClass.ResourseInfo resInfo in this.resOpenList)
                {
                    if (resourseInfo.resId == resInfo.resId)
                    {
                        bolean = true;
                        if (resList.Count == 1)
                        {
                            foreach (TabItem tabitem in this.tabControl.Items)
                            {
                                if ((tabitem.Tag as PublicClass.ResourseInfo).resId == resourseInfo.resId)
                                {
                                    this.tabControl.SelectedItem = tabitem;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }
                // Unopened resources are routed by lower-cased extension to one viewer type. The
                // extension sets do not overlap, so at most one branch builds a tab.
                if (!bolean)
                {
                    this.recvHomework.Visibility = Visibility.Hidden;

                    try
                    {
                        this.loading.Show();

                        // resExt must not be null: a null value throws at this first ToLower, the
                        // catch logs it, and the resource is not recorded, so a later call can try
                        // it again.
                        if (resourseInfo.resExt.ToLower().Equals("ppt") || resourseInfo.resExt.ToLower().Equals("pptx") || resourseInfo.resExt.ToLower().Equals("dps"))
                        {
                            ppt_viewer viewer = new ppt_viewer(resourseInfo, this, state);

                            border_res.Visibility = Visibility.Visible;
                            TabItem tabItem = new TabItem();
                            tabItem.Width = 230;
                            tabItem.Height = 25;
                            tabItem.Header = resourseInfo.resName;
                            tabItem.Tag = resourseInfo;
                            tabItem.Content = viewer;
                            //   编辑教案加入资源不要插入最前
                            if (resourseInfo.resType == "12")
                            {
                                tabControl.Items.Add(tabItem);
                            }
                            else
                            {
                                tabControl.Items.Insert(0, tabItem);
                            }
                            tabControl.Visibility = Visibility.Visible;
                            tabItemCount_Changed();

                            btnSwitchKj.Visibility = Visibility.Hidden;
                            btnSwitchLb.Visibility = Visibility.Visible;

                            // The last opened viewer of each kind is kept in its own field
                            // (pptview, wordview and the others), and getYM reads pptview.
                            this.pptview = viewer;

                        }
                        if (resourseInfo.resExt.ToLower().Equals("doc") || resourseInfo.resExt.ToLower().Equals("docx") || resourseInfo.resExt.ToLower().Equals("wps"))
                        {
                            word_viewer wordview = new word_viewer(resourseInfo, this);
                            wordview.filePath = resourseInfo.LocalPath;
                            wordview.resInfo = resourseInfo;
                            border_res.Visibility = Visibility.Visible;
                            tabControl.Visibility = Visibility.Visible;
                            TabItem tabItem = new TabItem();
                            tabItem.Width = 230;
                            tabItem.Height = 25;
                            tabItem.Header = resourseInfo.resName;
                            tabItem.Tag = resourseInfo;
                            tabItem.Content = wordview;
                            //   编辑教案加入资源不要插入最前
                            if (resourseInfo.resType == "12")
                            {
                                tabControl.Items.Add(tabItem);
                            }
                            else
                            {
                                tabControl.Items.Insert(0, tabItem);
                            }
                            tabItemCount_Changed();
                            btnSwitchKj.Visibility = Visibility.Hidden;
                            btnSwitchLb.Visibility = Visibility.Visible;

                            this.wordview = wordview;

                        }
                        if (resourseInfo.resExt.ToLower().Equals("xls") || resourseInfo.resExt.ToLower().Equals("xlsx") || resourseInfo.resExt.ToLower().Equals("et"))
                        {
                            excel_viewer excelview = new excel_viewer(resourseInfo, this);
                            excelview.filePath = resourseInfo.LocalPath;
                            excelview.resInfo = resourseInfo;
                            border_res.Visibility = Visibility.Visible;
                            tabControl.Visibility = Visibility.Visible;
                            TabItem tabItem = new TabItem();
                            tabItem.Width = 230;
                            tabItem.Height = 25;
                            tabItem.Header = resourseInfo.resName;
                            tabItem.Tag = resourseInfo;
                            tabItem.Content = excelview;
                            //   编辑教案加入资源不要插入最前
                            if (resourseInfo.resType == "12")
                            {
                                tabControl.Items.Add(tabItem);
                            }
                            else
                            {
                                tabControl.Items.Insert(0, tabItem);
                            }
                            tabItemCount_Changed();
                            btnSwitchKj.Visibility = Visibility.Hidden;
                            btnSwitchLb.Visibility = Visibility.Visible;

                            this.excelviewer = excelview;
                        }
                        if (resourseInfo.resExt.ToLower().Equals("swf") || resourseInfo.resExt.ToLower().Equals("flv"))
                        {
                            flash_viewer flashview = new flash_viewer(resourseInfo, this);
                            // The same flash viewer handles both formats, and the isFlv flag marks
                            // video files.
                            if (resourseInfo.resExt.ToLower().Equals("flv"))
                            {
                                flashview.isFlv = true;
                            }
                            flashview.filePath = resourseInfo.LocalPath;

                            border_res.Visibility = Visibility.Visible;
                            tabControl.Visibility = Visibility.Visible;
                            TabItem tabItem = new TabItem();
                            tabItem.Width = 230;
                            tabItem.Height = 25;
                            tabItem.Header = resourseInfo.resName;
                            tabItem.Tag = resourseInfo;
                            tabItem.Content = flashview;
                            //   编辑教案加入资源不要插入最前
                            if (resourseInfo.resType == "12")
                            {
                                tabControl.Items.Add(tabItem);
                            }
                            else
                            {
                                tabControl.Items.Insert(0, tabItem);
                            }
                            tabItemCount_Changed();

                            btnSwitchKj.Visibility = Visibility.Hidden;
                            btnSwitchLb.Visibility = Visibility.Visible;
                            this.flashview = flashview;
                        }
                        if (resourseInfo.resExt.ToLower().Equals("mp4") || resourseInfo.resExt.ToLower().Equals("mp3"))
                        {
                            SKVideoPlay VideoPlay = new SKVideoPlay(resourseInfo, true, this);

                            border_res.Visibility = Visibility.Visible;
                            tabControl.Visibility = Visibility.Visible;
                            TabItem tabItem = new TabItem();
                            tabItem.Width = 230;
                            tabItem.Height = 25;
                            tabItem.Header = resourseInfo.resName;
                            tabItem.Tag = resourseInfo;
                            tabItem.Content = VideoPlay;
                            //   编辑教案加入资源不要插入最前
                            if (resourseInfo.resType == "12")
                            {
                                tabControl.Items.Add(tabItem);
                            }
                            else
                            {
                                tabControl.Items.Insert(0, tabItem);
                            }
                            tabItemCount_Changed();

                            btnSwitchKj.Visibility = Visibility.Hidden;
                            btnSwitchLb.Visibility = Visibility.Visible;
                            this.VideoPlay = VideoPlay;
                        }
                        if (resourseInfo.resExt.ToLower().Equals("png") || resourseInfo.resExt.ToLower().Equals("jpg") || resourseInfo.resExt.ToLower().Equals("jpeg") || resourseInfo.resExt.ToLower().Equals("gif") || resourseInfo.resExt.ToLower().Equals("bmp"))
                        {
                            PictureViewer PicViewer = new PictureViewer(resourseInfo, this);

                            border_res.Visibility = Visibility.Visible;
                            tabControl.Visibility = Visibility.Visible;
                            // The picture is loaded from LocalPath with a RelativeOrAbsolute URI,
                            // so either a plain path or a relative one is accepted.
                            BitmapImage image = new BitmapImage();
                            image.BeginInit();
                            image.UriSource = new Uri(resourseInfo.LocalPath, UriKind.RelativeOrAbsolute);
                            image.EndInit();
                            PicViewer.img.Source = image;
                            TabItem tabItem = new TabItem();
                            tabItem.Width = 230;
                            tabItem.Height = 25;
                            tabItem.Header = resourseInfo.resName;
                            tabItem.Tag = resourseInfo;
                            tabItem.Content = PicViewer;
                            //   编辑教案加入资源不要插入最前
                            if (resourseInfo.resType == "12")
                            {
                                tabControl.Items.Add(tabItem);
                            }
                            else
                            {
                                tabControl.Items.Insert(0, tabItem);
                            }
                            tabItemCount_Changed();

                            btnSwitchKj.Visibility = Visibility.Hidden;
                            btnSwitchLb.Visibility = Visibility.Visible;
                            this.PicViewer = PicViewer;
                        }
                        // Task resources are recognised by an empty extension and resType "20".
                        // Unlike the other types, they are always inserted at index 0 and switch
                        // the drawing mode to mouse.
                        if (string.IsNullOrEmpty(resourseInfo.resExt) && resourseInfo.resType.ToLower().Equals("20"))
                        {
                            TaskViewer Taskviewer = new TaskViewer(resourseInfo, this);

                            border_res.Visibility = Visibility.Visible;
                            tabControl.Visibility = Visibility.Visible;
                            TabItem tabItem = new TabItem();
                            tabItem.Width = 230;
                            tabItem.Height = 25;
                            tabItem.Header = resourseInfo.resName;
                            tabItem.Tag = resourseInfo;
                            tabItem.Content = Taskviewer;
                            tabControl.Items.Insert(0, tabItem);
                            tabItemCount_Changed();

                            btnSwitchKj.Visibility = Visibility.Hidden;
                            btnSwitchLb.Visibility = Visibility.Visible;

                            this.drawMode = "mouse";
                            InkCanvas inkCanvas = Taskviewer.inkCanvas;
                            InitPen_2(inkCanvas);

                            this.taskViewer = Taskviewer;
                        }
                        // The resource is recorded as open even when its extension matched no
                        // branch and no tab was created, so repeated requests for it are then
                        // skipped.
                        resOpenList.Add(resourseInfo);
                    }
                    catch (Exception err)
                    {
                        // On failure, the error is logged to the date-named file and the loading
                        // indicator is hidden.
                        LogText logInfo = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                        logInfo.ErrWriter(err);
                        loading.Hide();
                    }
                }
            }
        }
    }
}
