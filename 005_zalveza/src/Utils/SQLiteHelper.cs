using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace zalveza.Utils
{
    /// <summary>The client's local SQLite database (zalveza.db in the application folder); values go in as parameters @p0, @p1 ...</summary>
    public class SQLiteHelper
    {
        /// <summary>Path of the database file.</summary>
        public static string dbFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zalveza.db");

        /// <summary>Creates the table of the user's resources (the local copies of resources) if it does not exist.</summary>
        public static void InitUserResTable()
        {
            ExecuteNonQuery("CREATE TABLE IF NOT EXISTS UserRes (userAccount TEXT, resId TEXT, resName TEXT, resExt TEXT, resType TEXT, " +
                "localPath TEXT, createTime TEXT, PRIMARY KEY (userAccount, resId))");
        }

        /// <summary>Runs a statement; the number of rows it changed.</summary>
        public static int ExecuteNonQuery(string sql, params object[] values)
        {
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = Command(conn, sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of a query.</summary>
        public static DataTable Query(string sql, params object[] values)
        {
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = Command(conn, sql, values))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                DataTable table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        private static SQLiteConnection Open()
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbFile);
            conn.Open();
            return conn;
        }

        private static SQLiteCommand Command(SQLiteConnection conn, string sql, object[] values)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return cmd;
        }
    }
}
