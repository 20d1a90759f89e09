using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace bbtPublic
{
    /// <summary>Builds a multipart/form-data body and posts it.</summary>
    public class HttpUploader
    {
        private readonly string boundary = "----zalveza" + Guid.NewGuid().ToString("N");

        /// <summary>A plain form field.</summary>
        public byte[] CreateFieldData(string fieldName, string fieldValue)
        {
            return Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fieldName + "\"\r\n\r\n" + fieldValue + "\r\n");
        }

        /// <summary>A file field.</summary>
        public byte[] CreateFieldData(string fieldName, string fileName, string contentType, byte[] fileBytes)
        {
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fieldName + "\"; filename=\""
                + fileName + "\"\r\nContent-Type: " + contentType + "\r\n\r\n");
            return head.Concat(fileBytes).Concat(Encoding.UTF8.GetBytes("\r\n")).ToArray();
        }

        /// <summary>Joins the fields (byte arrays) into the whole body, closing boundary included.</summary>
        public byte[] JoinBytes(ArrayList byteArrays)
        {
            MemoryStream ms = new MemoryStream();
            foreach (byte[] part in byteArrays)
            {
                ms.Write(part, 0, part.Length);
            }
            byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
            ms.Write(end, 0, end.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// Posts the body; responseBytes is the server's answer (empty when there is none). False on an error status, no
        /// connection, or a JSON answer whose code is not "200" (a refusal); the plain-text answer to a file uploaded
        /// before carries no code and is matched by the caller (BeikeMain's uploadWorker).
        /// </summary>
        public bool UploadData(string uploadUrl, byte[] bytes, out byte[] responseBytes)
        {
            WebClient client = new WebClient();
            client.Headers.Add("Content-Type", "multipart/form-data; boundary=" + boundary);
            if (!string.IsNullOrEmpty(UserAuth.access_token))
            {
                client.Headers.Add("token", UserAuth.access_token);
            }
            try
            {
                responseBytes = client.UploadData(uploadUrl, "POST", bytes);
                string answer = Encoding.UTF8.GetString(responseBytes).Trim();
                return !answer.StartsWith("{") || "200".Equals((string)JObject.Parse(answer)["code"]);
            }
            catch (WebException ex)
            {
                responseBytes = new byte[0];
                if (ex.Response != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        ex.Response.GetResponseStream().CopyTo(ms);
                        responseBytes = ms.ToArray();
                    }
                }
                return false;
            }
            finally
            {
                client.Dispose();
            }
        }
    }
}
