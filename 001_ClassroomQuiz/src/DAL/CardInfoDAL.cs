using System;
using System.Collections.Generic;
using banbantong.DAL;

namespace AnswerCard.DAL
{
    /// <summary>
    /// Local SQLite store of the answer cards: card values, temporary values, per-question results
    /// and exam info, in the directory dbPath.
    /// </summary>
    public static class CardInfoDAL
    {
        /// <summary>Directory of the database.</summary>
        public static string dbPath;

        /// <summary>Creates the card-info and class-info tables.</summary>
        public static void InitTable()
        {
            throw new NotImplementedException();
        }

        /// <summary>Creates the result table.</summary>
        public static void InitResultTable()
        {
            throw new NotImplementedException();
        }

        /// <summary>Creates the exam-info table.</summary>
        public static void InitExamInfoTable()
        {
            throw new NotImplementedException();
        }

        public static void Insert_exam_info(string examId, string startTime, string endTime, int qCount)
        {
            throw new NotImplementedException();
        }

        /// <summary>Number of cards that have answered in the running session.</summary>
        public static int getQTotal()
        {
            throw new NotImplementedException();
        }

        /// <summary>Per question and answer value, the number of cards.</summary>
        public static List<QResult> getResult(string examId)
        {
            throw new NotImplementedException();
        }

        public static List<CardInfo> getValueList(string examId)
        {
            throw new NotImplementedException();
        }

        public static List<CardInfo> getTmpValueList(string examId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Question count stored by Insert_exam_info.</summary>
        public static int getExamQcount(string examId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Deletes the card values stored under the id.</summary>
        public static void Delete(string exerId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Deletes the results stored under the id.</summary>
        public static void Delete_Result(string exerId)
        {
            throw new NotImplementedException();
        }
    }
}
