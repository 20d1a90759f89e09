using System;
using System.Collections;

namespace bbtPublic
{
    /// <summary>Builds a multipart/form-data body and posts it.</summary>
    public class HttpUploader
    {
        /// <summary>A plain form field.</summary>
        public byte[] CreateFieldData(string fieldName, string fieldValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>A file field.</summary>
        public byte[] CreateFieldData(string fieldName, string fileName, string contentType, byte[] fileBytes)
        {
            throw new NotImplementedException();
        }

        /// <summary>Joins the fields (byte arrays) into the whole body, closing boundary included.</summary>
        public byte[] JoinBytes(ArrayList byteArrays)
        {
            throw new NotImplementedException();
        }

        /// <summary>Posts the body; responseBytes is the server's answer.</summary>
        public bool UploadData(string uploadUrl, byte[] bytes, out byte[] responseBytes)
        {
            throw new NotImplementedException();
        }
    }
}
