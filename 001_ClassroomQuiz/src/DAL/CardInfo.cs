namespace AnswerCard.DAL
{
    /// <summary>
    /// The answers one card gave in one session: q1..q10 (only q1 for single-question devices)
    /// and the time of its last report.
    /// </summary>
    public class CardInfo
    {
        public string cardId { get; set; }

        public string q1 { get; set; }

        public string q2 { get; set; }

        public string q3 { get; set; }

        public string q4 { get; set; }

        public string q5 { get; set; }

        public string q6 { get; set; }

        public string q7 { get; set; }

        public string q8 { get; set; }

        public string q9 { get; set; }

        public string q10 { get; set; }

        public string upTime { get; set; }

        /// <summary>The answer in the form the right answer of a session of qCount questions is
        /// stored: q1 for one question, else the ten answers joined by commas ("A,BD,,,,,,,,").</summary>
        public string Answer(int qCount)
        {
            if (qCount > 1)
                return q1 + "," + q2 + "," + q3 + "," + q4 + "," + q5 + "," + q6 + "," + q7 + "," + q8 + "," + q9 + "," + q10;
            return q1;
        }
    }
}
