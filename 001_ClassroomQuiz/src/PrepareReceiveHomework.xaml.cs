/*
 * Runs the homework-collection window. A background worker starts the card device behind a modal
 * loading window. If a supported device is found, a random commit code is shown and a collection
 * session is started through TeachTest, with this window registered as its prepareWork.
 * GetCommitCardID then scans the collected card values for one whose answer equals the code and
 * resolves that card's class from the server. It then splits the class roster into answered and
 * unanswered students, submits the exam model in the background and closes with DialogResult true.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ClassroomQuiz.kthd;
using zalveza;
using zalveza.mycontrol;
using ClassroomQuiz.Command;
using System.ComponentModel;
using AnswerCard.DAL;
using bbtPublic;

namespace ClassroomQuiz
{
    /// <summary>
    /// PrepareReceiveHomework.xaml 的交互逻辑
    /// </summary>
    public partial class PrepareReceiveHomework : Window
    {
        /// <summary>
        /// 启动设备
        /// </summary>
        private BackgroundWorker LoadDeviceWorker;
        /// <summary>
        /// 等待窗体
        /// </summary>
        private WinLoading loading;

       /// <summary>
       /// The shared exam record is filled in stages: the constructor sets source and name, and the
       /// device handler sets id, type, commit code and start time. GetCommitCardID adds the class
       /// and end time before the record is submitted.
       /// </summary>
       public  ExamMainModel examModel = new ExamMainModel();

        public PrepareReceiveHomework()
        {
            InitializeComponent();
            // Both data-access classes are pointed at the application folder before the card,
            // result and exam tables are initialised.
            CardInfoDAL.dbPath = AppDomain.CurrentDomain.BaseDirectory;
            CourseInfoDAL.dbPath = AppDomain.CurrentDomain.BaseDirectory;
            CardInfoDAL.InitTable();
            CardInfoDAL.InitResultTable();
            CardInfoDAL.InitExamInfoTable();
            examModel.examFrom = "2";
            examModel.examName = "提交作业";
            txCommitCode.Text="";
            loading = new WinLoading("加载设备");
            LoadDeviceWorker = new BackgroundWorker();
            LoadDeviceWorker.DoWork += new DoWorkEventHandler(LoadDeviceWorker_DoWork);
            LoadDeviceWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoadDeviceWorker_RunWorkerCompleted);
        }



        private void grdTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBoxX.Show("提示", "确定终止收作业吗？", this);

            if (result == true)
            {
                this.Close();
                // The window closes first; then the collection flag is cleared, the session is
                // stopped and the card devices are released.
                TeachTest.IsRecieveHomework = false;
                TeachTest.stop();
                KthdPublic.ReleaseDevices();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The worker runs device start-up off the UI thread while the modal loading window
            // blocks input; the completed handler hides that window.
            LoadDeviceWorker.RunWorkerAsync();
            loading.ShowDialog();
        }

        private void LoadDeviceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            KthdPublic.InitCardDevice();
        }

        private void LoadDeviceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loading.Hide();
            // A type of "none" means no device was found, and the status text then acts as a retry
            // button.
            if (KthdPublic.deviceType.Equals("none"))
            {
                grdNormal.Visibility = Visibility.Collapsed;
                txDeviceStatus.Visibility = Visibility.Visible;
                txDeviceStatus.Text = "未检测到设备，点击重试";
                txDeviceStatus.Foreground = Brushes.Red;
            }
            else
            {
                // Only a "tb_pay" device can collect homework; any other detected device gets the
                // same retry text plus an alert.
                if (KthdPublic.deviceType != "tb_pay")
                {
                    grdNormal.Visibility = Visibility.Collapsed;
                    txDeviceStatus.Visibility = Visibility.Visible;
                    txDeviceStatus.Text = "未检测到设备，点击重试";
                    txDeviceStatus.Foreground = Brushes.Red;
                    Alert.Show("当前设备不支持收作业功能");
                }
                else
                {
                    txDeviceStatus.Visibility = Visibility.Collapsed;
                    grdNormal.Visibility = Visibility.Visible;
                    // A single call yields one three-letter code such as "BDF".
                    string commitCode = this.GenerateRandom(1);
                    txCommitCode.Text = commitCode;
                    // A new GUID without hyphens (32 hex characters) identifies this session in
                    // both KthdPublic and the exam model.
                    KthdPublic.examId = Guid.NewGuid().ToString().Replace("-", "");
                    examModel.examId = KthdPublic.examId;
                    examModel.examType = "1";
                    examModel.examValue = commitCode;
                    TeachTest.prepareWork = this;
                    TeachTest.IsRecieveHomework = true;
                    TeachTest.StartTest(KthdPublic.examId, 2);//预加载班级
                    examModel.startTime = KthdPublic.startTime;
                }
            }
        }

        private void txDeviceStatus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Repeats the start-up sequence of Window_Loaded, so the completed handler decides
            // again which panel is visible.
            LoadDeviceWorker.RunWorkerAsync();
            loading.ShowDialog();
        }

        /// <summary>
        /// Builds a code from Length picks out of twenty three-letter strings. Each string holds
        /// three distinct letters from A to F in ascending order, so each pick has a 1-in-20
        /// chance. With Length 2, a result might be "ACEBDF".
        /// </summary>
        public string GenerateRandom(int Length)
        {
            List<string> relist = new List<string>();
            relist.Add("ABC");
            relist.Add("ABD");
            relist.Add("ABE");
            relist.Add("ABF");
            relist.Add("ACD");
            relist.Add("ACE");
            relist.Add("ACF");
            relist.Add("ADE");
            relist.Add("ADF");
            relist.Add("AEF");
            relist.Add("BCD");
            relist.Add("BCE");
            relist.Add("BCF");
            relist.Add("BDE");
            relist.Add("BDF");
            relist.Add("BEF");
            relist.Add("CDE");
            relist.Add("CDF");
            relist.Add("CEF");
            relist.Add("DEF");
            StringBuilder newRandom = new StringBuilder(3);
            Random rd = new Random();
            for (int i = 0; i < Length; i++)
            {
                int index = rd.Next(20);
                newRandom.Append(relist[index]);
            }
            return newRandom.ToString();
        }

        /// <summary>
        /// Looks for the submission that carries the commit code. The first temporary value whose
        /// q1, after trimming, removing spaces and uppercasing, equals examModel.examValue ends the
        /// search, whether or not its class lookup succeeds; " a bc" matches "ABC". Nothing happens
        /// if the list is null or empty.
        /// </summary>
        public void GetCommitCardID()
        {
            List<CardInfo> valueList = CardInfoDAL.getTmpValueList(KthdPublic.examId);
            if (valueList == null || valueList.Count<=0)
            {
                return;
            }
            foreach (var item in valueList)
            {
                if (item.q1.Trim().Replace(" ", "").ToUpper() == examModel.examValue)
                {
                    // The submitting card identifies the class; if the lookup fails, the session
                    // keeps running.
                    bool isTrue = GetGradeClassInfo(item.cardId);
                    if (isTrue)
                    {
                        examModel.classId = KthdPublic.classId;//班级id
                        examModel.className = KthdPublic.className;//班级名称
                        // Class id and name come from KthdPublic, which GetGradeClassInfo has just
                        // filled, and the roster is reloaded for that class.
                        CommonClass.StudentList = CommonClass.Get_Student(examModel.classId);

                        //停止检测
                        TeachTest.StopTest("");

                        examModel.endTime = KthdPublic.endTime;
                        CommonClass.QuizStudent.Clear();
                        CommonClass.NoStudentList.Clear();
                        // loadWdrs and loadYdrs each clear their own list first, so the earlier
                        // Clear calls and the order between the two do not change the result.
                        this.loadWdrs();
                        this.loadYdrs();
                        // GetRange(0, Count) gives ShowExamModel shallow copies of the three
                        // lists. Later clears of the shared lists leave these copies intact, but
                        // the student objects inside are the same.
                        ShowExamModel.StudentList = CommonClass.StudentList.GetRange(0, CommonClass.StudentList.Count);
                        ShowExamModel.QuizStudent = CommonClass.QuizStudent.GetRange(0, CommonClass.QuizStudent.Count);
                        ShowExamModel.NoStudentList = CommonClass.NoStudentList.GetRange(0, CommonClass.NoStudentList.Count);
                        //修改答题卡号的提交时间
                        foreach (var i in CommonClass.QuizStudent)
                        {
                            // Card ids are left-padded with zeros to 10 characters, and so is the
                            // submitted card's id for the match, e.g. "12345" becomes "0000012345". This
                            // changes the shared student objects. Entries after the match stay unpadded.
                            while (i.cardId.Length < 10)
                            {
                                i.cardId = "0" + i.cardId;
                            }
                            if (i.cardId == item.cardId.PadLeft(10, '0'))
                            {
                                i.examId = KthdPublic.examId;
                                i.startTime = KthdPublic.startTime;
                                i.endTime = item.upTime;

                                break;
                            }
                        }

                        // The submission runs on its own worker whose result is not observed, so
                        // the window closes without waiting for it.
                        BackgroundWorker SubmitWorker = new BackgroundWorker();
                        SubmitWorker.WorkerSupportsCancellation = true;
                        SubmitWorker.DoWork += new DoWorkEventHandler(SubmitWorker_DoWork);
                        SubmitWorker.RunWorkerAsync();

                        // Dispatcher.Invoke runs the close on the window's thread, so this method
                        // can be called from another thread. DialogResult true is what the
                        // opener's ShowDialog returns.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.DialogResult = true;
                            this.Close();
                        }));
                        TeachTest.IsRecieveHomework = false;

                    }

                    break;

                }

            }
        }

        /// <summary>
        /// Asks the server which student owns the card. A raw "01" reply or a state other than "0"
        /// returns false. On state "0", the class id and the combined name are written to
        /// config.ini under KTHD and into KthdPublic, together with the grade code and name. The
        /// combined name joins grade and class, so "G3" and "C2" give "G3C2". Any exception,
        /// whether from the request or from missing JSON keys, is logged to a file named by the
        /// day's date and returns false.
        /// </summary>
        private bool GetGradeClassInfo(string cardid)
        {

            try
            {
                ServerHelper serverHelper = new ServerHelper();
                string postData = "?appId=" + BBTPublic.APPID;
                postData += "&icCard=" + cardid;
                string resutlt = serverHelper.PostData(ServerConfig.SERVER_GET_STUDENT_INFO_BY_CARD + postData);
                if (resutlt == "01")
                {
                    return false;
                }
                else
                {
                    JObject jsData = JObject.Parse(resutlt);
                    string state = jsData["state"].ToString();
                    if ("0".Equals(state.Trim()))
                    {
                        JObject res = (JObject)jsData["result"];

                        INIHelper iniHelp = new INIHelper(System.Environment.CurrentDirectory + "\\config.ini");
                        iniHelp.IniWriteValue("KTHD", "CLASSID", res["classId"].ToString());
                        iniHelp.IniWriteValue("KTHD", "CLASSNAME", res["gradeName"].ToString() + res["className"].ToString());
                        KthdPublic.classId = res["classId"].ToString();
                        KthdPublic.className = res["gradeName"].ToString() + res["className"].ToString();
                        KthdPublic.gradeId = res["gradeCode"].ToString();
                        KthdPublic.gradeName = res["gradeName"].ToString();
                        return true;
                    }

                }
            }
            catch (Exception e)
            {

                LogText logText = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                logText.ErrWriter(e);
            }

            return false;
        }

        private void SubmitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the submit worker's thread with the fully populated examModel.
            CommonClass.Submit_Quiz(examModel);
        }

        #region 计算未答却日生
        /// <summary>
        /// Adds to NoStudentList each roster student whose card id has no exact match among the
        /// exam's stored values; an empty value list marks the whole class as unanswered.
        /// </summary>
        private void loadWdrs()
        {
            CommonClass.NoStudentList.Clear();
            List<CardInfo> valueList = CardInfoDAL.getValueList(KthdPublic.examId);
            int ydrs = 0;
            foreach (var item in CommonClass.StudentList)
            {
                bool answered = false;
                foreach (var i in valueList)
                {
                    if (i.cardId.Equals(item.cardId))
                    {
                        answered = true;
                        break;
                    }
                }
                if (!answered)
                {
                    ydrs++;
                    CommonClass.NoStudentList.Add(item);
                }
            }
        }
        #endregion


        #region 计算已答却日生
        /// <summary>
        /// Adds to QuizStudent each roster student with an exact card-id match and copies that
        /// value's q1 into the student's examValue. The first match per student wins and roster
        /// order is kept; null or empty values leave the list empty.
        /// </summary>
        private void loadYdrs()
        {
            CommonClass.QuizStudent.Clear();
            List<CardInfo> valueList = CardInfoDAL.getValueList(KthdPublic.examId);
            if (valueList == null||valueList.Count<=0)
            {
                return;
            }
            int ydrs = 0;
            foreach (var item in CommonClass.StudentList)
            {
                foreach (var i in valueList)
                {
                    if (item.cardId.Equals(i.cardId))
                    {
                        ydrs++;
                        item.examValue = i.q1;
                        CommonClass.QuizStudent.Add(item);
                        break;
                    }
                }
            }
        }

        #endregion



    }
}
