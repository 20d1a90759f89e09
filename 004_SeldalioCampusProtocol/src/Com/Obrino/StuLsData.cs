using System.Collections.Generic;

namespace Seldalio.Campus.Protocol.Com.Obrino
{
    /// <summary>
    /// 班牌班级通信
    /// </summary>
    public class StuLsData
    {
        /// <summary>
        /// 获取学生打卡CMD
        /// </summary>
        public const string CMD = "0A FF 02 9A 5B";
        /// <summary>
        /// 总帧头
        /// </summary>
        string _Head;
        /// <summary>
        /// 设备板地址
        /// </summary>
        string _Addr;
        /// <summary>
        /// 数据域长度
        /// </summary>
        string _Len;
        /// <summary>
        /// 状态
        /// </summary>
        string _Status;
        /// <summary>
        /// 学生数量
        /// </summary>
        string _TagCount;
        /// <summary>
        /// 学生数据
        /// </summary>
        public List<StuData> StuDatas;
        /// <summary>
        /// fp
        /// </summary>
        public string Head
        {
            get
            {
                return _Head;
            }
            set
            {
                _Head = value;
            }
        }

        /// <summary>
        /// ab
        /// </summary>
        public string Addr
        {
            get
            {
                return _Addr;
            }
            set
            {
                _Addr = value;
            }
        }
        /// <summary>
        /// cd ef
        /// </summary>
        public string Len
        {
            get
            {
                return _Len;
            }
            set {
                _Len = value;
            }
        }
        /// <summary>
        /// 61
        /// </summary>
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
            }
        }
        /// <summary>
        /// 03  3张卡， 04  4张卡
        /// </summary>
        public string TagCount
        {
            get
            {
                return _TagCount;
            }
            set
            {
                _TagCount = value;
            }
        }
    }
}
