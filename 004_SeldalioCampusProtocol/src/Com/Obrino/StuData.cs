/*
 * Holds one student's card number and question type along with a list of Data entries. The two
 * strings are plain get/set wrappers with no checks. Datas is a public field that is never
 * initialized here, so it stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace Seldalio.Campus.Protocol.Com.Obrino
{
    /// <summary>
    /// 学生数据
    /// </summary>
    public class StuData
    {
        /// <summary>
        /// 卡号
        /// </summary>
        string _CardCode;
        /// <summary>
        /// 题目类型
        /// </summary>
        string _TopicType;
        /// <summary>
        /// 数据
        /// </summary>
        public List<Data> Datas;

        public string CardCode
        {
            get
            {
                return _CardCode;
            }
            set
            {
                _CardCode = value;
            }
        }

        public string TopicType
        {
            get
            {
                return _TopicType;
            }
            set
            {
                _TopicType = value;
            }
        }
    }
}
