namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    /// <summary>
    /// 修改卡：F2
    /// </summary>
    public class BCardChange : IBase
    {
        //要修改的卡数
        private Property _DownNum;

        //原卡号
        private Property _OldCardID;

        //现卡号
        private Property _NewCardID;

        public string DownNum
        {
            get
            {
                return _DownNum.Value;
            }
            set
            {
                _DownNum.Value = value;
            }
        }

        public string OldCardID
        {
            get
            {
                return _OldCardID.Value;
            }
            set
            {
                _OldCardID.Value = value;
            }
        }

        public string NewCardID
        {
            get
            {
                return _NewCardID.Value;
            }
            set
            {
                _NewCardID.Value = value;
            }
        }

        public BCardChange()
        {
            // Old and new card numbers are written in pairs, 36 bytes per pair.
            _DownNum = new Property(1, eType.Integer, 2);
            _OldCardID = new Property(2, eType.Gather_S, 18);
            _NewCardID = new Property(3, eType.Gather_S, 18);
        }
    }
}
