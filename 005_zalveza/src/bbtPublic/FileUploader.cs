using System;

namespace bbtPublic
{
    /// <summary>Uploads a local file to the platform's resource store.</summary>
    public static class FileUploader
    {
        /// <summary>Uploads the file; responseBytes is the server's JSON answer.</summary>
        public static bool upload(string localPath, string fileName, string resourceType, string isPublic, out byte[] responseBytes)
        {
            throw new NotImplementedException();
        }
    }
}
