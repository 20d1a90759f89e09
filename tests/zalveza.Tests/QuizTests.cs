/*
 * Runs answer-card quiz sessions on the receiver fed from a card file and checks what CardInfoDAL
 * stores. OpenReceiver sets the card file, gives CardInfoDAL a new database folder, creates its
 * tables and opens the device; CloseReceiver releases the device and deletes the folder, so each
 * session test pairs them in try/finally. While TeachTest.StartTest runs, cards collect in a
 * temporary list that WaitForCards polls; StopTest moves them into the stored answers and
 * per-question totals. QuizServerTests reuses these helpers and sends the roster, the answers and
 * the exercise record through CommonClass to the fixture's server, then reads them back.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using AnswerCard.DAL;
using banbantong.DAL;
using bbtPublic;
using ClassroomQuiz.Command;
using ClassroomQuiz.kthd;
using Newtonsoft.Json.Linq;
using Xunit;

// The answer-card receiver stand-in is one device for the whole process (ProtocolTests polls it too).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zalveza.Tests
{
    /// <summary>
    /// The answer-card layer under the quiz windows: sessions of TeachTest on the simulated receiver
    /// (cards of QuizCards.txt) stored and read back through CardInfoDAL, and the countdown.
    /// </summary>
    public class QuizTests
    {
        /// <summary>
        /// Polls every 100 ms, at most 50 times (about 5 s), until the exam's temporary list holds
        /// n cards; on timeout it returns without error and leaves the later assertions to fail.
        /// </summary>
        internal static void WaitForCards(string examId, int n)
        {
            for (int i = 0; i < 50 && CardInfoDAL.getTmpValueList(examId).Count < n; i++)
                Thread.Sleep(100);
        }

        internal static void OpenReceiver(string cards)
        {
            Environment.SetEnvironmentVariable("SLABHIDTOUART_CARDS", cards);
            // Each call gets a new folder, so a session doesn't see rows left by earlier tests.
            CardInfoDAL.dbPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zalveza_quiz_" + Guid.NewGuid().ToString("N"))).FullName;
            CardInfoDAL.InitTable();
            CardInfoDAL.InitResultTable();
            CardInfoDAL.InitExamInfoTable();
            // Opens the device last, after the card file and database are set up.
            KthdPublic.InitCardDevice();
        }

        internal static void CloseReceiver()
        {
            // Releases the device before deleting the folder that holds the database.
            KthdPublic.ReleaseDevices();
            Directory.Delete(CardInfoDAL.dbPath, true);
        }

        [Fact]
        public void Session_StoresEachCardsAnswersAndCountsThemPerQuestion()
        {
            OpenReceiver("QuizCards.txt");
            Assert.Equal("tb_pay", KthdPublic.deviceType);
            Assert.True(KthdPublic.isSupportMulti);
            try
            {
                // Two questions per card in this session, read back as q1 and q2.
                TeachTest.Qcount = 2;
                TeachTest.StartTest("E1", 1);
                WaitForCards("E1", 3);
                // while it runs: the answers so far, none finished yet
                Assert.Equal(new[] { "A", "A", "BD" }, CardInfoDAL.getTmpValueList("E1").OrderBy(c => c.cardId).Select(c => c.q1));
                Assert.Empty(CardInfoDAL.getValueList("E1"));
                // StopTest moves the temporary answers into the stored list and sets endTime.
                TeachTest.StopTest("");
                Assert.NotEqual("", KthdPublic.endTime);
                Assert.Equal(new[] { "00000001:A:B", "00000002:A:C", "00000003:BD:" },
                    CardInfoDAL.getValueList("E1").OrderBy(c => c.cardId).Select(c => c.cardId + ":" + c.q1 + ":" + c.q2));
                // unanswered questions are not counted
                Assert.Equal(new[] { "1:A:2", "1:BD:1", "2:B:1", "2:C:1" }, CardInfoDAL.getResult("E1").Select(r => r.qNo + ":" + r.qValue + ":" + r.qTotal));
                // Records the session's times and question count, which getExamQcount reads back.
                CardInfoDAL.Insert_exam_info("E1", KthdPublic.startTime, KthdPublic.endTime, 2);
                Assert.Equal(2, CardInfoDAL.getExamQcount("E1"));

                // a session stopped without results leaves nothing behind
                TeachTest.StartTest("E2", 1);
                WaitForCards("E2", 3);
                // stop, unlike StopTest, drops the temporary answers without storing them, while
                // E1's three stored cards stay.
                TeachTest.stop();
                Assert.Empty(CardInfoDAL.getTmpValueList("E2"));
                Assert.Empty(CardInfoDAL.getValueList("E2"));
                Assert.Equal(3, CardInfoDAL.getValueList("E1").Count);

                // Delete removes the stored answers and Delete_Result removes the totals; E1 is
                // empty only after both.
                CardInfoDAL.Delete("E1");
                CardInfoDAL.Delete_Result("E1");
                Assert.Empty(CardInfoDAL.getValueList("E1"));
                Assert.Empty(CardInfoDAL.getResult("E1"));
            }
            finally
            {
                CloseReceiver();
            }
        }

        [Fact]
        public void Session_ReadsMoreCardsThanOneReadHolds()
        {
            // 70 cards make 18 frames, 1158 bytes; a line that is not a card is passed over
            string file = Path.GetTempFileName();
            // X8 gives eight-digit uppercase hex IDs, 00000001 to 00000046, each answering C to
            // question 1.
            File.WriteAllLines(file, new[] { "XYZ 01 A" }.Concat(Enumerable.Range(1, 70).Select(i => i.ToString("X8") + " 01 C")));
            OpenReceiver(file);
            try
            {
                TeachTest.StartTest("E4", 1);
                WaitForCards("E4", 70);
                // Reading goes on for another second after all 70 are in, and the assertion below
                // still finds each card exactly once.
                Thread.Sleep(1000);
                TeachTest.StopTest("");
                // All 70 IDs in order, so no card is lost between frames and none is stored twice.
                Assert.Equal(Enumerable.Range(1, 70).Select(i => i.ToString("X8") + ":C"),
                    CardInfoDAL.getValueList("E4").OrderBy(c => c.cardId).Select(c => c.cardId + ":" + c.q1));
            }
            finally
            {
                CloseReceiver();
                File.Delete(file);
            }
        }

        [Fact]
        public void ProcessCount_CountsDownToZeroInTwoDigitMinutesAndSeconds()
        {
            // 61 seconds shows as 01:01, each part two digits.
            ProcessCount count = new ProcessCount(61);
            Assert.Equal("01:01", count.GetTotalMinute() + ":" + count.GetSecond());
            // Each of the 61 ticks returns true, including the one that reaches zero; the next
            // tick returns false and TotalSecond stays 0.
            for (int i = 0; i < 61; i++)
                Assert.True(count.ProcessCountDown());
            Assert.Equal("00:00", count.GetTotalMinute() + ":" + count.GetSecond());
            Assert.False(count.ProcessCountDown());
            Assert.Equal(0, count.TotalSecond);
        }
    }

    /// <summary>
    /// CommonClass's server calls against the server replacement: the roster, the quiz record
    /// uploaded, and the history read back from it.
    /// </summary>
    [Collection("PlatformServer")]
    public class QuizServerTests
    {
        private readonly PlatformServerFixture fx;

        public QuizServerTests(PlatformServerFixture fx)
        {
            this.fx = fx;
            // Sets the static address used by the CommonClass and ServerHelper calls below.
            ServerConfig.ServerAddress = fx.Address;
        }

        /// <summary>A one-question quiz: the students' answers take the form of the right answer
        /// (CorrectAnswer: "A"), so the result page ticks them; 未答 counts the roster only.</summary>
        [Fact]
        public void OneQuestionQuiz_ResultPageTicksTheRightAnswer()
        {
            string file = Path.GetTempFileName();
            // Two roster cards answering A and B, plus card 12345678, which is not on the C0701
            // roster.
            File.WriteAllLines(file, new[] { "0A1B2C3D 01 A", "0A1B2C3E 01 B", "12345678 01 A" });
            QuizTests.OpenReceiver(file);
            try
            {
                CommonClass.StudentList = CommonClass.Get_Student("C0701");
                TeachTest.Qcount = 1;
                TeachTest.StartTest("Q2", 1);
                QuizTests.WaitForCards("Q2", 3);
                Assert.Equal(2, CardInfoDAL.getQTotal());
                TeachTest.StopTest("");
                var cards = CardInfoDAL.getValueList("Q2");
                foreach (StudentModel sm in CommonClass.StudentList)
                    sm.examValue = cards.Where(c => c.cardId == sm.cardId).Select(c => c.Answer(1)).FirstOrDefault();
                // Students with an answer go to QuizStudent and the rest to NoStudentList, the
                // lists set before Submit_Quiz.
                ShowExamModel.QuizStudent = CommonClass.StudentList.FindAll(sm => sm.examValue != null);
                ShowExamModel.NoStudentList = CommonClass.StudentList.FindAll(sm => sm.examValue == null);
                Assert.True(CommonClass.Submit_Quiz(new ExamMainModel { examId = "Q2", examName = "课堂测验", examFrom = "2", examValue = "A", classId = "C0701" }));
                string page = new ServerHelper().GetData(ServerConfig.SERVER_examResultPage_URL + "?examId=Q2");
                // The answer equal to examValue A is the one ticked.
                Assert.Contains("<td>A ✓</td><td>1</td><td>李明</td>", page);
                Assert.Contains("<td>B</td><td>1</td><td>张华</td>", page);
            }
            finally
            {
                QuizTests.CloseReceiver();
                File.Delete(file);
            }
        }

        [Fact]
        public void SubmitQuiz_SendsTheHeaderWithEveryStudentsAnswerAndReadsItBack()
        {
            // An unknown class gives an empty roster, not null or an exception.
            Assert.Empty(CommonClass.Get_Student("NO_SUCH_CLASS"));
            var roster = CommonClass.Get_Student("C0701");
            Assert.Equal(new[] { "李明:0A1B2C3D", "张华:0A1B2C3E", "赵丽:0A1B2C3F", "陈强:0A1B2C40" }, roster.Select(s => s.userName + ":" + s.cardId));
            roster[0].examValue = "A";
            roster[1].examValue = "AC";
            roster[2].examValue = "B"; // left over: not answered this time
            ShowExamModel.StudentList = roster;
            // Two students answered and two did not; the third keeps a leftover examValue.
            ShowExamModel.QuizStudent = roster.Take(2).ToList();
            ShowExamModel.NoStudentList = roster.Skip(2).ToList();
            ExamMainModel exam = new ExamMainModel
            {
                examId = "Q1", examName = "课堂测验", examFrom = "2", examType = "0", examValue = "A", classId = "C0701", className = "七年级1班",
                courseId = "K1", articleId = "A1", userAccount = "teacher01", startTime = "2024-09-02 08:00:00", endTime = "2024-09-02 08:01:00"
            };
            Assert.True(CommonClass.Submit_Quiz(exam));
            // Stores exercise X0001 against Q1; exerrecords.json below shows it with all four
            // roster students.
            Assert.True(CommonClass.Submit_ExerRecord(exam, "X0001"));

            // Filters by class, course, article, teacher and examFrom 2; Single asserts that Q1 is
            // the only match.
            ExamMainModel past = CommonClass.Get_ExamMain(new ExamMainModel { classId = "C0701", courseId = "K1", articleId = "A1", userAccount = "teacher01", examFrom = "2" }).Single();
            Assert.Equal("Q1:A:2024-09-02 08:01:00", past.examId + ":" + past.examValue + ":" + past.endTime);
            // examFrom 0 matches nothing for this class.
            Assert.Empty(CommonClass.Get_ExamMain(new ExamMainModel { classId = "C0701", examFrom = "0" }));
            // Cleared so that the lists below can come only from Get_StudentModel.
            ShowExamModel.QuizStudent = ShowExamModel.NoStudentList = null;
            Assert.True(CommonClass.Get_StudentModel("Q1"));
            Assert.Equal(new[] { "stu0701:A", "stu0702:AC" }, ShowExamModel.QuizStudent.Select(s => s.userAccount + ":" + s.examValue));
            // The third student's leftover B is not reported; that student is listed as not
            // answering.
            Assert.Equal(new[] { "stu0703", "stu0704" }, ShowExamModel.NoStudentList.Select(s => s.userAccount));
            Assert.Equal(4, ShowExamModel.StudentList.Count);
            // An unknown exam returns false.
            Assert.False(CommonClass.Get_StudentModel("NO_SUCH_EXAM"));

            // Single fails if any other test in the collection has written an exercise record.
            JObject exer = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(fx.DataDir, "exerrecords.json"))).Single();
            Assert.Equal("X0001:Q1:4", exer["exerId"] + ":" + exer["examId"] + ":" + ((JArray)exer["students"]).Count);
        }
    }
}
