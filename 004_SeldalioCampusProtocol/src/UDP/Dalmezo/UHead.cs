/*
 * Packet header as three Property fields: a length-4 integer length, a two-character function
 * number exposed read-only through Fno, and a length-4 integer sequence number.
 */
namespace Seldalio.Campus.Protocol.UDP.Dalmezo
{
    /// <summary>
    /// 包头：包长度4位、功能号2位、序列号4位
    /// </summary>
    public class UHead
    {
        public Property Length = new Property(1, eType.Integer, 4);

        public Property Func_no = new Property(2, eType.String, 2);

        public Property Seq_no = new Property(3, eType.Integer, 4);

        /// <summary>
        /// 功能号
        /// </summary>
        public string Fno
        {
            get { return Func_no.Value; }
        }
    }
}
