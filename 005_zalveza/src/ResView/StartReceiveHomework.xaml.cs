using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using AnswerCard.DAL;
using ClassroomQuiz.Command;
using ClassroomQuiz.kthd;

namespace zalveza.ResView
{
    /// <summary>
    /// Receives the homework of the class that PrepareReceiveHomework identified by its submit code:
    /// each student hands in by keying the code on the answer card. The end uploads the record of
    /// the collection again, now with every student who handed in.
    /// </summary>
    public partial class StartReceiveHomework : Window
    {
        private ExamMainModel examModel;
        private List<StudentModel> students;
        private DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public StartReceiveHomework()
        {
            InitializeComponent();
        }

        /// <summary>Goes on collecting under the session of PrepareReceiveHomework.</summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            examModel = TeachTest.prepareWork.examModel;
            students = CommonClass.Get_Student(examModel.classId);
            txClass.Text = examModel.className;
            TeachTest.StartTest(examModel.examId, 2);
            timer.Tick += (s, a) => ShowHandedIn();
            timer.Start();
            ShowHandedIn();
        }

        /// <summary>The students of the class whose card keyed the code (the last report of each
        /// card: the finished sessions' ones, then the running one's), with the time they did.</summary>
        private List<StudentModel> ShowHandedIn()
        {
            List<CardInfo> cards = CardInfoDAL.getValueList(examModel.examId);
            cards.AddRange(CardInfoDAL.getTmpValueList(examModel.examId));
            List<StudentModel> handedIn = new List<StudentModel>();
            lstStudent.Items.Clear();
            foreach (StudentModel s in students)
            {
                CardInfo card = cards.FindLast(c => c.cardId == s.cardId && c.q1.Replace(" ", "").ToUpper() == examModel.examValue);
                if (card == null)
                    continue;
                s.examValue = examModel.examValue;
                s.examId = examModel.examId;
                s.startTime = examModel.startTime;
                s.endTime = card.upTime;
                handedIn.Add(s);
                lstStudent.Items.Add((string.IsNullOrEmpty(s.userName) ? s.userAccount : s.userName) + "  " + card.upTime);
            }
            txCount.Text = "已交 " + handedIn.Count + " 人，共 " + students.Count + " 人";
            return handedIn;
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            TeachTest.StopTest(examModel.classId);
            ShowExamModel.StudentList = students;
            ShowExamModel.QuizStudent = ShowHandedIn();
            ShowExamModel.NoStudentList = students.FindAll(s => !ShowExamModel.QuizStudent.Contains(s));
            examModel.endTime = KthdPublic.endTime;
            CommonClass.Submit_Quiz(examModel);
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            timer.Stop();
            KthdPublic.ReleaseDevices();
        }
    }
}
