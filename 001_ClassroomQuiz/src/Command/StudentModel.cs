using System;

namespace ClassroomQuiz.Command
{
    /// <summary>
    /// One student of a class roster, with the answer of the current quiz. The answer-card quiz
    /// matches students by cardId and fills examValue (and, for homework, examId/startTime/endTime);
    /// the online quiz matches them by userAccount and sets LineStart to "在线" or "离线".
    /// </summary>
    public class StudentModel : IComparable<StudentModel>
    {
        /// <summary>Account of the student (the online quiz's stuId/studentId).</summary>
        public string userAccount { get; set; }

        /// <summary>Name of the student (shown in the student lists and by the random pick).</summary>
        public string userName { get; set; }

        /// <summary>Id of the student's answer card.</summary>
        public string cardId { get; set; }

        /// <summary>Answer of the student: q1, or "q1,…,q10" on multi-question devices.</summary>
        public string examValue { get; set; }

        public string examId { get; set; }

        public string startTime { get; set; }

        public string endTime { get; set; }

        /// <summary>Online state in the online quiz: "在线" or "离线".</summary>
        public string LineStart { get; set; }

        /// <summary>
        /// Online students ("在线") come before the others; within each group, by userAccount.
        /// </summary>
        public int CompareTo(StudentModel other)
        {
            if (other == null)
                return 1;
            int rank = (LineStart == "在线" ? 0 : 1).CompareTo(other.LineStart == "在线" ? 0 : 1);
            if (rank != 0)
                return rank;
            return string.CompareOrdinal(userAccount, other.userAccount);
        }
    }
}
