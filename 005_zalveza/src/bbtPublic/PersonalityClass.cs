using System.Collections.Generic;
using ClassroomQuiz.Command;

namespace bbtPublic
{
    /// <summary>The class chosen for the lesson, its students, and the students who answered the online quiz.</summary>
    public static class PersonalityClass
    {
        public static string ClassID;
        public static string ClassName;
        public static string GradeID;
        public static string GradeName;
        /// <summary>Id of the class circle the resources are shared to.</summary>
        public static string ClassCircleID;
        public static List<StudentModel> StudentList;
        public static List<StudentModel> QuizStudent;
    }
}
