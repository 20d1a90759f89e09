/*
 * Reply body with a single result code, a one-digit Integer that ConBody fills from the byte after
 * the packet head.
 */
namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    public class BResult : IBase
    {
        internal Property _ResultCode;

        public string ResultCode
        {
            get
            {
                return _ResultCode.Value;
            }
            set
            {
                _ResultCode.Value = value;
            }
        }

        public BResult()
        {
            _ResultCode = new Property(1, eType.Integer, 1);
        }
    }
}
