using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using banbantong.DAL;
using ClassroomQuiz.Command;

namespace AnswerCard.DAL
{
    /// <summary>
    /// Local SQLite store of the answer cards (AnswerCard.db in the directory dbPath): the answers
    /// of the running or last session (card_tmp), those of finished sessions (card_info), the
    /// per-question results and the exam info.
    /// </summary>
    public static class CardInfoDAL
    {
        /// <summary>Directory of the database.</summary>
        public static string dbPath;

        // The receiver thread writes while the windows read: one connection at a time.
        private static readonly object gate = new object();

        private const string Cards = "(examId TEXT, cardId TEXT, q1 TEXT, q2 TEXT, q3 TEXT, q4 TEXT, q5 TEXT, q6 TEXT, q7 TEXT, q8 TEXT, q9 TEXT, q10 TEXT, upTime TEXT, PRIMARY KEY(examId, cardId))";

        /// <summary>Runs sql with the values args as @p0, @p1...; with a reader, returns its rows.</summary>
        private static List<T> Run<T>(Func<SQLiteDataReader, T> read, string sql, params object[] args)
        {
            List<T> rows = new List<T>();
            lock (gate)
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(dbPath, "AnswerCard.db")))
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                {
                    conn.Open();
                    for (int i = 0; i < args.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, args[i]);
                    if (read == null)
                        cmd.ExecuteNonQuery();
                    else
                        using (SQLiteDataReader r = cmd.ExecuteReader())
                            while (r.Read())
                                rows.Add(read(r));
                }
            return rows;
        }

        private static void Exec(string sql, params object[] args)
        {
            Run<object>(null, sql, args);
        }

        private static List<CardInfo> CardList(string table, string examId)
        {
            return Run(r => new CardInfo
            {
                cardId = r.GetString(0), q1 = r.GetString(1), q2 = r.GetString(2), q3 = r.GetString(3), q4 = r.GetString(4), q5 = r.GetString(5),
                q6 = r.GetString(6), q7 = r.GetString(7), q8 = r.GetString(8), q9 = r.GetString(9), q10 = r.GetString(10), upTime = r.GetString(11)
            }, "SELECT cardId, q1, q2, q3, q4, q5, q6, q7, q8, q9, q10, upTime FROM " + table + " WHERE examId=@p0 ORDER BY upTime", examId);
        }

        /// <summary>Creates the card tables: answers of finished sessions and of the running one.</summary>
        public static void InitTable()
        {
            Exec("CREATE TABLE IF NOT EXISTS card_info" + Cards + "; CREATE TABLE IF NOT EXISTS card_tmp" + Cards);
        }

        /// <summary>Creates the result table.</summary>
        public static void InitResultTable()
        {
            Exec("CREATE TABLE IF NOT EXISTS card_result(examId TEXT, qNo INTEGER, qValue TEXT, qTotal INTEGER)");
        }

        /// <summary>Creates the exam-info table.</summary>
        public static void InitExamInfoTable()
        {
            Exec("CREATE TABLE IF NOT EXISTS exam_info(examId TEXT PRIMARY KEY, startTime TEXT, endTime TEXT, qCount INTEGER)");
        }

        public static void Insert_exam_info(string examId, string startTime, string endTime, int qCount)
        {
            Exec("INSERT OR REPLACE INTO exam_info VALUES(@p0, @p1, @p2, @p3)", examId, startTime, endTime, qCount);
        }

        /// <summary>Number of the class roster's (CommonClass.StudentList) cards that have answered
        /// in the running (or last) session.</summary>
        public static int getQTotal()
        {
            List<string> cards = Run(r => r.GetString(0), "SELECT cardId FROM card_tmp");
            return CommonClass.StudentList.FindAll(s => cards.Contains(s.cardId)).Count;
        }

        /// <summary>Per question and answer value, the number of cards.</summary>
        public static List<QResult> getResult(string examId)
        {
            return Run(r => new QResult { qNo = Convert.ToInt32(r.GetValue(0)), qValue = r.GetString(1), qTotal = Convert.ToInt32(r.GetValue(2)) },
                "SELECT qNo, qValue, qTotal FROM card_result WHERE examId=@p0 ORDER BY qNo, qValue", examId);
        }

        /// <summary>The answers of the finished session examId, one per card.</summary>
        public static List<CardInfo> getValueList(string examId)
        {
            return CardList("card_info", examId);
        }

        /// <summary>The answers received so far in the session examId while it is the running (or
        /// last) one, one per card.</summary>
        public static List<CardInfo> getTmpValueList(string examId)
        {
            return CardList("card_tmp", examId);
        }

        /// <summary>Question count stored by Insert_exam_info (0 when none).</summary>
        public static int getExamQcount(string examId)
        {
            List<int> n = Run(r => Convert.ToInt32(r.GetValue(0)), "SELECT qCount FROM exam_info WHERE examId=@p0", examId);
            return n.Count > 0 ? n[0] : 0;
        }

        /// <summary>Deletes the card values stored under the id.</summary>
        public static void Delete(string exerId)
        {
            Exec("DELETE FROM card_info WHERE examId=@p0", exerId);
        }

        /// <summary>Deletes the results stored under the id.</summary>
        public static void Delete_Result(string exerId)
        {
            Exec("DELETE FROM card_result WHERE examId=@p0", exerId);
        }

        /// <summary>Stores (or replaces) the latest answers of a card in the running session.</summary>
        internal static void SaveTmp(string examId, CardInfo c)
        {
            Exec("INSERT OR REPLACE INTO card_tmp VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                examId, c.cardId, c.q1, c.q2, c.q3, c.q4, c.q5, c.q6, c.q7, c.q8, c.q9, c.q10, c.upTime);
        }

        /// <summary>Drops the answers of the running (or last) session.</summary>
        internal static void ClearTmp()
        {
            Exec("DELETE FROM card_tmp");
        }

        /// <summary>Ends the session examId: its answers join the finished ones (they stay in card_tmp
        /// until the next session) and the results of questions 1..qCount are counted anew
        /// (unanswered questions are not counted).</summary>
        internal static void EndSession(string examId, int qCount)
        {
            string sql = "INSERT OR REPLACE INTO card_info SELECT * FROM card_tmp WHERE examId=@p0; DELETE FROM card_result WHERE examId=@p0;";
            for (int q = 1; q <= qCount; q++)
                sql += " INSERT INTO card_result SELECT examId, " + q + ", q" + q + ", COUNT(*) FROM card_info WHERE examId=@p0 AND q" + q + "<>'' GROUP BY q" + q + ";";
            Exec(sql, examId);
        }
    }
}
