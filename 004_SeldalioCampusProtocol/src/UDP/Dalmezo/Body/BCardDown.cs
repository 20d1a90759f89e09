namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    /// <summary>
    /// 下发卡：F1
    /// </summary>
    public class BCardDown : IBase
    {
        //下发卡数
        private Property _DownNum;

        //卡号
        private Property _CardID;

        //学号
        private Property _StuID;

        //班级名称
        private Property _ClassName;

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

        public string StuID
        {
            get
            {
                return _StuID.Value;
            }
            set
            {
                _StuID.Value = value;
            }
        }

        public string ClassName
        {
            get
            {
                return _ClassName.Value;
            }
            set
            {
                _ClassName.Value = value;
            }
        }

        public BCardDown()
        {
            // Gather fields: each card is written as one row of card, student and class, 67 bytes.
            _DownNum = new Property(1, eType.Integer, 2);
            _CardID = new Property(2, eType.Gather_S, 18);
            _StuID = new Property(3, eType.Gather_S, 18);
            _ClassName = new Property(4, eType.Gather_S, 31);
        }
    }
}
