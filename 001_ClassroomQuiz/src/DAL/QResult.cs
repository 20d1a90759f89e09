namespace banbantong.DAL
{
    /// <summary>
    /// One bar of an answer chart: the number of cards (qTotal) that gave answer qValue to question qNo.
    /// </summary>
    public class QResult
    {
        public int qNo { get; set; }

        public string qValue { get; set; }

        public int qTotal { get; set; }
    }
}
