using System.Collections.Generic;

namespace ClassroomQuiz.Command
{
    /// <summary>
    /// Student lists of the quiz being shown (a snapshot of CommonClass's lists, or a past exam
    /// loaded by CommonClass.Get_StudentModel): read by FormStudentList and sent by Submit_Quiz.
    /// </summary>
    public static class ShowExamModel
    {
        public static List<StudentModel> StudentList = new List<StudentModel>();

        public static List<StudentModel> QuizStudent = new List<StudentModel>();

        public static List<StudentModel> NoStudentList = new List<StudentModel>();
    }
}
