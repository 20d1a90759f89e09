using System;
using System.IO;

namespace zalveza.Utils
{
    /// <summary>Verification code of the login window: a random code and its picture.</summary>
    public class ValidCode
    {
        public enum CodeType
        {
            NormalCode
        }

        private int length;
        private CodeType codeType;

        public ValidCode(int length, CodeType codeType)
        {
            this.length = length;
            this.codeType = codeType;
        }

        /// <summary>The code the user has to type.</summary>
        public string CheckCode { get; private set; }

        /// <summary>Picture of the code (an image file in a stream).</summary>
        public Stream CreateCheckCodeImage()
        {
            throw new NotImplementedException();
        }
    }
}
