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
    }
}
