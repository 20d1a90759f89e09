using System.Collections.Generic;

namespace Seldalio.Campus.Protocol
{
    /// <summary>
    /// 专门用于记录程序运行日志
    /// </summary>
    public class Logs
    {
        /// <summary>
        /// 导入记录
        /// </summary>
        public static Queue<string> qLog;
    }
}
