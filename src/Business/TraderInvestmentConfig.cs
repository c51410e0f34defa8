/*
 * Settings row tied to an investment type, currency type, trader rank and world map id. It gives
 * buy and sell accuracy with price unit multipliers, investment duration, min and max portions for
 * normal and marginal trades, a gem recovery value, and coin portion buy and sell multipliers.
 */
namespace IXNETEC.Business
{
    public class TraderInvestmentConfig
    {
        public int TraderInvestmentConfigId { get; set; }

        public string InvestmentType { get; set; }

        public string CurrencyType { get; set; }

        public int TraderRank { get; set; }

        public float BuyAccuracy { get; set; }

        public int BuyChangePriceUnitMultiplier { get; set; }

        public float SellAccuracy { get; set; }

        public int SellChangePriceUnitMultiplier { get; set; }

        public int InvestmentDuration { get; set; }

        public float MinPortion { get; set; }

        public float MaxPortion { get; set; }

        public float MinMarginalPortion { get; set; }

        public float MaxMarginalPortion { get; set; }

        public int RecoverGem { get; set; }

        public int WorldMapId { get; set; }

        public float CoinPortionBuyMultiplier { get; set; }

        public float CoinPortionSellMultiplier { get; set; }
    }
}
