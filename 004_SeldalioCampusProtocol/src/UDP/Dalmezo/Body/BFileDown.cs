namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    /// <summary>
    /// 下发文件：FD
    /// </summary>
    public class BFileDown : IBase
    {
        //文件名
        private Property _FileName;

        //文件长度
        private Property _FileLen;

        public string FileName
        {
            get
            {
                return _FileName.Value;
            }
            set
            {
                _FileName.Value = value;
            }
        }

        public string FileLen
        {
            get
            {
                return _FileLen.Value;
            }
            set
            {
                _FileLen.Value = value;
            }
        }

        public BFileDown()
        {
            // File name, 31 bytes padded with spaces, then its length in 10 digits.
            _FileName = new Property(1, eType.String, 31);
            _FileLen = new Property(2, eType.Integer, 10);
        }
    }
}
