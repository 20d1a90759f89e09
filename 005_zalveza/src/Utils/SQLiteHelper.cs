using System;

namespace zalveza.Utils
{
    /// <summary>The client's local SQLite database.</summary>
    public class SQLiteHelper
    {
        /// <summary>Creates the table of the user's resources if it does not exist.</summary>
        public static void InitUserResTable()
        {
            throw new NotImplementedException();
        }
    }
}
