/*
 * Uploads a local file as a multipart form, sending the logged-in account, resource type, public
 * flag and the chosen course's ids as fields before the file, and passes the platform's answer
 * back through HttpUploader.UploadData.
 */
using System.Collections;
using System.IO;
using Newtonsoft.Json.Linq;

namespace bbtPublic
{
    /// <summary>Uploads a local file to the platform's resource store (ServerAddress + "/FileUploader").</summary>
    public static class FileUploader
    {
        /// <summary>Uploads the file with the user's account and chosen course; responseBytes is the server's JSON answer.</summary>
        public static bool upload(string localPath, string fileName, string resourceType, string isPublic, out byte[] responseBytes)
        {
            HttpUploader uploader = new HttpUploader();
            ArrayList items = new ArrayList();
            items.Add(uploader.CreateFieldData("userAccount", LoginInfo.UserId));
            items.Add(uploader.CreateFieldData("resourceType", resourceType));
            items.Add(uploader.CreateFieldData("isPublic", isPublic));
            // With no course chosen an empty object stands in, and a missing key reads as null, so
            // each course field below is then sent as an empty string.
            JObject course = LoginInfo.CourseInfo ?? new JObject();
            foreach (string key in new[] { "versionId", "gradeId", "courseId" })
            {
                items.Add(uploader.CreateFieldData(key, (string)course[key] ?? ""));
            }
            // The server's courseListId field is filled from the course's articleId.
            items.Add(uploader.CreateFieldData("courseListId", (string)course["articleId"] ?? ""));
            // The whole file is read into memory at once and becomes the last part of the body.
            items.Add(uploader.CreateFieldData("Filedata", fileName, "application/octet-stream", File.ReadAllBytes(localPath)));
            return uploader.UploadData(ServerConfig.ServerAddress + "/FileUploader", uploader.JoinBytes(items), out responseBytes);
        }
    }
}
