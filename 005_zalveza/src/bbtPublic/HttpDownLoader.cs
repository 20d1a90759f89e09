namespace bbtPublic
{
    /// <summary>Downloads a resource file (created by the lesson-preparation download).</summary>
    public class HttpDownLoader
    {
    }
}
