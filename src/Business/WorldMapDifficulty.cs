/*
 * String difficulty levels, matched exactly by WorldMap.IsEasy, IsMedium and IsHard.
 */
namespace IXNETEC.Business
{
    public class WorldMapDifficulty
    {
        public const string Easy   = "Easy";
        public const string Medium = "Medium";
        public const string Hard   = "Hard";
    }
}
