namespace AnswerCard.DAL
{
    /// <summary>
    /// Local store of the course (class) info, in the directory dbPath.
    /// </summary>
    public static class CourseInfoDAL
    {
        /// <summary>Directory of the database.</summary>
        public static string dbPath;
    }
}
