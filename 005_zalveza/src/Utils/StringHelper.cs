using System;

namespace zalveza.Utils
{
    /// <summary>Symmetric encryption of the remembered password (users.ini).</summary>
    public static class StringHelper
    {
        public static string symmetry_Encode(string text, string key)
        {
            throw new NotImplementedException();
        }

        public static string symmetry_Decode(string text, string key)
        {
            throw new NotImplementedException();
        }
    }
}
