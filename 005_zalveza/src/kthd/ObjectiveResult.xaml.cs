using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using bbtPublic;
using ClassroomQuiz.Command;
using Newtonsoft.Json.Linq;
using zalveza.ResView;

namespace zalveza.kthd
{
    /// <summary>
    /// The result of an objective online quiz (answers per option against the standard answer),
    /// shown in a tab of TeachMain with an ink layer over it.
    /// </summary>
    public partial class ObjectiveResult : UserControl
    {
        public ToolLayer toolLayer;
        /// <summary>The ink layer, set once the tool layer is up (TeachMain tests it for null).</summary>
        public InkCanvas inkCanvas;
        private string examId;
        private string standardAnswer;
        private TeachMain teachMain;

        public ObjectiveResult(string examId, string standardAnswer, TeachMain teachMain)
        {
            InitializeComponent();
            this.examId = examId;
            this.standardAnswer = standardAnswer;
            this.teachMain = teachMain;
        }

        /// <summary>The answers of a pad quiz, [{studentId, answer, time}]; empty when the server fails.</summary>
        public static JArray GetAnswers(string examId)
        {
            string result = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/GetPadExamResult", "examId=" + examId);
            if (result == "01") return new JArray();
            JObject jo = JObject.Parse(result);
            return jo["code"].ToString() == "200" ? (JArray)jo["result"]["answers"] : new JArray();
        }

        /// <summary>Stores the right answer of a pad quiz on the server.</summary>
        public static void SetAnswer(string examId, string rightAnswer)
        {
            new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/SetPadExamAnswer", "examId=" + examId + "&rightAnswer=" + System.Uri.EscapeDataString(rightAnswer));
        }

        /// <summary>The name of a student of the quiz class, else the account.</summary>
        public static string StudentName(string account)
        {
            StudentModel s = PersonalityClass.StudentList == null ? null : PersonalityClass.StudentList.Find(m => m.userAccount == account);
            return s == null || string.IsNullOrEmpty(s.userName) ? account : s.userName;
        }

        /// <summary>A see-through tool layer over TeachMain's resource area, as the other viewers have.</summary>
        public static ToolLayer NewToolLayer(TeachMain teachMain)
        {
            teachMain.border_res.Visibility = Visibility.Visible;
            teachMain.DrawBg = 1;
            ToolLayer toolLayer = new ToolLayer();
            toolLayer.Width = teachMain.border_res.RenderSize.Width - 10;
            toolLayer.Height = teachMain.border_res.RenderSize.Height - 25;
            toolLayer.Left = 10;
            toolLayer.Top = 10;
            toolLayer.Owner = teachMain;
            toolLayer.Show();
            return toolLayer;
        }

        /// <summary>One row per answer given: the answer (✓ when right), a bar, the count and the students.</summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (inkCanvas != null) return;
            JArray answers = GetAnswers(examId);
            int classCount = PersonalityClass.StudentList == null ? 0 : PersonalityClass.StudentList.Count;
            int rightCount = answers.Count(a => a["answer"].ToString() == standardAnswer);
            tbSummary.Text = "正确答案：" + standardAnswer + "    班级 " + classCount + " 人，已答 " + answers.Count + " 人，答对 " + rightCount + " 人";
            foreach (var g in answers.GroupBy(a => a["answer"].ToString()).OrderBy(g => g.Key))
            {
                bool right = g.Key == standardAnswer;
                StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 5, 0, 5) };
                row.Children.Add(new TextBlock { Text = g.Key + (right ? " ✓" : ""), Width = 80, FontSize = 18 });
                row.Children.Add(new Rectangle { Width = 400.0 * g.Count() / answers.Count, Height = 20, Fill = right ? Brushes.Green : Brushes.SteelBlue });
                row.Children.Add(new TextBlock { Text = "  " + g.Count() + " 人：" + string.Join("、", g.Select(a => StudentName(a["studentId"].ToString()))), FontSize = 16 });
                pnlResult.Children.Add(row);
            }
            toolLayer = NewToolLayer(teachMain);
            InkCanvas canvas = new InkCanvas { Background = Brushes.Transparent };
            toolLayer.border_blackboard.Child = canvas;
            inkCanvas = canvas;
            teachMain.tabControl_SelectionChanged(this, null);
        }
    }
}
