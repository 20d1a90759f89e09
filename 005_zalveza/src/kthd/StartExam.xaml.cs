using System;
using System.Windows;
using bbtPublic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace zalveza.kthd
{
    /// <summary>
    /// Starts an online quiz: the teacher picks the question type; on OK the dialog sets
    /// teachMain.sendMessage, examType and examId and closes with true.
    /// </summary>
    public partial class StartExam : Window
    {
        public TeachMain teachMain { get; set; }

        public StartExam()
        {
            InitializeComponent();
        }

        /// <summary>
        /// examType 1 choice, 2 true/false, 3 subjective; the message to the pads is
        /// {"code":"1000","info":{examId, classId, examType}}.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            teachMain.examType = rbChoice.IsChecked == true ? "1" : rbJudge.IsChecked == true ? "2" : "3";
            teachMain.examId = Guid.NewGuid().ToString("N");
            JObject info = new JObject { ["examId"] = teachMain.examId, ["classId"] = PersonalityClass.ClassID, ["examType"] = teachMain.examType };
            teachMain.sendMessage = new JObject { ["code"] = "1000", ["info"] = info }.ToString(Formatting.None);
            DialogResult = true;
        }
    }
}
