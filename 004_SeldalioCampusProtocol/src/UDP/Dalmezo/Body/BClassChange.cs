/*
 * Body for changing class names. It holds a count and old and new class names as Property objects,
 * and the public strings only read and write their Value. Package reads these private fields by
 * reflection to write or fill the body.
 */
using Seldalio.Campus.Protocol.UDP.Dalmezo.Body;

namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    //修改班级信息结构
    public class BClassChange : IBase
    {
        //要修改的班级个数
        private Property _DownNum;

        //原班级名称
        private Property _OldClassName;

        //现班级名称
        private Property _NewClassName;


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

        public string OldClassName
        {
            get
            {
                return _OldClassName.Value;
            }
            set
            {
                _OldClassName.Value = value;
            }
        }

        public string NewClassName
        {
            get
            {
                return _NewClassName.Value;
            }
            set
            {
                _NewClassName.Value = value;
            }
        }
        //构造
        public BClassChange()
        {
            // The count is an Integer of width 2, so Package zero-pads it: "3" becomes "03".
            _DownNum = new Property(1, eType.Integer, 2);
            // Both names are Gather_S, so each may be a comma list. Package writes them paired row
            // by row: old "A,B" and new "C,D" come out as A, C, B, D, each padded to 31 bytes.
            _OldClassName = new Property(2, eType.Gather_S, 31);
            _NewClassName = new Property(3, eType.Gather_S, 31);
        }
    }
}
