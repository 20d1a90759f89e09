using System;

namespace ClassroomQuiz.kthd
{
    /// <summary>
    /// An answer session on the receiver: while it runs, the cards' answers are stored through
    /// AnswerCard.DAL.CardInfoDAL under the session's examId.
    /// </summary>
    public static class TeachTest
    {
        /// <summary>Number of questions of the session (1..10).</summary>
        public static int Qcount = 1;

        /// <summary>True while homework is collected: each card report then calls
        /// prepareWork.GetCommitCardID().</summary>
        public static bool IsRecieveHomework = false;

        public static PrepareReceiveHomework prepareWork;

        /// <summary>Starts a session: type 1 single choice, 2 multiple choice, 3 true/false; sets
        /// KthdPublic.startTime.</summary>
        public static void StartTest(string examId, int type)
        {
            throw new NotImplementedException();
        }

        /// <summary>Ends the session: sets KthdPublic.endTime and stores the per-question results.</summary>
        public static void StopTest(string classId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Stops receiving without storing results.</summary>
        public static void stop()
        {
            throw new NotImplementedException();
        }
    }
}
