/*
 * Runs a classroom quiz on answer-card devices. On load it opens the devices on a background
 * worker. The teacher then sets a question count (1–10), a duration (1–99 minutes) and an answer
 * type, and starts a test. During the test a one-second DispatcherTimer counts down while a
 * self-restarting BackgroundWorker polls how many students have answered. When time runs out or
 * the teacher stops, the test is stopped, the class is split into answered and unanswered
 * students, those lists are copied into ShowExamModel, per-question answer totals are charted, and
 * the result is uploaded on another worker. The quizStart string selects which of four panels is
 * visible, and IsStart blocks a second start while a quiz runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using AnswerCard.DAL;
using banbantong.DAL;
using bbtPublic;
using ClassroomQuiz.Command;
using ClassroomQuiz.kthd;
using zalveza;
using zalveza.mycontrol;

namespace ClassroomQuiz
{
    /// <summary>
    /// QuizWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QuizWindow : Window
    {
        #region 定义属性

        /// <summary>
        /// True from a successful start until the quiz is closed out. btnBegin_Click refuses to
        /// start while it is set, and testWorker_RunWorkerCompleted restarts polling only while it
        /// stays true.
        /// </summary>
        public bool IsStart
        {
            get { return _IsStart; }
            set { _IsStart = value; }
        }

        /// <summary>
        /// Panel selector. "" shows loadGrid, "begin" shows beginGrid, "end" shows endGrid and "no"
        /// shows errorGrid. Any other value is stored but leaves the panels as they are.
        /// </summary>
        public string quizStart
        {
            get { return _quizStart; }
            set
            {
                _quizStart = value;
                // Dispatcher.Invoke runs the switch synchronously on the UI thread, so the setter
                // can also be used from a worker thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (_quizStart == "")
                    {
                        loadGrid.Visibility = Visibility.Visible;
                        beginGrid.Visibility = Visibility.Hidden;
                        endGrid.Visibility = Visibility.Hidden;
                        errorGrid.Visibility = Visibility.Hidden;
                    }
                    else if (_quizStart == "begin")
                    {
                        loadGrid.Visibility = Visibility.Hidden;
                        beginGrid.Visibility = Visibility.Visible;
                        endGrid.Visibility = Visibility.Hidden;
                        errorGrid.Visibility = Visibility.Hidden;
                    }
                    else if (_quizStart == "end")
                    {
                        loadGrid.Visibility = Visibility.Hidden;
                        beginGrid.Visibility = Visibility.Hidden;
                        endGrid.Visibility = Visibility.Visible;
                        errorGrid.Visibility = Visibility.Hidden;
                    }
                    else if (_quizStart == "no")
                    {
                        loadGrid.Visibility = Visibility.Hidden;
                        beginGrid.Visibility = Visibility.Hidden;
                        endGrid.Visibility = Visibility.Hidden;
                        errorGrid.Visibility = Visibility.Visible;
                    }
                }));
            }
        }

        /// <summary>
        /// Set true when the device type is anything but "none". btnBegin_Click sets it again
        /// itself before it checks it.
        /// </summary>
        public Boolean devConn
        {
            get { return _devConn; }
            set { _devConn = value; }
        }

        private Boolean _IsStart = false;

        /// <summary>
        /// This starting value never passes through the setter, so the panels first appear as the
        /// XAML lays them out.
        /// </summary>
        private string _quizStart = "";

        private Boolean _devConn = false;

        /// <summary>
        /// Small timing window shown while this window is hidden during a quiz. Its txTime and
        /// txCount mirror the countdown and the answer count.
        /// </summary>
        private QuizTiming quizTiming;

        /// <summary>
        /// Created again on every start. Each tick drives the countdown through OnCountDown.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Holds the remaining seconds. Its ProcessCountDown is subscribed to CountDown, and
        /// timer_Tick reads TotalSecond and the minute and second parts from it.
        /// </summary>
        private ProcessCount processCount;

        private List<ExamMainModel> LVDatas = new List<ExamMainModel>();

        /// <summary>
        /// Replaced by Get_HistoryQuiz and handed to FormHistoryQuiz.
        /// </summary>
        private List<ExamMainModel> historyList = new List<ExamMainModel>();

        /// <summary>
        /// WinForms chart placed in mapContainer.Child. loadChart writes into its first series.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Chart chart;

        private BackgroundWorker LoadDeviceWorker;

        /// <summary>
        /// Describes the current quiz for Submit_Quiz. Course, class and user fields are filled in
        /// the constructor; id, start time and type at start; end time at close-out.
        /// </summary>
        public ExamMainModel examModel = new ExamMainModel();

        /// <summary>
        /// Polling worker. Each run sleeps 100 ms, and its completion handler refreshes the answer
        /// counts and starts it again while IsStart holds.
        /// </summary>
        private BackgroundWorker testWorker;

        /// <summary>
        /// Question shown in the chart, counted from 1. btnPrev_Click and btnNext_Click keep it
        /// within 1..TotalNum.
        /// </summary>
        private int curNum = 0;

        /// <summary>
        /// Number of questions. It is read from tbQnum at start, or from the stored exam when a
        /// past quiz is opened.
        /// </summary>
        private int TotalNum = 0;

        /// <summary>
        /// Modal wait box. Each ShowDialog on it blocks until a worker's completion handler calls
        /// Hide.
        /// </summary>
        private WinLoading loading = new WinLoading("正在加载");

        private static IntPtr hWinPPTView;//PPT视图句柄

        /// <summary>
        /// WndProc reads only WM_DEVICECHANGE from these message codes.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_CLOSE = 0x0060;
        private const int SC_MINIMIZE = 0x0020;
        private const int SC_MAXIMIZE = 0x0030;
        private const int WM_ACTIVATE = 0x0006;//窗体激活
        private const int WM_SETFOCUS = 0x0007;//设置焦点
        private const int WM_KILLFOCUS = 0x0008;//失去焦点
        private const int WM_NEXTDLGCTL = 0xF028;//Tab
        private const int WM_MDIACTIVATE = 0xF222;//MDI子窗体激活
        private const int WM_QUERYOPEN = 0xF013;//界面最小化之后恢复界面
        private const int WM_DEVICECHANGE = 0x0219;//设备变化

        /// <summary>
        /// Device-change event codes as defined for Windows WM_DEVICECHANGE notifications. WndProc
        /// compares the wParam of a WM_DEVICECHANGE message against DBT_DEVNODES_CHANGED.
        /// </summary>
        public enum DeviceEvent
        {
            DBT_CONFIGCHANGECANCELED = 0x0019,
            DBT_CONFIGCHANGED = 0x0018,
            DBT_CUSTOMEVENT = 0x8006,
            DBT_DEVICEARRIVAL = 0x8000,
            DBT_DEVICEQUERYREMOVE = 0x8001,
            DBT_DEVICEQUERYREMOVEFAILED = 0x8002,
            DBT_DEVICEREMOVEPENDING = 0x8003,
            DBT_DEVICEREMOVECOMPLETE = 0x8004,
            DBT_DEVICETYPESPECIFIC = 0x8005,
            DBT_DEVNODES_CHANGED = 0x0007,
            DBT_QUERYCHANGECONFIG = 0x0017,
            DBT_USERDEFINED = 0xFFFF,
        }
        #endregion
        /// <summary>
        /// Builds the chart in code, points both DAL classes at the application folder and sets up
        /// their tables, copies the class identity into KthdPublic, and fills examModel from the
        /// login's course info. Device loading is only wired here; Window_Loaded starts it.
        /// </summary>
        public QuizWindow()
        {
            InitializeComponent();

            // One chart area named "ChartArea1", a disabled legend and one series "Series1" with
            // value labels on the points. loadChart and loadChart_2 both address Series[0] and
            // ChartAreas[0].
            chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.chart.BackColor = System.Drawing.Color.Transparent;
            chartArea1.Name = "ChartArea1";
            this.chart.ChartAreas.Add(chartArea1);
            this.chart.Cursor = System.Windows.Forms.Cursors.Hand;
            legend1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend1.Enabled = false;
            legend1.Name = "Legend1";
            this.chart.Legends.Add(legend1);
            this.chart.Name = "chart1";
            this.chart.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Bright;
            series1.ChartArea = "ChartArea1";
            series1.IsValueShownAsLabel = true;
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chart.Series.Add(series1);
            this.chart.Size = new System.Drawing.Size(307, 159);
            this.chart.TabIndex = 69;
            this.chart.Text = "chart1";
            this.chart.Visible = false;
            // Clicking a bar opens the student list for that answer; see chart1_MouseDown.
            this.chart.MouseDown += chart1_MouseDown;

            mapContainer.Child = chart;

            // Both DAL classes receive the application folder as dbPath before the table setup
            // calls below run.
            CardInfoDAL.dbPath = AppDomain.CurrentDomain.BaseDirectory;
            CourseInfoDAL.dbPath = AppDomain.CurrentDomain.BaseDirectory;
            //创建卡片信息表和课堂信息表
            CardInfoDAL.InitTable();
            //创建配对结果表
            CardInfoDAL.InitResultTable();
            CardInfoDAL.InitExamInfoTable();

            // Other code reads the class through KthdPublic, so the values from bbtConfig are
            // copied there first. examModel then takes them from KthdPublic.
            KthdPublic.classId = bbtConfig.classId;
            KthdPublic.className = bbtConfig.className;

            examModel.articleId = bbtPublic.LoginInfo.CourseInfo["articleId"].ToString();
            examModel.articleName = bbtPublic.LoginInfo.CourseInfo["articleName"].ToString();
            examModel.classId = KthdPublic.classId;
            examModel.className = KthdPublic.className;
            examModel.courseId = bbtPublic.LoginInfo.CourseInfo["courseId"].ToString();
            examModel.courseName = bbtPublic.LoginInfo.CourseInfo["courseName"].ToString();
            examModel.examFrom = "2";
            examModel.examName = "课堂测验";
            examModel.userAccount = bbtPublic.LoginInfo.UserId;
            examModel.userName = bbtPublic.LoginInfo.UserName;

            LoadDeviceWorker = new BackgroundWorker();
            LoadDeviceWorker.DoWork += LoadDeviceWorker_DoWork;
            LoadDeviceWorker.RunWorkerCompleted += LoadDeviceWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Hit-tests the click. Only a data point opens FormStudentList, which receives the current
        /// question, the point's axis label (loadChart takes it from qValue) and the current
        /// examId.
        /// </summary>
        private void chart1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var result = chart.HitTest(e.X, e.Y);

            if (result.ChartElementType == System.Windows.Forms.DataVisualization.Charting.ChartElementType.DataPoint)
            {
                string item = ((System.Windows.Forms.DataVisualization.Charting.DataPoint)result.Object).AxisLabel;
                FormStudentList asw = new FormStudentList(curNum, item, KthdPublic.examId);
                asw.Owner = this;
                asw.ShowDialog();
            }
        }
        /// <summary>
        /// Loads the class's students. If there are none, it shows a message and closes the window.
        /// Otherwise it shows the class size and starts device loading. The worker is started
        /// before loading.ShowDialog, because that call blocks until
        /// LoadDeviceWorker_RunWorkerCompleted hides the box; IsStart is therefore reset only after
        /// the devices have been opened.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CommonClass.StudentList = CommonClass.Get_Student(examModel.classId);
            if (CommonClass.StudentList == null || CommonClass.StudentList.Count <= 0)
            {
                MsgBoxEx msg = new MsgBoxEx(2, "当前班级还没有学生，请先绑定学生信息！");
                msg.Show();
                this.Close();
                return;
            }
            else
            {
                lblPelcount.Text = "共" + CommonClass.StudentList.Count + "人";
                LoadDeviceWorker.RunWorkerAsync();
                this.loading.ShowDialog();
                IsStart = false;
            }
        }

        /// <summary>
        /// Runs on a worker thread so that opening the devices does not freeze the window while the
        /// wait box is shown.
        /// </summary>
        private void LoadDeviceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //打开所有设备
            KthdPublic.InitCardDevice();
        }

        /// <summary>
        /// Runs back on the UI thread. Hiding the wait box releases the ShowDialog in the caller.
        /// isSupportMulti picks the multi-question or single-question settings panel. A device type
        /// of "none" switches to the error panel; any other type returns to the setup panel.
        /// </summary>
        private void LoadDeviceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.loading.Hide();
            if (KthdPublic.isSupportMulti)
            {
                this.grdSingle.Visibility = Visibility.Hidden;
                this.grdMulti.Visibility = Visibility.Visible;
            }
            else
            {
                this.grdMulti.Visibility = Visibility.Hidden;
                this.grdSingle.Visibility = Visibility.Visible;
            }

            if (KthdPublic.deviceType.Equals("none"))
            {
                this.errorGrid.Visibility = Visibility.Visible;
                this.loadGrid.Visibility = Visibility.Hidden;
                this.devConn = false;
                this.quizStart = "no";
            }
            else
            {
                this.devConn = true;
                this.quizStart = "";
            }
        }

        private void QuizWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Get_HistoryQuiz();
        }

        /// <summary>
        /// Runs synchronously. It replaces historyList with the past quizzes that
        /// CommonClass.Get_ExamMain finds for examModel.
        /// </summary>
        private void Get_HistoryQuiz()
        {
            historyList = CommonClass.Get_ExamMain(examModel);
        }

        #region 选择题目数及时长
        /// <summary>
        /// Adds one minute, and an empty box becomes "1". The upper limit comes from
        /// txtLongTime_TextChanged: "99" becomes "100" here, and the handler then clamps it back to
        /// "99".
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (txtLongTime.Text.ToString().Trim() != "")
            {
                txtLongTime.Text = (Convert.ToInt32(txtLongTime.Text.ToString().Trim()) + 1).ToString();
            }
            else
            {
                txtLongTime.Text = "1";
            }
        }

        /// <summary>
        /// Subtracts one minute. Values of 1 or less, and an empty box, are reset to "1".
        /// </summary>
        private void btnLower_Click(object sender, RoutedEventArgs e)
        {
            if (txtLongTime.Text.ToString().Trim() != "" && Convert.ToInt32(txtLongTime.Text.ToString().Trim()) > 1)
            {
                txtLongTime.Text = (Convert.ToInt32(txtLongTime.Text.ToString().Trim()) - 1).ToString();
            }
            else
            {
                txtLongTime.Text = "1";
            }
        }
        #endregion
        #region 开始、停止
        /// <summary>
        /// Order matters. First reject a running quiz or a missing device, then validate a count of
        /// 1..10 and at least one minute. Then swap this window for the timing window, reload the
        /// students and clear the answer lists, and create a new exam id. Finally start polling,
        /// build the countdown, start the test, and record its id, start time and type in
        /// examModel.
        /// </summary>
        private void btnBegin_Click(object sender, RoutedEventArgs e)
        {
            if (IsStart)
            {
                MsgBoxEx msb = new MsgBoxEx(2, "答题正在进行，请结束答题后再试");
                msb.Show();
                return;
            }
            if (KthdPublic.deviceType.Equals("none"))
            {
                this.errorGrid.Visibility = Visibility.Visible;
                this.loadGrid.Visibility = Visibility.Hidden;
                this.devConn = false;
                this.quizStart = "no";
                return;
            }
            else
            {
                this.devConn = true;
            }
            if (this.devConn)
            {
                if (tbQnum.Text == "")
                {
                    Alert.Show("请输入题目数量", this);
                    return;
                }
                if (txtLongTime.Text == "")
                {
                    Alert.Show("请输入答题时长", this);
                    return;
                }
                TotalNum = Int32.Parse(tbQnum.Text);
                // tbQnum_TextChanged already clamps to 1..10, so this mostly guards against text
                // that changed without passing through it.
                if (TotalNum < 1 || TotalNum > 10)
                {
                    Alert.Show("请输入正确的题目数量，最多支持10道", this);
                    return;
                }
                TeachTest.Qcount = TotalNum;
                int m = Int32.Parse(txtLongTime.Text);
                if (m < 1)
                {
                    Alert.Show("请输入正确的答题时长", this);
                    return;
                }
                quizTiming = new QuizTiming(this);
                // The timing window starts from lblTime, which the minute arrows keep in the form
                // "05分00秒".
                quizTiming.txTime.Text = lblTime.Content.ToString();
                quizTiming.Show();
                this.Hide();
                CommonClass.StudentList = CommonClass.Get_Student(examModel.classId);
                CommonClass.QuizStudent.Clear();
                CommonClass.NoStudentList.Clear();
                // A new GUID with its hyphens removed, giving a 32-character hex id. The results,
                // stored answers, charts and upload are all keyed by it.
                KthdPublic.examId = Guid.NewGuid().ToString().Replace("-", "");
                testWorker = new BackgroundWorker();
                testWorker.WorkerSupportsCancellation = true;
                testWorker.DoWork += testWorker_DoWork;
                testWorker.RunWorkerCompleted += testWorker_RunWorkerCompleted;
                testWorker.RunWorkerAsync();

                timer = new DispatcherTimer();
                // 10,000,000 ticks of 100 ns each make one second per tick.
                timer.Interval = new TimeSpan(10000000);
                timer.Tick += timer_Tick;

                // Hours and seconds are fixed at 0, so the countdown is minutes × 60. For example,
                // 5 minutes gives 0 × 3600 + 5 × 60 + 0 = 300 seconds.
                int h = Convert.ToInt32("0");
                int c = Convert.ToInt32(txtLongTime.Text.ToString());
                int s = Convert.ToInt32("0");

                processCount = new ProcessCount(h * 3600 + c * 60 + s);
                // timer_Tick calls OnCountDown every second; the bool returned by ProcessCountDown
                // decides whether the timer keeps running.
                CountDown += new CountDownHandler(processCount.ProcessCountDown);
                timer.Start();
                // Get_examType returns "0", "1" or "2", so StartTest receives 1, 2 or 3.
                TeachTest.StartTest(KthdPublic.examId, Int32.Parse(Get_examType()) + 1);
                IsStart = true;
                quizStart = "begin";
                examModel.examId = KthdPublic.examId;
                // The start time is taken from KthdPublic after StartTest has been called.
                examModel.startTime = KthdPublic.startTime;
                examModel.examType = Get_examType();
            }
            else
            {
                MsgBoxEx mb = new MsgBoxEx(2, "设备未连接!");
                mb.Show();
            }
        }

        /// <summary>
        /// rdoButton gives "0" and rdoButton_1 gives "1". Any other state, including no button
        /// checked, gives "2".
        /// </summary>
        public string Get_examType()
        {
            if (rdoButton.IsChecked == true)
            {
                return "0";
            }
            else if (rdoButton_1.IsChecked == true)
            {
                return "1";
            }
            else
            {
                return "2";
            }
        }

        /// <summary>
        /// A false from OnCountDown, or no subscriber at all, stops the timer. Once TotalSecond
        /// reaches 0 or below, the correct-answer dialog decides whether the quiz ends. Both clocks
        /// then show the remaining minutes and seconds.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (OnCountDown())
            {
                if (processCount.TotalSecond <= 0)
                {
                    choosingRightAnswer();
                    // A cancelled dialog leaves the quiz running, so the timing window stays for
                    // ending it.
                    if (!IsStart)
                        quizTiming.Close();
                }
                this.lblTime.Content = processCount.GetTotalMinute() + "分" + processCount.GetSecond() + "秒";
                quizTiming.txTime.Text = processCount.GetTotalMinute() + "分" + processCount.GetSecond() + "秒";
            }
            else
                timer.Stop();
        }

        /// <summary>
        /// Picks the answer dialog. Single-question devices use CorrectAnswerEx for type "2",
        /// CorrectAnswer(true) for "1" and CorrectAnswer(false) otherwise. Multi-question devices
        /// use CorrectAnswerMul for several questions and CorrectAnswer(false) for one. Only a true
        /// dialog result closes the quiz out; false or null leaves it running.
        /// </summary>
        public void choosingRightAnswer()
        {
            string examType = Get_examType();

            bool? tip;
            if (!KthdPublic.isSupportMulti)
            {
                if (examType == "2")
                {
                    CorrectAnswerEx mb = new CorrectAnswerEx(examModel);
                    tip = mb.ShowDialog();
                }
                else if (examType == "1")
                {
                    CorrectAnswer mb = new CorrectAnswer(true, examModel);
                    tip = mb.ShowDialog();
                }
                else
                {
                    CorrectAnswer mb = new CorrectAnswer(false, examModel);
                    tip = mb.ShowDialog();
                }
            }
            else
            {
                if (TotalNum > 1)
                {
                    CorrectAnswerMul mb = new CorrectAnswerMul(TotalNum, examModel);
                    tip = mb.ShowDialog();
                }
                else
                {
                    CorrectAnswer mb = new CorrectAnswer(false, examModel);
                    tip = mb.ShowDialog();
                }
            }

            if (tip == true)
            {
                // Same close-out as btnStop_Click. This path passes KthdPublic.classId, which the
                // constructor copied from bbtConfig.classId.
                TeachTest.StopTest(KthdPublic.classId);
                AnswerCard.DAL.CardInfoDAL.Insert_exam_info(KthdPublic.examId, KthdPublic.startTime, KthdPublic.endTime, TotalNum);
                IsStart = false;
                timer.Stop();
                // The lists are emptied first, so that loadWdrs and loadYdrs rebuild them from the
                // stored card answers alone.
                CommonClass.QuizStudent.Clear();
                CommonClass.NoStudentList.Clear();
                loadWdrs();
                loadYdrs();
                // GetRange(0, Count) creates new lists. Later clears of the CommonClass lists
                // therefore leave the ShowExamModel copies intact, although both still refer to
                // the same StudentModel objects.
                ShowExamModel.StudentList = CommonClass.StudentList.GetRange(0, CommonClass.StudentList.Count);
                ShowExamModel.QuizStudent = CommonClass.QuizStudent.GetRange(0, CommonClass.QuizStudent.Count);
                ShowExamModel.NoStudentList = CommonClass.NoStudentList.GetRange(0, CommonClass.NoStudentList.Count);
                // testWorker_DoWork never checks CancellationPending. Polling ends because IsStart
                // is already false when the next completion handler runs.
                testWorker.CancelAsync();
                testWorker.Dispose();
                examModel.endTime = KthdPublic.endTime;
                // The window comes back (result page "继续") on the result panel: question 1 in
                // the chart, the arrows only for several questions.
                curNum = 1;
                this.txQnum.Text = curNum.ToString();
                loadChart(1);
                btnPrev.Visibility = btnNext.Visibility = TotalNum > 1 ? Visibility.Visible : Visibility.Hidden;
                btnPrev.IsEnabled = false;
                btnNext.IsEnabled = true;
                quizStart = "end";
                BackgroundWorker SubmitWorker = new BackgroundWorker();
                SubmitWorker.WorkerSupportsCancellation = true;
                SubmitWorker.DoWork += SubmitWorker_DoWork;
                SubmitWorker.RunWorkerCompleted += SubmitWorker_RunWorkerCompleted;
                SubmitWorker.RunWorkerAsync();
                // This blocks until SubmitWorker_RunWorkerCompleted hides the loading box, so the
                // worker has to be started before it.
                this.loading.ShowDialog();
            }
        }

        /// <summary>
        /// True means keep counting; false makes timer_Tick stop the timer.
        /// </summary>
        public delegate bool CountDownHandler();
        public event CountDownHandler CountDown;

        /// <summary>
        /// With several subscribers, every handler runs and the result of the last one is returned.
        /// </summary>
        public bool OnCountDown()
        {
            if (CountDown != null)
                return CountDown();
            else
                return false;
        }

        /// <summary>
        /// No argument is passed to RunWorkerAsync, so Result stays null. The 100 ms sleep sets the
        /// polling interval.
        /// </summary>
        private void testWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = e.Argument;
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Reads the number of answers stored so far and updates both windows. For example, 40
        /// students with 32 answers shows "已答32人" and "未答8人". Restarting only while IsStart holds
        /// stops the loop once the quiz ends.
        /// </summary>
        private void testWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            int qtotal = CardInfoDAL.getQTotal();
            this.lblCount.Content = qtotal;
            quizTiming.txCount.Text = qtotal.ToString();
            lblPelcount.Text = "共" + CommonClass.StudentList.Count + "人";
            lblPelcount_2.Text = "已答" + qtotal + "人";
            lblPelcount_3.Text = "未答" + (CommonClass.StudentList.Count - qtotal) + "人";
            if (IsStart)
            {
                testWorker.RunWorkerAsync();
            }
        }
        #endregion
        #region 结束

        /// <summary>
        /// Ends the quiz without the answer dialog and without the wait box. Its upload worker has
        /// no completion handler, so neither the result page nor an upload failure appears on this
        /// path. Any exception is swallowed, which leaves the remaining steps after it undone, for
        /// example quizStart not reaching "end".
        /// </summary>
        public void btnStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TeachTest.StopTest(bbtConfig.classId);
                CardInfoDAL.Insert_exam_info(KthdPublic.examId, KthdPublic.startTime, KthdPublic.endTime, TotalNum);
                IsStart = false;
                timer.Stop();
                CommonClass.QuizStudent.Clear();
                CommonClass.NoStudentList.Clear();
                loadWdrs();
                loadYdrs();
                ShowExamModel.StudentList = CommonClass.StudentList.GetRange(0, CommonClass.StudentList.Count);
                ShowExamModel.QuizStudent = CommonClass.QuizStudent.GetRange(0, CommonClass.QuizStudent.Count);
                ShowExamModel.NoStudentList = CommonClass.NoStudentList.GetRange(0, CommonClass.NoStudentList.Count);
                // The chart is drawn for question 1 before curNum is reset, since loadChart takes
                // the question number as its argument.
                loadChart(1);
                curNum = 1;
                this.txQnum.Text = curNum.ToString();
                if (TotalNum > 1)
                {
                    btnPrev.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Visible;
                    btnPrev.IsEnabled = false;
                    btnNext.IsEnabled = true;
                }
                else
                {
                    btnPrev.Visibility = Visibility.Hidden;
                    btnNext.Visibility = Visibility.Hidden;
                }
                testWorker.CancelAsync();
                testWorker.Dispose();
                examModel.endTime = KthdPublic.endTime;
                quizStart = "end";
                BackgroundWorker SubmitWorker = new BackgroundWorker();
                SubmitWorker.WorkerSupportsCancellation = true;
                SubmitWorker.DoWork += SubmitWorker_DoWork;
                SubmitWorker.RunWorkerAsync();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Result is set to true only when the upload succeeds; otherwise it stays null, and the
        /// completion handler treats null as a failure.
        /// </summary>
        private void SubmitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (CommonClass.Submit_Quiz(examModel))
                e.Result = true;
        }

        /// <summary>
        /// After a successful upload the result page is shown. Confirming it returns to this
        /// window; any other outcome releases the devices and closes the window. A failed upload
        /// shows this window again on the result panel and says so.
        /// </summary>
        private void SubmitWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.loading.Hide();
            if (e.Error != null || e.Result == null)
            {
                Show();
                MsgBoxEx msg = new MsgBoxEx(2, "测验结果上传失败！");
                msg.Show();
                return;
            }
            if (e.Result != null)
            {
                bool ss = (bool)e.Result;
                if (ss)
                {
                    QuizResultBrowser qr = new QuizResultBrowser(bbtPublic.ServerConfig.SERVER_examResultPage_URL, KthdPublic.examId);
                    var tip = qr.ShowDialog();
                    if (tip == true)
                        Show();
                    else
                    {
                        KthdPublic.ReleaseDevices();
                        this.Close();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Clears the copied result lists and returns to the setup panel. devConn is set again by
        /// btnBegin_Click when the next quiz starts.
        /// </summary>
        private void btnJixu_Click(object sender, RoutedEventArgs e)
        {
            ShowExamModel.StudentList.Clear();
            ShowExamModel.QuizStudent.Clear();
            ShowExamModel.NoStudentList.Clear();
            devConn = false;
            quizStart = "";
        }

        /// <summary>
        /// Fetches every stored result row for the current exam and keeps those whose qNo equals
        /// qNum. Each row becomes a point with qValue on X and qTotal on Y. The Y axis is hidden,
        /// so the point labels show the counts.
        /// </summary>
        private void loadChart(int qNum)
        {
            chart.Series[0].Points.Clear();
            List<QResult> listResult = CardInfoDAL.getResult(KthdPublic.examId);
            foreach (QResult qs0 in listResult)
            {
                if (qs0.qNo == qNum)
                {
                    chart.Series[0].Points.AddXY(qs0.qValue, qs0.qTotal);
                }
            }

            int colorindex = 0;

            // colorindex is incremented before it is used, so the first point takes
            // arr_FCColors[1]. For example, four points use entries 1 to 4.
            foreach (var series in chart.Series[0].Points)
            {
                colorindex++;
                series.Color = System.Drawing.ColorTranslator.FromHtml("#" + ColorHelper.arr_FCColors[colorindex]);
            }
            int j = 0;
            chart.ChartAreas[0].AxisX.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.True;
            chart.ChartAreas[j].AxisX.MajorGrid.LineColor = System.Drawing.Color.White;//分隔线的颜色
            chart.ChartAreas[j].AxisX.MajorGrid.Interval = 50;//分隔间距50
            chart.ChartAreas[j].AxisX.MinorGrid.LineColor = System.Drawing.Color.White;//背景线颜色
            chart.ChartAreas[j].AxisX.MinorGrid.Interval = 50;//分隔间距50
            chart.ChartAreas[j].AxisY.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chart.ChartAreas[j].AxisY.MajorGrid.Interval = 50;//分隔间距50
            chart.ChartAreas[j].AxisY.MinorGrid.Interval = 50;//分隔间距50
        }

        /// <summary>
        /// Loads the history synchronously and shows it. If the dialog returns true, the chosen
        /// exam becomes KthdPublic.examId, so the chart and the student lists now refer to it. The
        /// counts are read from ShowExamModel once Get_StudentModel reports success, and TotalNum
        /// comes from the stored question count so the arrows match that exam.
        /// </summary>
        private void btnList_Click(object sender, RoutedEventArgs e)
        {
            Get_HistoryQuiz();
            FormHistoryQuiz ffh = new FormHistoryQuiz(this, historyList);
            ffh.Owner = this;
            ffh.ShowDialog();
            if (ffh.DialogResult == true)
            {
                KthdPublic.examId = ffh.examId;
                if (CommonClass.Get_StudentModel(ffh.examId.ToString()))
                {
                    lblPelcount.Text = "共" + ShowExamModel.StudentList.Count + "人";
                    lblPelcount_2.Text = "已答" + ShowExamModel.QuizStudent.Count + "人";
                    lblPelcount_3.Text = "未答" + ShowExamModel.NoStudentList.Count + "人";
                    curNum = 1;
                    loadChart(1);
                    this.txQnum.Text = curNum.ToString();
                    TotalNum = CardInfoDAL.getExamQcount(KthdPublic.examId);
                    if (TotalNum > 1)
                    {
                        btnPrev.Visibility = Visibility.Visible;
                        btnNext.Visibility = Visibility.Visible;
                        btnPrev.IsEnabled = false;
                        btnNext.IsEnabled = true;
                    }
                    else
                    {
                        btnPrev.Visibility = Visibility.Hidden;
                        btnNext.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// FormStudentList is opened with "", which is paired with the class-size label "共…人".
        /// </summary>
        private void lblPelcount_Click(object sender, RoutedEventArgs e)
        {
            FormStudentList asw = new FormStudentList("");
            asw.Owner = this;
            asw.ShowDialog();
        }

        /// <summary>
        /// Paired with the "已答" label: the student list is opened with "yd".
        /// </summary>
        private void lblPelcount_2_Click(object sender, RoutedEventArgs e)
        {
            FormStudentList asw = new FormStudentList("yd");
            asw.Owner = this;
            asw.ShowDialog();
        }

        /// <summary>
        /// Paired with the "未答" label: the student list is opened with "wd".
        /// </summary>
        private void lblPelcount_3_Click(object sender, RoutedEventArgs e)
        {
            FormStudentList asw = new FormStudentList("wd");
            asw.Owner = this;
            asw.ShowDialog();
        }

        /// <summary>
        /// Rebuilds NoStudentList. A class student is added when no stored card row for the current
        /// exam has the same cardId.
        /// </summary>
        private void loadWdrs()
        {
            CommonClass.NoStudentList.Clear();
            List<AnswerCard.DAL.CardInfo> list = CardInfoDAL.getValueList(KthdPublic.examId);
            int wd = 0;
            foreach (StudentModel sm in CommonClass.StudentList)
            {
                Boolean tp = false;
                foreach (AnswerCard.DAL.CardInfo cm in list)
                {
                    if (cm.cardId.Equals(sm.cardId))
                    {
                        tp = true;
                        break;
                    }
                }
                if (!tp)
                {
                    wd++;
                    CommonClass.NoStudentList.Add(sm);
                }
            }
        }
        /// <summary>
        /// Collects students whose card has an answer and copies that answer into examValue. On
        /// multi-question devices it takes the form the right answer has (CardInfo.Answer).
        /// </summary>
        private void loadYdrs()
        {
            CommonClass.QuizStudent.Clear();
            List<AnswerCard.DAL.CardInfo> list = CardInfoDAL.getValueList(KthdPublic.examId);
            if (list == null || list.Count <= 0)
            {
                return;
            }
            int yd = 0;
            foreach (StudentModel sm in CommonClass.StudentList)
            {
                foreach (AnswerCard.DAL.CardInfo cm in list)
                {
                    // The inner loop breaks at the first matching card, so each student is added
                    // at most once. examValue is written on the same StudentModel object that
                    // StudentList holds.
                    if (sm.cardId.Equals(cm.cardId))
                    {
                        yd++;
                        if (KthdPublic.isSupportMulti)
                            sm.examValue = cm.Answer(TotalNum);
                        else
                            sm.examValue = cm.q1;
                        CommonClass.QuizStudent.Add(sm);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts one minute but never goes below 1, and shows the value as two-digit minutes.
        /// For example, 5 becomes 4 and the label reads "04分00秒".
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (txtLongTime.Text == "")
                return;
            int time = int.Parse(txtLongTime.Text.Trim());
            if (time <= 1)
                return;
            time--;
            txtLongTime.Text = time.ToString();
            lblTime.Content = time.ToString("00") + "分00秒";
        }

        /// <summary>
        /// Adds one minute and stops at 99. For example, 9 becomes 10 and the label reads "10分00秒".
        /// </summary>
        private void Image_MouseLeftButtonDown_1(object sender, RoutedEventArgs e)
        {
            if (txtLongTime.Text == "")
                return;
            int time = int.Parse(txtLongTime.Text.Trim());
            if (time == 99)
                return;
            time++;
            txtLongTime.Text = time.ToString();
            lblTime.Content = time.ToString("00") + "分00秒";
        }

        //加载图表重构
        private void loadChart_2()
        {
            // Counts QuizStudent by trimmed examValue and makes one point per distinct answer. For
            // example, answers A, B, A give A = 2 and B = 1. Colours and axes are then set as in
            // loadChart.
            chart.Series[0].Points.Clear();
            Dictionary<string, int> dicResult = new Dictionary<string, int>();
            foreach (StudentModel sm in ShowExamModel.QuizStudent)
            {
                if (!dicResult.ContainsKey(sm.examValue.ToString().Trim()))
                {
                    dicResult.Add(sm.examValue.ToString().Trim(), 1);
                }
                else
                {
                    dicResult[sm.examValue.ToString().Trim()] += 1;
                }
            }

            if (dicResult.Count > 0)
            {
                foreach (var variable in dicResult)
                {
                    chart.Series[0].Points.AddXY(variable.Key, variable.Value);
                }
            }

            int colorindex = 0;

            foreach (var series in chart.Series[0].Points)
            {
                colorindex++;
                series.Color = System.Drawing.ColorTranslator.FromHtml("#" + ColorHelper.arr_FCColors[colorindex]);
            }
            int j = 0;
            chart.ChartAreas[0].AxisX.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.True;
            chart.ChartAreas[j].AxisX.MajorGrid.LineColor = System.Drawing.Color.White;//分隔线的颜色
            chart.ChartAreas[j].AxisX.MajorGrid.Interval = 50;//分隔间距50
            chart.ChartAreas[j].AxisX.MinorGrid.LineColor = System.Drawing.Color.White;//背景线颜色
            chart.ChartAreas[j].AxisX.MinorGrid.Interval = 50;//分隔间距50
            chart.ChartAreas[j].AxisY.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chart.ChartAreas[j].AxisY.MajorGrid.Interval = 50;//分隔间距50
            chart.ChartAreas[j].AxisY.MinorGrid.Interval = 50;//分隔间距50
        }

        /// <summary>
        /// Runs device detection again. The modal wait box keeps this window blocked until the
        /// worker finishes and hides it.
        /// </summary>
        private void lblShuaxing_Click(object sender, RoutedEventArgs e)
        {
            LoadDeviceWorker.RunWorkerAsync();
            this.loading.ShowDialog();
        }

        /// <summary>
        /// The devices are released before the window closes.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            KthdPublic.ReleaseDevices();
            this.Close();
        }

        private void grdTitle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Gives this TextBlock the same action as the refresh link.
        /// </summary>
        private void TextBlock_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            lblShuaxing_Click(sender, e);
        }

        /// <summary>
        /// 插拔USB系统消息
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        protected IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // On DBT_DEVNODES_CHANGED it writes two lines to a log named by the current day, then
            // re-runs InitCardDevice synchronously on the UI thread. The panels are not updated
            // here. It returns zero and leaves handled unset, so the message still reaches default
            // handling.
            switch (msg)
            {
                case WM_DEVICECHANGE:
                    if (wParam.ToInt32() == (int)DeviceEvent.DBT_DEVNODES_CHANGED)//设备配置发生变化，需要重新枚举设备
                    {
                        LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                        log.LogWriter("插拔USB设备事件", false);
                        log.LogWriter("开始检测答题设备。。。", false);
                        KthdPublic.InitCardDevice();
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        #region 鼠标事件
        //变换前景色
        private void run_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover colour for Run elements. run_MouseLeave restores the grey.
            Run cbox = sender as Run;
            cbox.Foreground = new SolidColorBrush(Color.FromRgb(240, 139, 19));
        }

        private void run_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Run cbox = sender as Run;
            cbox.Foreground = new SolidColorBrush(Color.FromRgb(72, 72, 72));
        }

        //变换前景色
        private void TextBlock_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock cbox = sender as TextBlock;
            cbox.Foreground = new SolidColorBrush(Color.FromRgb(240, 139, 19));
        }

        private void TextBlock_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock cbox = sender as TextBlock;
            // Leaving restores opaque blue, whatever colour the text had before.
            cbox.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 255));
        }
        #endregion

        /// <summary>
        /// Moves back one question, never below 1. At 1 the back button is disabled and the next
        /// button is enabled again.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (curNum > 1)
            {
                curNum--;
                btnNext.IsEnabled = true;
                if (curNum == 1)
                {
                    btnPrev.IsEnabled = false;
                }
                loadChart(curNum);
                this.txQnum.Text = curNum.ToString();
            }
        }

        /// <summary>
        /// Moves forward one question, up to TotalNum. For example, with TotalNum 3 the steps are
        /// 1, 2, 3, and at 3 the next button is disabled.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (curNum < TotalNum)
            {
                curNum++;
                btnPrev.IsEnabled = true;
                if (curNum == TotalNum)
                {
                    btnNext.IsEnabled = false;
                }
                loadChart(curNum);
                this.txQnum.Text = curNum.ToString();
            }
        }

        private void TextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Any held modifier blocks the key, which also blocks Shift+digit and Ctrl+V.
            if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.None)
            {
                e.Handled = true;
            }
            // 输入的不是数字键，也不是回车、Delete、BackSpace、Tab，则截断
            if ((((e.Key < System.Windows.Input.Key.D0) || (e.Key > System.Windows.Input.Key.D9)) && ((e.Key < System.Windows.Input.Key.NumPad0) || (e.Key > System.Windows.Input.Key.NumPad9)) && (e.Key != System.Windows.Input.Key.Delete && e.Key != System.Windows.Input.Key.Back && e.Key != System.Windows.Input.Key.Tab && e.Key != System.Windows.Input.Key.Return)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Lowers the question count by one, never below 1. An empty box is left as it is.
        /// </summary>
        private void btnReduce_Click(object sender, RoutedEventArgs e)
        {
            if (tbQnum.Text == "")
                return;
            int time = int.Parse(tbQnum.Text.Trim());
            if (time <= 1)
                return;
            time--;
            tbQnum.Text = time.ToString();
        }

        /// <summary>
        /// Raises the question count by one and stops at 10, the limit that btnBegin_Click also
        /// checks.
        /// </summary>
        private void btnIncrease_Click(object sender, RoutedEventArgs e)
        {
            if (tbQnum.Text == "")
                return;
            int time = int.Parse(tbQnum.Text.Trim());
            if (time == 10)
                return;
            time++;
            tbQnum.Text = time.ToString();
        }

        /// <summary>
        /// Clamps the count to 1..10 and rewrites it, which also drops leading zeros: "15" becomes
        /// "10", "0" becomes "1" and "007" becomes "7". The rewrite raises this handler again, and
        /// that second pass writes the same value back.
        /// </summary>
        private void tbQnum_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbQnum.Text == "")
                return;
            int time = int.Parse(tbQnum.Text.Trim());
            if (time < 1)
                time = 1;
            if (time > 10)
                time = 10;
            tbQnum.Text = time.ToString();
        }

        /// <summary>
        /// Same clamp for the duration, to 1..99 minutes: "120" becomes "99" and "0" becomes "1".
        /// </summary>
        private void txtLongTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtLongTime.Text == "")
                return;
            int time = int.Parse(txtLongTime.Text.Trim());
            if (time < 1)
                time = 1;
            if (time > 99)
                time = 99;
            txtLongTime.Text = time.ToString();
        }
    }
}
