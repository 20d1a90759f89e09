namespace Seldalio.Campus.Protocol.Http.Garrerio.Term2Ser
{
    /// <summary>
    /// 学生考勤签到实体
    /// </summary>
    public class Attendance
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string CardID { get; set; }
        /// <summary>
        /// 考勤时间
        /// </summary>
        public string AttTime { get; set; }
        /// <summary>
        /// 出入状态
        /// </summary>
        public string InOutFlag { get; set; }
        /// <summary>
        /// 考勤状态
        /// </summary>
        public string Status { get; set; }

    }
}
