namespace ClassroomQuiz.Command
{
    /// <summary>
    /// Header of one quiz, exercise or homework collection: course, class, teacher, exam id and
    /// times, type and the correct answer (examValue).
    /// </summary>
    public class ExamMainModel
    {
        public string articleId { get; set; }

        public string articleName { get; set; }

        public string classId { get; set; }

        public string className { get; set; }

        public string courseId { get; set; }

        public string courseName { get; set; }

        /// <summary>Source of the record: "0" classroom exercise, "2" quiz or homework.</summary>
        public string examFrom { get; set; }

        public string examName { get; set; }

        /// <summary>Account of the teacher.</summary>
        public string userAccount { get; set; }

        /// <summary>Name of the teacher.</summary>
        public string userName { get; set; }

        public string examId { get; set; }

        public string startTime { get; set; }

        public string endTime { get; set; }

        /// <summary>"0" single choice, "1" multiple choice (homework: "1"), "2" true/false.</summary>
        public string examType { get; set; }

        /// <summary>The correct answer (homework: the submit code).</summary>
        public string examValue { get; set; }
    }
}
