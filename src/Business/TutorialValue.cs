/*
 * Holds a single long threshold constant named for unlocking the world map.
 */
namespace IXNETEC.Business
{
    public class TutorialValue
    {
        
		public const long WorldMapUnlockValue = 1000000;
    }
}
