using System;
using System.Collections.Generic;
using Seldalio.Campus.Protocol.Hid;

namespace Seldalio.Campus.Protocol.Com.Obrino
{
    /// <summary>
    /// 解析接收器应答帧（十六进制文本）
    /// </summary>
    public static class TransData
    {
        /// <summary>
        /// 取出一帧：帧头1、板地址1、数据域长度2（其后的字节数）、状态1、卡数1，
        /// 每张卡：卡号4、题型1、答案每题1字节（位0-5为A-F，位6为×，位7为√）。
        /// 解析掉的部分从 hex 中去掉；不足一帧时清空 hex 并返回 null。
        /// </summary>
        public static StuLsData Trans(ref string hex)
        {
            if (hex.Length < 12)
            {
                hex = "";
                return null;
            }
            int len = Convert.ToInt32(hex.Substring(4, 4), 16);
            if (hex.Length < 8 + len * 2)
            {
                hex = "";
                return null;
            }
            StuLsData stus = new StuLsData();
            stus.Head = hex.Substring(0, 2);
            stus.Addr = hex.Substring(2, 2);
            stus.Len = hex.Substring(4, 4);
            stus.Status = hex.Substring(8, 2);
            stus.TagCount = hex.Substring(10, 2);
            stus.StuDatas = new List<StuData>();
            int count = Convert.ToInt32(stus.TagCount, 16);
            // 每张卡的字节数相同，由数据域长度均分
            int cardLen = count == 0 ? 0 : (len - 2) / count;
            for (int i = 0; i < count; i++)
            {
                int p = 12 + i * cardLen * 2;
                StuData sd = new StuData();
                sd.CardCode = hex.Substring(p, 8);
                sd.TopicType = hex.Substring(p + 8, 2);
                sd.Datas = new List<Data>();
                for (int a = 5; a < cardLen; a++)
                {
                    sd.Datas.Add(new Data { Ans = GarrerioAPI.GetAns(hex.Substring(p + a * 2, 2)) });
                }
                stus.StuDatas.Add(sd);
            }
            hex = hex.Substring(8 + len * 2);
            return stus;
        }
    }
}
