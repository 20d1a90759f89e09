using System;

namespace bbtPublic
{
    public static class LiveScreen
    {
        /// <summary>Prepares the upload record of a finished recording.</summary>
        public static void InitScreenUploadInfo(string fileKey)
        {
            throw new NotImplementedException();
        }
    }
}
