using Newtonsoft.Json.Linq;

namespace bbtPublic
{
    /// <summary>
    /// The logged-in teacher: account, user record, the teacher's classes and courses, and the
    /// course currently chosen.
    /// </summary>
    public static class LoginInfo
    {
        /// <summary>Login account.</summary>
        public static string UserId;
        /// <summary>Display name.</summary>
        public static string UserName;
        /// <summary>Plain password, handed to the tool programs started from the toolbox.</summary>
        public static string lkPwd;
        /// <summary>School (customer) id and province code of the user.</summary>
        public static string schoolId;
        public static string provinceCode;
        /// <summary>Volume (book) id of the chosen course.</summary>
        public static string volumeId;

        /// <summary>User record: userId, userAccount, userName, custId, custAccount, custName,
        /// proviceName, proviceCode, cityCode, cityName, countryName, countryCode.</summary>
        public static JObject userInfo;
        /// <summary>Chosen course: versionId, versionName, gradeId, gradeName, courseId, courseName,
        /// volumeId, volumeName, articleId, articleName, classId.</summary>
        public static JObject CourseInfo;
        /// <summary>The teacher's courses (records of the CourseInfo shape).</summary>
        public static JArray eduConfList;
        /// <summary>The teacher's classes: ClassId, ClassName, GradeId, GradeName, ClassCircleId.</summary>
        public static JArray classList;
    }
}
