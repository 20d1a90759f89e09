namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    /// <summary>
    /// 包体标记接口，包体字段为其 Property 字段
    /// </summary>
    public interface IBase
    {
    }
}
