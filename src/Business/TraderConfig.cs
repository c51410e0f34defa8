/*
 * Global trader settings row: active trader count, buy and sell recommend times, sleep cooldown,
 * premium and normal frenzy chances, a tap-event addition and the marginal trade cooldown.
 */
namespace IXNETEC.Business
{
    public class TraderConfig
    {
        public int TraderConfigId { get; set; }

        public int ActiveTraderCount { get; set; }

        public int NextBuyRecommendTime { get; set; }

        public int NextSellRecommendTime { get; set; }

        public int TraderSleepCooldownTime { get; set; }

        public float PremiumFrenzyChance { get; set; }

        public float NormalFrenzyChance { get; set; }

        public int InvestorTapEventAdd { get; set; }

        public float MarginalTradeCoolDownTime { get; set; }
    }
}
