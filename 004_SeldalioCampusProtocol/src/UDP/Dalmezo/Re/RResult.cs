namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Re
{
    /// <summary>
    /// 卡与班级指令的应答：F1-F6、FD
    /// </summary>
    public class RResult : Body.IBase
    {
        //结果码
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

        public RResult()
        {
            // One result character: the device's answer to a card or class command.
            _ResultCode = new Property(1, eType.String, 1);
        }
    }
}
