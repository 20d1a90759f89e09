namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Re
{
    /// <summary>
    /// 心跳发送包
    /// </summary>
    public class BHeart:Body.IBase
    {
    }
}
