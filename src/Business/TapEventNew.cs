/*
 * Data row of tap event settings: coin tap requirement, maximum jump bound, and the min and max of
 * a random cooldown.
 */
namespace IXNETEC.Business
{
    public class TapEventNew
    {
        public int TapEventNewId { get; set; }

        public int CoinTapRequirement { get; set; }

        public int MaxJumpBound { get; set; }

        public int MinRandCooldownTime { get; set; }

        public float MaxRandCoolDownTime { get; set; }
    }
}
