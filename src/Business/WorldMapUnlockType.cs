/*
 * Two string values, Locked and Coin, each equal to its identifier.
 */
namespace IXNETEC.Business
{
    public class WorldMapUnlockType
    {
        public const string Locked = "Locked";
        public const string Coin   = "Coin";
    }
}
