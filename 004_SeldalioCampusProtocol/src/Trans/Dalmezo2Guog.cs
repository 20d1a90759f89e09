/*
 * Declares a class with no members, which holds no state and does nothing.
 */
namespace Seldalio.Campus.Protocol.Trans
{
    public class Dalmezo2Guog
    {
    }
}
