namespace IXNETEC.Business
{
    /// <summary>
    /// An offer of an index company at a trading price, with its target and bonuses.
    /// </summary>
    public class IndexRecommendationConfig
    {
        public int IndexRecommendationConfigId { get; set; }

        public int IndexCompanyId { get; set; }

        public long IndexTradingPrice { get; set; }

        public long TargetIndexPrice { get; set; }

        public int TargetPriceRefreshCount { get; set; }

        public float AppearChance { get; set; }

        public float WinBonus { get; set; }

        public float HighBonus { get; set; }

        public float LowBonus { get; set; }

        public string BonusCurrencyType { get; set; }
    }
}
