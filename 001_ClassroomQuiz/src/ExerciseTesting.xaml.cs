/*
 * Drives one classroom quiz window: it fetches an exercise list from the server by exam id,
 * renders the selected exercise as HTML, and runs answer collection for it through KthdPublic and
 * TeachTest, reading stored answers back through CardInfoDAL. Control passes from the constructor
 * (chart, local tables, class and exam metadata) to Window_Loaded (exercises, students, device
 * detection on a BackgroundWorker) and then to the Start and End buttons. Start creates a fresh
 * exam id and begins a polling loop that refreshes the answered counts about every 100 ms while
 * IsStart is true. End stops the test, splits students into answered and unanswered lists, draws
 * the answer chart and submits the record in the background. Student lists live in the static
 * CommonClass and ShowExamModel, so this window reloads and copies them whenever the class,
 * exercise or quiz state changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using ClassroomQuiz.Command;
using System.ComponentModel;
using ClassroomQuiz.kthd;
using zalveza;
using zalveza.mycontrol;
using AnswerCard.DAL;
using bbtPublic;
using Newtonsoft.Json.Linq;
using banbantong.DAL;
using System.Windows.Forms.DataVisualization.Charting;

namespace ClassroomQuiz
{
    /// <summary>
    /// ExerciseTesting.xaml 的交互逻辑
    /// </summary>
    public partial class ExerciseTesting : Window
    {
        /// <summary>
        /// WinForms chart hosted in mapContainer; built in the constructor and refilled by
        /// loadChart when a quiz ends.
        /// </summary>
        Chart chart = null;       
        /// <summary>
        /// Polling worker created anew on each Start; its completion handler runs it again while
        /// IsStart is true.
        /// </summary>
        private System.ComponentModel.BackgroundWorker testWorker; 

        /// <summary>
        /// True between a successful Start and End; it blocks a second Start and exercise
        /// navigation, and keeps the polling loop running.
        /// </summary>
        public bool IsStart
        {
            get { return _IsStart; }
            set { _IsStart = value; }
        }

        private bool _IsStart = false;
        /// <summary>
        /// Device state set from KthdPublic.deviceType by device detection and by Start; a device
        /// type of "none" makes it false.
        /// </summary>
        private bool _devConn = false;
        public bool devConn
        {
            get { return _devConn; }
            set { _devConn = value; }
        }

        /// <summary>
        /// Question count for the test; Start sets it to 1 and passes it to TeachTest.Qcount,
        /// matching loadChart(1) at End.
        /// </summary>
        private int TotalNum = 0;

        /// <summary>
        /// Exam id given by the caller and used to fetch the exercise list.
        /// </summary>
        string exerciseID = string.Empty;
        /// <summary>
        /// Zero-based position in O_array of the shown exercise, kept within 0..Count-1 by the
        /// enabled states of Previous and Next.
        /// </summary>
        int selectIndex;
        /// <summary>
        /// Exercise list from queryExerList; each item is read for exerId, exerAnswer, exerType,
        /// exerContent and optionList.
        /// </summary>
        JArray O_array;
        /// <summary>
        /// Current exercise object, set by getExerContent and read again when the record is
        /// submitted.
        /// </summary>
        JObject obj;
        /// <summary>
        /// Correct answer of the current exercise, with type "3" answers turned into 对 or 错; shown
        /// on demand and stored as examModel.examValue.
        /// </summary>
        string exerAnswer;
        string ExerType;

        /// <summary>
        /// Exam metadata filled in stages: course, class and user in the constructor, exam id,
        /// start time and answer at Start, end time at End, then submitted.
        /// </summary>
        public ExamMainModel examModel = new ExamMainModel();

        /// <summary>
        /// Hides the answer and chart, disables End, builds the chart, prepares the local tables,
        /// asks for a class if none is set and fills examModel; device detection is only wired here
        /// and first runs in Window_Loaded.
        /// </summary>
        public ExerciseTesting(string id)
        {
            InitializeComponent();

            exerciseID = id;
            txRightAnswer.Visibility = Visibility.Hidden;
            chartGrid.Visibility = Visibility.Hidden;
            btnEnd.IsEnabled = false;
           

            // The chart is a WinForms control, so WinForms charting types are used and the chart
            // becomes the child of mapContainer.
            chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();


            // 
            // 选择统计柱状图
            // 
            chart.BackColor = System.Drawing.Color.Transparent;

            chartArea1.Name = "ChartArea1";
            chart.ChartAreas.Add(chartArea1);
            chart.Cursor = System.Windows.Forms.Cursors.Hand;
            legend1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend1.Enabled = false;
            legend1.Name = "Legend1";
            chart.Legends.Add(legend1);
            chart.Name = "chart1";
            chart.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Bright;
            series1.ChartArea = "ChartArea1";
            // Each bar shows its count as a label, which is why loadChart can hide the Y axis.
            series1.IsValueShownAsLabel = true;
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            chart.Series.Add(series1);
            chart.Size = new System.Drawing.Size(307, 159);
            chart.TabIndex = 69;
            chart.Text = "chart1";
            chart.Visible = false;
            // A click on a bar opens the student list for that bar; see chart1_MouseDown.
            chart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseDown);

            mapContainer.Child = chart;

            // Both data layers use the application folder for their databases, and the tables are
            // created before getExerContent deletes from them or the result queries read them.
            CardInfoDAL.dbPath = AppDomain.CurrentDomain.BaseDirectory;
            CourseInfoDAL.dbPath = AppDomain.CurrentDomain.BaseDirectory;
            CardInfoDAL.InitTable();
            CardInfoDAL.InitResultTable();
            CardInfoDAL.InitExamInfoTable();
            // With no class configured the teacher is asked to choose one; cancelling only shows a
            // warning and construction goes on, so the class may still be empty, which
            // btnStart_Click checks again.
            if (string.IsNullOrEmpty(bbtPublic.bbtConfig.classId))                
            {
                SelectClass sl = new SelectClass();
                bool? dialogresult = sl.ShowDialog();
                if (!(dialogresult == true))
                {
                    Alert.Show("请先设置班级！");
                }
            }
            if (!string.IsNullOrEmpty(bbtPublic.bbtConfig.className))
                txClass.Text = bbtPublic.bbtConfig.className;
            else
                txClass.Text = "未设置班级";

            // KthdPublic carries the class for the device code; txSetClass_MouseLeftButtonUp
            // updates it again on a class change.
            KthdPublic.classId = bbtPublic.bbtConfig.classId;
            KthdPublic.className = bbtPublic.bbtConfig.className;

            // Course data comes from the logged-in course record; each of these keys must be
            // present, since ToString is called on the lookup result.
            examModel.articleId = bbtPublic.LoginInfo.CourseInfo["articleId"].ToString();
            examModel.articleName = bbtPublic.LoginInfo.CourseInfo["articleName"].ToString();
            examModel.classId = KthdPublic.classId;
            examModel.className = KthdPublic.className;
            examModel.courseId = bbtPublic.LoginInfo.CourseInfo["courseId"].ToString();
            examModel.courseName = bbtPublic.LoginInfo.CourseInfo["courseName"].ToString();
            examModel.examFrom = "0"; //来源固定为教学
            examModel.examName = "课堂练习";
            examModel.userAccount = bbtPublic.LoginInfo.UserId;
            examModel.userName = bbtPublic.LoginInfo.UserName;
            // The loading window and detection worker are reused: Window_Loaded and a click on the
            // device status both run the worker and show this window modally until the completion
            // handler hides it.
            loading = new WinLoading("加载设备");
            LoadDeviceWorker = new BackgroundWorker();
            LoadDeviceWorker.DoWork += LoadDeviceWorker_DoWork;
            LoadDeviceWorker.RunWorkerCompleted += LoadDeviceWorker_RunWorkerCompleted;
        }
        WinLoading loading;
        /// <summary>
        /// Dragging the title grid moves the window.
        /// </summary>
        private void grdTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Releases the answer devices before the window closes.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            KthdPublic.ReleaseDevices();
            this.Close();
        }

        /// <summary>
        /// O_array comes first: with no exercises the window closes at once, otherwise the first
        /// exercise is shown and then students and devices are loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //1 加载试题
            O_array = queryExerList(exerciseID);
            if (O_array == null || O_array.Count <= 0)
            {
                MsgBoxEx msg = new MsgBoxEx(2, "未获取到习题！");
                msg.Show();
                this.Close();
                return;
            }
            selectIndex = 0;

            // The label shows the one-based position, e.g. index 0 of 4 exercises reads 第 1 题 共 4
            // 题; Next is enabled only when there is more than one exercise.
            txExerciseInfo.Text = "第 " + (selectIndex + 1).ToString() + " 题  共 " + O_array.Count.ToString() + " 题";
            btnPrevious.IsEnabled = false;
            if (O_array.Count > 1)
                btnNext.IsEnabled = true;
            else
                btnNext.IsEnabled = false;

            getExerContent();


            // Students are loaded for examModel.classId; an empty class closes the window,
            // otherwise the count goes to txTotalNum and ShowExamModel gets a copy.
            ClassroomQuiz.Command.CommonClass.StudentList = ClassroomQuiz.Command.CommonClass.Get_Student(examModel.classId);
            if (ClassroomQuiz.Command.CommonClass.StudentList == null || ClassroomQuiz.Command.CommonClass.StudentList.Count <= 0)
            {
                MsgBoxEx msg = new MsgBoxEx(2, "当前班级还没有学生，请先绑定学生信息！");
                msg.Show();
                this.Close();
            }
            else
            {
                txTotalNum.Text = ClassroomQuiz.Command.CommonClass.StudentList.Count.ToString();
                // GetRange(0, Count) gives ShowExamModel its own list holding the same students,
                // so later clears of the CommonClass lists do not empty it.
                ShowExamModel.StudentList = ClassroomQuiz.Command.CommonClass.StudentList.GetRange(0, ClassroomQuiz.Command.CommonClass.StudentList.Count);
                ShowExamModel.QuizStudent.Clear();
                ShowExamModel.NoStudentList.Clear();
                LoadDeviceWorker.RunWorkerAsync();
                // Detection runs on the worker thread while the loading window blocks input; the
                // completed handler hides it.
                loading.ShowDialog();
                IsStart = false;
            }

        }
        /// <summary>
        /// 加载设备操作
        /// </summary>
        private void LoadDeviceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread so device initialisation does not freeze the window; the
            // outcome is read afterwards from KthdPublic.deviceType.
            KthdPublic.InitCardDevice();
           
        }
        /// <summary>
        /// Runs on the UI thread after detection, hides the loading window and shows the status;
        /// the red text invites a click, which reruns detection through
        /// txDeviceStatus_MouseLeftButtonUp.
        /// </summary>
        private void LoadDeviceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loading.Hide();
            if (KthdPublic.deviceType.Equals("none"))
            {
                txDeviceStatus.Text = "未检测到设备，点击重试";
                txDeviceStatus.Foreground = Brushes.Red;
                devConn = false;
            }
            else
            {
                devConn = true;
                txDeviceStatus.Text = "设备连接正常";
                txDeviceStatus.Foreground = new SolidColorBrush(Color.FromRgb(79, 187, 255));
            }
        }

        /// <summary>
        /// 获取小测上传的试题
        /// </summary>
        private JArray queryExerList(string exerID)
        {
            // Posts to the listing URL with the exam id as a query parameter and expects JSON with
            // a code and a result array.
            ServerHelper helper = new ServerHelper();

            Json bbtJosnHelper = new Json();
            string responStr = helper.PostDataForKthd(ServerConfig.SERVER_listExer_URL + "?examId=" + exerID);
            // An empty reply, the reply "01", or any code other than "200" all give null;
            // Window_Loaded then tells the teacher and closes the window.
            if (string.IsNullOrEmpty(responStr))
            {
                return null;
            }
            else if (responStr == "01")
            {
                return null;
            }
            else
            {
                JObject jbobj = JObject.Parse(responStr);
                string unsucBBT = jbobj["code"].ToString();

                // Only a code of "200", ignoring surrounding spaces, yields the result array.
                if ("200".Equals(unsucBBT.Trim()))
                {
                    JArray array = (JArray)jbobj["result"];
                    return array;
                }
                return null;
            }

     }

    /// <summary>
    /// Shows the exercise at selectIndex: sets obj, exerAnswer and ExerType, renders the question
    /// and options into webContent, and deletes stored card records and results under this
    /// exercise's id.
    /// </summary>
    private void getExerContent()
        {
            obj = O_array[selectIndex] as JObject;
            exerAnswer = obj["exerAnswer"].ToString();

            ExerType = obj["exerType"].ToString();

            // Type "3" is true/false: answer A is shown as 对 and any other answer as 错, e.g. "B"
            // becomes 错.
            if (ExerType == "3")
            {
                if (exerAnswer == "A")
                    exerAnswer = "对";
                else
                    exerAnswer = "错";
            }
            txRightAnswer.Text = exerAnswer;
            txRightAnswer.Visibility = Visibility.Hidden;
            
            StringBuilder str = new StringBuilder();

            str.Append("<html><head><meta http-equiv='content-type' Content='text/html; charset=utf-8'/></head>");
            // Content is HTML-encoded before newlines become </br>, so text from the server cannot
            // add markup while its line breaks still show.
            str.Append("</br></br></br><font size='25' font-family='微软雅黑'>" + (selectIndex + 1) + ".&nbsp;&nbsp;" + System.Net.WebUtility.HtmlEncode(obj["exerContent"].ToString()).Replace("\n", "</br>") + "</font></br></br></br>");
            JArray optionArray = (JArray)obj["optionList"];
            foreach (JToken var in optionArray)
            {
                JObject vaobj = (JObject)var;
                // For type "3" the option named A, in any letter case, gets a √ and every other
                // option a ×; other types show the option name and its value.
                if ("3".Equals(ExerType))
                {
                    if ("A".Equals(vaobj["optionName"].ToString().ToUpper()))
                    {
                        str.Append("<font size='25'  font-family='微软雅黑'>&nbsp;√. " + System.Net.WebUtility.HtmlEncode(vaobj["optionValue"].ToString()) + "</font></br>");
                    }
                    else
                    {
                        str.Append("<font size='25'  font-family='微软雅黑'>&nbsp;×. " + System.Net.WebUtility.HtmlEncode(vaobj["optionValue"].ToString()) + "</font></br>");
                    }
                }
                else
                {
                    str.Append("<font size='25'  font-family='微软雅黑'>&nbsp;" + System.Net.WebUtility.HtmlEncode(vaobj["optionName"].ToString()) + ". " + System.Net.WebUtility.HtmlEncode(vaobj["optionValue"].ToString()).Replace("\n", "</br>") + "</font></br>");
                }
            }
            str.Append("</html>");
            // The page is built in memory and loaded as a string, so no file or URL is involved.
            this.webContent.NavigateToString(str.ToString());
            
            // Stored answers and results for this exercise id are removed each time it is shown,
            // including after Previous and Next.
            CardInfoDAL.Delete(obj["exerId"].ToString());
            CardInfoDAL.Delete_Result(obj["exerId"].ToString());
        }

        /// <summary>
        /// Toggles the answer between shown and hidden, using the label text as the state.
        /// </summary>
        private void txShowAnswer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (txShowAnswer.Text == "显示答案")
            {
                txShowAnswer.Text = "隐藏答案";
                txRightAnswer.Visibility = Visibility.Visible;
            }
            else
            {
                txShowAnswer.Text = "显示答案";
                txRightAnswer.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Start is refused while a quiz runs and when no device was detected; otherwise it
        /// confirms a class, reloads students, creates a new exam id, starts the polling worker and
        /// the device test, and records the start in examModel.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (IsStart)
            {
                MsgBoxEx msg = new MsgBoxEx(2, "答题正在进行，请结束答题后再试");
                msg.Show();
                return;
            }
            else if (KthdPublic.deviceType.Equals("none"))
            {
                // No device: the status turns red and nothing starts; a click on the status text
                // reruns detection.
                txDeviceStatus.Text = "未检测到设备，点击重试";
                txDeviceStatus.Foreground = Brushes.Red;
                devConn = false;
            }
            else
            {
                devConn = true;
                txDeviceStatus.Text = "设备连接正常";
                txDeviceStatus.Foreground = new SolidColorBrush(Color.FromRgb(79, 187, 255));
                // Unlike the constructor, cancelling class selection here aborts the start.
                if (string.IsNullOrEmpty(KthdPublic.classId))                
                {
                    SelectClass sl = new SelectClass();
                    bool? dialogresult = sl.ShowDialog();
                    if (!(dialogresult == true))
                    {
                        Alert.Show("请先设置班级！");
                        return;
                    }
                }               
                if (devConn)
                {
                    // One question per test: Qcount of 1 here pairs with loadChart(1) at End.
                    TotalNum = 1;
                    TeachTest.Qcount = TotalNum;

                    Command.CommonClass.StudentList = Command.CommonClass.Get_Student(examModel.classId);
                    Command.CommonClass.QuizStudent.Clear();
                    Command.CommonClass.NoStudentList.Clear();

                    Command.ShowExamModel.StudentList = Command.CommonClass.StudentList.GetRange(0, Command.CommonClass.StudentList.Count);
                    Command.ShowExamModel.QuizStudent.Clear();
                    Command.ShowExamModel.NoStudentList.Clear();                   

                    // A GUID with hyphens removed gives a 32-character hex exam id; the answer
                    // lists and chart results are read back by it.
                    KthdPublic.examId = System.Guid.NewGuid().ToString().Replace("-", "");

                    // The worker starts before IsStart is set, but its completion handler runs on
                    // the UI thread only after this handler returns, by which time IsStart is true
                    // and the loop continues.
                    testWorker = new System.ComponentModel.BackgroundWorker();
                    testWorker.WorkerSupportsCancellation = true;
                    testWorker.DoWork += new DoWorkEventHandler(testWorker_DoWork);
                    testWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(testWorker_RunWorkerCompleted);                    
                    testWorker.RunWorkerAsync();
                    // ExerType must parse as an integer; otherwise int.Parse throws before IsStart
                    // is set, and the polling worker runs only once.
                    TeachTest.StartTest(KthdPublic.examId, int.Parse(ExerType));

                    IsStart = true;
                    btnStart.IsEnabled = false;
                    btnEnd.IsEnabled = true;                    

                    examModel.examId = KthdPublic.examId;
                    // startTime is read from KthdPublic after StartTest; examValue holds the
                    // correct answer, e.g. 对 for a type "3" exercise whose answer is A.
                    examModel.startTime = KthdPublic.startTime;
                    examModel.examType = "0";                    
                    examModel.examValue = exerAnswer;
                }
                else
                {
                    MsgBoxEx msg = new MsgBoxEx(2, "设备未连接!");
                    msg.Show();
                }
            }
        }

       
        /// <summary>
        /// Only waits 100 ms, setting the pause between count refreshes; it does not read
        /// CancellationPending, and its Result is the argument passed to RunWorkerAsync, which is
        /// none here.
        /// </summary>
        private void testWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = e.Argument;
            Thread.Sleep(100);
        }
        /// <summary>
        /// Runs on the UI thread after each pause: reads the stored answer total, updates the three
        /// counts, then restarts the worker while IsStart is true, so refreshes go on until End
        /// clears it.
        /// </summary>
        private void testWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            int num = CardInfoDAL.getQTotal();

            txTotalNum.Text = ClassroomQuiz.Command.CommonClass.StudentList.Count.ToString();
            txAnsweredNum.Text = num.ToString();
            // Unanswered is class size minus the class's answers stored so far, e.g. 40 students
            // with 27 answers shows 13.
            txRestNum.Text = (ClassroomQuiz.Command.CommonClass.StudentList.Count - num).ToString();

            if (IsStart)
            {
                testWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Stops the device test, rebuilds the unanswered and answered lists for this exam id,
        /// copies them to ShowExamModel, draws the chart for question 1 and submits on a separate
        /// worker; an exception anywhere is caught and ends the handler, skipping the steps after
        /// it.
        /// </summary>
        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                
                // StopTest gets bbtConfig.classId while Start checked KthdPublic.classId; the
                // constructor and txSetClass_MouseLeftButtonUp copy the first into the second.
                TeachTest.StopTest(bbtPublic.bbtConfig.classId);                
                IsStart = false;
                btnEnd.IsEnabled = false;
                btnStart.IsEnabled = true;

                Command.CommonClass.QuizStudent.Clear();
                Command.CommonClass.NoStudentList.Clear();

                loadWdrs();
                loadYdrs();

                // Shallow copies give ShowExamModel separate lists of the same students,
                // unaffected when the CommonClass lists are cleared at the next Start.
                Command.ShowExamModel.StudentList = Command.CommonClass.StudentList.GetRange(0, Command.CommonClass.StudentList.Count);
                Command.ShowExamModel.QuizStudent = Command.CommonClass.QuizStudent.GetRange(0, Command.CommonClass.QuizStudent.Count);
                Command.ShowExamModel.NoStudentList = Command.CommonClass.NoStudentList.GetRange(0, Command.CommonClass.NoStudentList.Count);

                loadChart(1);
                chartGrid.Visibility = Visibility.Visible;

                //停止线程、提交完成情况
                testWorker.CancelAsync();
                // The polling loop ends because IsStart is now false; CancelAsync only raises a
                // flag the worker does not read.
                testWorker.Dispose();

                // endTime is read from KthdPublic after StopTest and is set before SubmitWorker
                // reads examModel.
                examModel.endTime = KthdPublic.endTime;

                BackgroundWorker SubmitWorker = new BackgroundWorker();
                SubmitWorker.WorkerSupportsCancellation = true;
                SubmitWorker.DoWork += new DoWorkEventHandler(SubmitWorker_DoWork);
                // Submission runs off the UI thread with no completion handler, so the window does
                // not learn its outcome.
                SubmitWorker.RunWorkerAsync();
            }
            catch { }
        }


        /// <summary>
        /// 加载未答人数
        /// </summary>
        private void loadWdrs()
        {
            // A student counts as unanswered when no stored card record for the current exam id
            // has the same cardId; each student scans the whole record list, e.g. 40 students and
            // 30 records take up to 1200 comparisons.
            Command.CommonClass.NoStudentList.Clear();
            List<CardInfo> lstcardinfo = CardInfoDAL.getValueList(KthdPublic.examId);
            foreach (StudentModel model in Command.CommonClass.StudentList)
            {
                bool bolIsExist = false;
                foreach (CardInfo info in lstcardinfo)
                {
                    if (info.cardId.Equals(model.cardId))
                    {
                        bolIsExist = true;
                        break;
                    }
                }

                if (!bolIsExist)
                {
                    Command.CommonClass.NoStudentList.Add(model);
                }
            }
        }

        /// <summary>
        /// 已答人数
        /// </summary>
        private void loadYdrs()
        {
            // Cleared first so the list holds only this exam's answers; with no records it stays
            // empty, and loadWdrs has then put every student in the unanswered list.
            CommonClass.QuizStudent.Clear();

            List<CardInfo> lstcardinfo = CardInfoDAL.getValueList(KthdPublic.examId);
            if (lstcardinfo == null || lstcardinfo.Count <= 0)
            {
                return;
            }

            foreach (StudentModel model in Command.CommonClass.StudentList)
            {

                // The first record with a matching cardId wins, so a student is added once even if
                // the card sent several records; its q1 value is copied into the student's
                // examValue.
                foreach (CardInfo info in lstcardinfo)
                {
                    if (model.cardId.Equals(info.cardId))
                    {
                        model.examValue = info.q1;
                        Command.CommonClass.QuizStudent.Add(model);
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// Created in the constructor and run again on each click on the device status.
        /// </summary>
        private BackgroundWorker LoadDeviceWorker;
        /// <summary>
        /// Runs on a pool thread; sends the exercise record for the current exercise id and then
        /// the quiz record, both built from examModel.
        /// </summary>
        private void SubmitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            CommonClass.Submit_ExerRecord(examModel, obj["exerId"].ToString());
            CommonClass.Submit_Quiz(examModel);
        }

        /// <summary>
        /// 点击柱状图显示学生名单
        /// </summary>
        private void chart1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only clicks on a bar go on; clicks on axes, grid lines or empty space return. The
            // bar's axis label and the exam id choose the student list that opens.
            System.Windows.Forms.DataVisualization.Charting.HitTestResult result = chart.HitTest(e.X, e.Y);
            string stringType = "";
            switch (result.ChartElementType)
            {
                case System.Windows.Forms.DataVisualization.Charting.ChartElementType.DataPoint:
                    DataPoint dp = (DataPoint)result.Object;
                    stringType = dp.AxisLabel;
                    break;
                default:
                    return;
            }
            FormStudentList dataform = new FormStudentList(1, stringType, KthdPublic.examId);
            dataform.Owner = this;
            dataform.ShowDialog();
           
        }

        /// <summary>
        /// Fills the single series with one bar per stored result row for question qNum of this
        /// exam id, with qValue as the X value and qTotal as the height, then colours the bars and
        /// styles the axes.
        /// </summary>
        private void loadChart(int qNum)
        {
            chart.Series[0].Points.Clear();

            List<QResult> lstcardinfo = CardInfoDAL.getResult(KthdPublic.examId);
            foreach (QResult result in lstcardinfo)
            {
                if (result.qNo == qNum)
                {
                    chart.Series[0].Points.AddXY(result.qValue, result.qTotal);
                }
            }
            int index = 0;
            // index is raised before use, so the first bar takes arr_FCColors[1] and entry 0 is
            // skipped; e.g. three bars use entries 1, 2 and 3.
            foreach (DataPoint point in chart.Series[0].Points)
            {
                index++;
                point.Color = System.Drawing.ColorTranslator.FromHtml("#" + ColorHelper.arr_FCColors[index]);
            }


            Int16 i = 0;
            // The X axis is shown with white grid lines; the Y axis is hidden, since each bar
            // already carries its count as a label.
            chart.ChartAreas[0].AxisX.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.True;

            chart.ChartAreas[i].AxisX.MajorGrid.LineColor = System.Drawing.Color.White;
            chart.ChartAreas[i].AxisX.MajorGrid.Interval = 50;
            chart.ChartAreas[i].AxisX.MinorGrid.LineColor = System.Drawing.Color.White;
            chart.ChartAreas[i].AxisX.MinorGrid.Interval = 50;


            chart.ChartAreas[i].AxisY.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chart.ChartAreas[i].AxisY.MajorGrid.Interval = 50;
            chart.ChartAreas[i].AxisY.MinorGrid.Interval = 50;

        }

        /// <summary>
        /// Changes the class: on OK the new class goes to the label, KthdPublic and examModel, and
        /// the student list and total are reloaded; a cancelled dialog changes nothing.
        /// </summary>
        private void txSetClass_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SelectClass sl = new SelectClass();
            bool? dialogresult = sl.ShowDialog();
            if (dialogresult == true)
            {
                txClass.Text = bbtPublic.bbtConfig.className;
                KthdPublic.classId = bbtPublic.bbtConfig.classId;
                KthdPublic.className = bbtPublic.bbtConfig.className;

                examModel.classId = KthdPublic.classId;
                examModel.className = KthdPublic.className;

                Command.CommonClass.StudentList = Command.CommonClass.Get_Student(examModel.classId);
                txTotalNum.Text = ClassroomQuiz.Command.CommonClass.StudentList.Count.ToString();
                ShowExamModel.StudentList = Command.CommonClass.StudentList.GetRange(0, Command.CommonClass.StudentList.Count);
            }
        }

        /// <summary>
        /// Reruns device detection with the same worker and loading window as Window_Loaded.
        /// </summary>
        private void txDeviceStatus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {            
            LoadDeviceWorker.RunWorkerAsync();
            loading.ShowDialog();
        }

        /// <summary>
        /// Moves back one exercise when no quiz runs: resets the answer display, hides the chart
        /// and zeroes the counts, then reloads students and shows the new exercise. Previous is
        /// disabled at index 0, so selectIndex stays at zero or above.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (IsStart)
            {
                MsgBoxEx msg = new MsgBoxEx(2, "答题正在进行，请结束答题后再翻页");
                msg.Show();
                return;
            }
            else
            {
                txRightAnswer.Visibility = Visibility.Hidden;
                txShowAnswer.Text = "显示答案";
                chartGrid.Visibility = Visibility.Hidden;
                txAnsweredNum.Text = "0";
                txRestNum.Text = "0";
                btnNext.IsEnabled = true;
                
                selectIndex--;
                txExerciseInfo.Text = "第 " + (selectIndex + 1).ToString() + " 题  共 " + O_array.Count.ToString() + " 题";

                if (selectIndex == 0)
                    btnPrevious.IsEnabled = false;

                Command.CommonClass.StudentList = Command.CommonClass.Get_Student(examModel.classId);
                ShowExamModel.StudentList = Command.CommonClass.StudentList.GetRange(0, Command.CommonClass.StudentList.Count);
                ShowExamModel.QuizStudent.Clear();
                ShowExamModel.NoStudentList.Clear();

                getExerContent();
            }
        }

        /// <summary>
        /// Mirror of btnPrevious_Click; e.g. with 5 exercises, Next from index 3 gives index 4,
        /// shows 第 5 题 共 5 题 and disables Next.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (IsStart)
            {
                MsgBoxEx msg = new MsgBoxEx(2, "答题正在进行，请结束答题后再翻页");
                msg.Show();
                return;
            }
            else
            {
                txRightAnswer.Visibility = Visibility.Hidden;
                txShowAnswer.Text = "显示答案";
                chartGrid.Visibility = Visibility.Hidden;
                txAnsweredNum.Text = "0";
                txRestNum.Text = "0";
                btnPrevious.IsEnabled = true;
                

                selectIndex++;
                txExerciseInfo.Text = "第 " + (selectIndex + 1).ToString() + " 题  共 " + O_array.Count.ToString() + " 题";

                if (selectIndex == O_array.Count - 1)
                    btnNext.IsEnabled = false;

                // Students are reloaded so examValue and the shared lists start fresh for the
                // newly shown exercise.
                Command.CommonClass.StudentList = Command.CommonClass.Get_Student(examModel.classId);
                ShowExamModel.StudentList = Command.CommonClass.StudentList.GetRange(0, Command.CommonClass.StudentList.Count);
                ShowExamModel.QuizStudent.Clear();
                ShowExamModel.NoStudentList.Clear();

                getExerContent();
            }
        }

        /// <summary>
        /// 打开全部名单
        /// </summary>
        private void txTotalNum_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each list dialog is modal and owned by this window; the string passed in picks the
            // list, with "yd" and "wd" used below.
            FormStudentList dataform = new FormStudentList("");
            dataform.Owner = this;
            dataform.ShowDialog();
        }

        /// <summary>
        /// 打开已答名单
        /// </summary>
        private void txAnsweredNum_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FormStudentList dataform = new FormStudentList("yd");
            dataform.Owner = this;
            dataform.ShowDialog();
        }

        /// <summary>
        /// 打开未答名单
        /// </summary>
        private void txRestNum_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FormStudentList dataform = new FormStudentList("wd");
            dataform.Owner = this;
            dataform.ShowDialog();
        }



    }
}
