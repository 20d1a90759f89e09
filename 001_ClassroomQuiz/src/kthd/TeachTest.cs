using System;
using System.Threading;
using AnswerCard.DAL;
using Newtonsoft.Json.Linq;
using Seldalio.Campus.Protocol.Com.Obrino;
using Seldalio.Campus.Protocol.Hid;

namespace ClassroomQuiz.kthd
{
    /// <summary>
    /// An answer session on the receiver: while it runs, a thread polls the receiver and stores the
    /// cards' answers through AnswerCard.DAL.CardInfoDAL under the session's examId.
    /// </summary>
    public static class TeachTest
    {
        /// <summary>Number of questions of the session (1..10).</summary>
        public static int Qcount = 1;

        /// <summary>True while homework is collected: each card report then calls
        /// prepareWork.GetCommitCardID().</summary>
        public static bool IsRecieveHomework = false;

        /// <summary>The window collecting homework. Kept in an object field: Mono (the tests) cannot
        /// lay out a field of a WPF type.</summary>
        public static PrepareReceiveHomework prepareWork
        {
            get { return (PrepareReceiveHomework)homework; }
            set { homework = value; }
        }

        private static object homework;

        // Guards the session: a poll and the end of a session do not overlap.
        private static readonly object sync = new object();

        /// <summary>examId of the running session, null when none runs.</summary>
        private static string running;

        /// <summary>Number of the latest session: a poll thread ends when a later one starts, even under the same examId.</summary>
        private static int session;

        /// <summary>Starts a session: type 1 single choice, 2 multiple choice, 3 true/false (the
        /// receiver's poll is the same for all: the cards report what was pressed); sets
        /// KthdPublic.startTime.</summary>
        public static void StartTest(string examId, int type)
        {
            int mine;
            lock (sync)
            {
                running = examId;
                mine = ++session;
                KthdPublic.startTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                CardInfoDAL.ClearTmp();
            }
            new Thread(() => Receive(examId, mine)) { IsBackground = true }.Start();
        }

        /// <summary>Ends the session: sets KthdPublic.endTime and stores the per-question results
        /// (the cards are matched to a class by the caller, so classId is not needed here).</summary>
        public static void StopTest(string classId)
        {
            lock (sync)
            {
                KthdPublic.endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                if (running != null)
                    CardInfoDAL.EndSession(running, Qcount);
                running = null;
            }
        }

        /// <summary>Stops receiving without storing results.</summary>
        public static void stop()
        {
            lock (sync)
            {
                if (running != null)
                    CardInfoDAL.ClearTmp();
                running = null;
            }
        }

        /// <summary>Twice a second: polls the receiver and stores each card's latest answers, until
        /// the session examId (number mine) ends.</summary>
        private static void Receive(string examId, int mine)
        {
            while (true)
            {
                string js;
                lock (sync)
                {
                    if (running != examId || session != mine)
                        return;
                    GarrerioAPI.HID_Send(StuLsData.CMD);
                    Thread.Sleep(100);
                    // one read holds at most 1000 bytes: read until the receiver has nothing more
                    string hex = "", part;
                    while ((part = GarrerioAPI.HID_GetResultString()) != "")
                        hex += part;
                    js = GarrerioAPI.HID_GetTransString(hex);
                    if (js != "")
                        foreach (JObject card in JArray.Parse(js))
                            CardInfoDAL.SaveTmp(examId, card.ToObject<CardInfo>());
                }
                if (js != "" && IsRecieveHomework)
                    CommitHomework();
                Thread.Sleep(400);
            }
        }

        private static void CommitHomework()
        {
            prepareWork.GetCommitCardID();
        }
    }
}
