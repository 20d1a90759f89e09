using System;
using Newtonsoft.Json.Linq;

namespace bbtPublic
{
    /// <summary>Details and download addresses of platform resources and cloud-disk files.</summary>
    public static class RecDetailClass
    {
        /// <summary>Detail record of a platform resource (grade, course, version ...).</summary>
        public static JObject Get_ResDetail(string resId, string resourceFrom)
        {
            throw new NotImplementedException();
        }

        /// <summary>Detail record of a cloud-disk file.</summary>
        public static JObject Get_DiskDetail(string resId, string resourceFrom)
        {
            throw new NotImplementedException();
        }

        /// <summary>Download address of a platform resource; message gets the server's error text.</summary>
        public static string Get_ResFilePath(string resId, string resourceFrom, ref string message)
        {
            throw new NotImplementedException();
        }

        /// <summary>Download address of a cloud-disk file; message gets the server's error text.</summary>
        public static string Get_DiskFilePath(string resId, ref string message)
        {
            throw new NotImplementedException();
        }
    }
}
