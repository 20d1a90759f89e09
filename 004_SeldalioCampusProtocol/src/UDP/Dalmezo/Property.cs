using System;

namespace Seldalio.Campus.Protocol.UDP.Dalmezo
{
    /// <summary>
    /// 包字段：序号、类型、宽度与值，按序号排序
    /// </summary>
    public class Property : IComparable
    {
        private int _No;
        private eType _Type;
        private int _Len;

        public string Value { get; set; }

        public int Len
        {
            get { return _Len; }
        }

        public eType Type
        {
            get { return _Type; }
        }

        public Property(int no, eType type, int len)
        {
            _No = no;
            _Type = type;
            _Len = len;
        }

        public int CompareTo(object obj)
        {
            return _No.CompareTo(((Property)obj)._No);
        }
    }
}
