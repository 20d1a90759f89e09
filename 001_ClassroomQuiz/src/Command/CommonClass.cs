using System;
using System.Collections.Generic;
using bbtPublic;
using Newtonsoft.Json.Linq;

namespace ClassroomQuiz.Command
{
    /// <summary>
    /// The working student lists of the running quiz and the server calls of the quiz: class
    /// roster, exam history, upload of quizzes and exercise records. The server answers
    /// {code:"200", result} at ServerAddress + "/" + the method name.
    /// </summary>
    public static class CommonClass
    {
        /// <summary>Roster of the selected class (filled by SelectClass and Get_Student).</summary>
        public static List<StudentModel> StudentList = new List<StudentModel>();

        /// <summary>Students who answered.</summary>
        public static List<StudentModel> QuizStudent = new List<StudentModel>();

        /// <summary>Students who did not answer.</summary>
        public static List<StudentModel> NoStudentList = new List<StudentModel>();

        /// <summary>POSTs to the endpoint name (query in the URL, or the JSON body json); the result,
        /// or null when the server cannot be reached or refuses.</summary>
        private static JToken Call(string name, Json json)
        {
            string url = ServerConfig.ServerAddress + "/" + name;
            string res = json == null ? new ServerHelper().PostData(url) : new ServerHelper().PostData(url, json);
            if (res == "01")
                return null;
            JObject jo = JObject.Parse(res);
            return jo["code"].ToString() == "200" ? jo["result"] ?? new JObject() : null;
        }

        /// <summary>Roster of the class from the server (empty when it cannot be had).</summary>
        public static List<StudentModel> Get_Student(string classId)
        {
            JToken res = Call("Get_Student?classId=" + Uri.EscapeDataString(classId ?? ""), null);
            return res == null ? new List<StudentModel>() : res.ToObject<List<StudentModel>>();
        }

        /// <summary>Past exams of the class and course that the model describes.</summary>
        public static List<ExamMainModel> Get_ExamMain(ExamMainModel examModel)
        {
            Json json = new Json();
            json.Add("classId", examModel.classId);
            json.Add("courseId", examModel.courseId);
            json.Add("articleId", examModel.articleId);
            json.Add("userAccount", examModel.userAccount);
            json.Add("examFrom", examModel.examFrom);
            JToken res = Call("Get_ExamMain", json);
            return res == null ? new List<ExamMainModel>() : res.ToObject<List<ExamMainModel>>();
        }

        /// <summary>Fills ShowExamModel's lists with the students of a past exam: those with an
        /// answer in QuizStudent, the others in NoStudentList.</summary>
        public static bool Get_StudentModel(string examId)
        {
            JToken res = Call("Get_StudentModel?examId=" + Uri.EscapeDataString(examId), null);
            if (res == null)
                return false;
            ShowExamModel.StudentList = res["students"].ToObject<List<StudentModel>>();
            ShowExamModel.QuizStudent = ShowExamModel.StudentList.FindAll(s => !string.IsNullOrEmpty(s.examValue));
            ShowExamModel.NoStudentList = ShowExamModel.StudentList.FindAll(s => string.IsNullOrEmpty(s.examValue));
            return true;
        }

        /// <summary>Uploads the exam header with the students of ShowExamModel: the answered ones
        /// with their answer, the others with an empty one.</summary>
        public static bool Submit_Quiz(ExamMainModel examModel)
        {
            return Call("Submit_Quiz", Record(examModel)) != null;
        }

        /// <summary>Uploads the record of one classroom-exercise question (as Submit_Quiz, with exerId).</summary>
        public static bool Submit_ExerRecord(ExamMainModel examModel, string exerId)
        {
            Json json = Record(examModel);
            json.Add("exerId", exerId);
            return Call("Submit_ExerRecord", json) != null;
        }

        private static Json Record(ExamMainModel examModel)
        {
            Json json = new Json();
            foreach (JProperty p in JObject.FromObject(examModel).Properties())
                json.Add(p.Name, p.Value);
            JArray students = JArray.FromObject(ShowExamModel.QuizStudent);
            foreach (StudentModel s in ShowExamModel.NoStudentList)
            {
                JObject o = JObject.FromObject(s);
                o["examValue"] = "";
                students.Add(o);
            }
            json.Add("students", students);
            return json;
        }
    }
}
