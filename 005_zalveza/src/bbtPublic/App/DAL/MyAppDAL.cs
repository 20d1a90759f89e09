using System;

namespace bbtPublic.App.DAL
{
    public static class MyAppDAL
    {
        /// <summary>Folder the tool programs are installed in.</summary>
        public static string AppInstalPath
        {
            get { throw new NotImplementedException(); }
        }
    }
}
