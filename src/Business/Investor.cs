/*
 * A plain investor row: the two TapEventJump fields bound one range, and UnlockWorldMapId names a
 * map.
 */
namespace IXNETEC.Business
{
    public class Investor
    {
        public int InvestorId { get; set; }

        public string InvestorNameKey { get; set; }

        public int UnlockWorldMapId { get; set; }

        public int MinTapEventJump { get; set; }

        public int MaxTapEventJump { get; set; }
    }
}
