/*
 * Builds the server's heartbeat reply (operation code "10") by joining, in order, the sync value,
 * serial number, device ID padded to 18 characters, a fixed "0002", the operation code and the
 * check code.
 */
using System.Linq;
using System.Text;

namespace Seldalio.Campus.Protocol.Http.Garrerio.Ser2Term
{
    /// <summary>
    /// 终端心跳返回内容：10
    /// </summary>
    public class SerHeadBeat : SerRes
    {
        /// <summary>
        /// 操作编码
        /// </summary>
        public override string OperationCode
        {
            get
            {
                return "10";
            }
        }
        /// <summary>
        /// 获取报文字符串
        /// </summary>
        /// <returns>报文字符串</returns>
        public override string GetMessageString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Sync);
            stringBuilder.Append(SerialNumber);
            // PadRight only lengthens. An ID longer than 18 characters is kept whole, which pushes
            // every later field out of place.
            stringBuilder.Append(DeviceID.PadRight(18, ' '));
            stringBuilder.Append("0002");
            stringBuilder.Append(OperationCode);
            stringBuilder.Append(ChkCode);
            return stringBuilder.ToString();
        }
    }
}
