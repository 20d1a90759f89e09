namespace bbtPublic
{
    /// <summary>Class chosen for the answer-card quiz and the resource list shown ("my" = my resources).</summary>
    public static class bbtConfig
    {
        public static string classId;
        public static string className;
        public static string lessonFlag;
    }
}
