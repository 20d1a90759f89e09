using System;
using System.Collections.Generic;

namespace ClassroomQuiz.Command
{
    /// <summary>
    /// The working student lists of the running quiz and the server calls of the quiz: class
    /// roster, exam history, upload of quizzes and exercise records.
    /// </summary>
    public static class CommonClass
    {
        /// <summary>Roster of the selected class (filled by SelectClass and Get_Student).</summary>
        public static List<StudentModel> StudentList = new List<StudentModel>();

        /// <summary>Students who answered.</summary>
        public static List<StudentModel> QuizStudent = new List<StudentModel>();

        /// <summary>Students who did not answer.</summary>
        public static List<StudentModel> NoStudentList = new List<StudentModel>();

        /// <summary>Roster of the class from the server.</summary>
        public static List<StudentModel> Get_Student(string classId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Past exams of the class and course that the model describes.</summary>
        public static List<ExamMainModel> Get_ExamMain(ExamMainModel examModel)
        {
            throw new NotImplementedException();
        }

        /// <summary>Fills ShowExamModel's lists with the students of a past exam.</summary>
        public static bool Get_StudentModel(string examId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Uploads the exam header with the student answers of ShowExamModel.</summary>
        public static bool Submit_Quiz(ExamMainModel examModel)
        {
            throw new NotImplementedException();
        }

        /// <summary>Uploads the record of one classroom-exercise question.</summary>
        public static bool Submit_ExerRecord(ExamMainModel examModel, string exerId)
        {
            throw new NotImplementedException();
        }
    }
}
