/*
 * Body for deleting classes. It holds a two-digit count and one class name, which Package reads by
 * reflection from these private Property fields.
 */
using System;
using Seldalio.Campus.Protocol.UDP.Dalmezo.Body;

namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    //删除班级结构
    public class BClassDel : Seldalio.Campus.Protocol.UDP.Dalmezo.Body.IBase
    {
        //数量定义
        private Property _DownNum;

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
        public BClassDel()
        {
            _DownNum = new Property(1, eType.Integer, 2);
            // The name is a plain String, so Package pads or cuts it to 31 bytes as one value and
            // does not split it on commas.
            _ClassName = new Property(2, eType.String, 31);
        }
    }
}
