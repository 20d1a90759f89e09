namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    /// <summary>
    /// 删除卡：F3
    /// </summary>
    public class BCardDel : IBase
    {
        //要删除的卡数
        private Property _DownNum;

        //卡号
        private Property _CardID;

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

        public string CardID
        {
            get
            {
                return _CardID.Value;
            }
            set
            {
                _CardID.Value = value;
            }
        }

        public BCardDel()
        {
            // One 18-byte card number per card deleted.
            _DownNum = new Property(1, eType.Integer, 2);
            _CardID = new Property(2, eType.Gather_S, 18);
        }
    }
}
