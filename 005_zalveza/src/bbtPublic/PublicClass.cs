using System;

namespace bbtPublic
{
    public static class PublicClass
    {
        /// <summary>Loads the logged-in user's record, classes and courses into LoginInfo; false on failure.</summary>
        public static bool Get_LoginInfo()
        {
            throw new NotImplementedException();
        }
    }
}
