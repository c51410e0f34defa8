/*
 * One object holds every tuning value as a settable property, with no logic. Counts and cooldowns
 * are ints, rates, chances and multipliers are floats, and the larger amounts, namely the mail
 * coin bounds, the success token rewards and the event gacha requirement, are longs.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// The single row of game-wide tuning values. Times are in seconds.
    /// </summary>
    public class GeneralConfig
    {
        public float ActualBuffer { get; set; }

        public int AdsGemCooldownTime { get; set; }

        public float BaseTraderGemTradeChance { get; set; }

        public int CoinGetchaDuplicateLearning { get; set; }

        public int DecorationTraderCooldownTime { get; set; }

        public float DecorationTraderMaxCoinMultiplier { get; set; }

        public int DecorationTraderPeriod { get; set; }

        public int DistinctTraderCount { get; set; }

        /// <summary>
        /// Low end of a range whose high end is EventGachaUniqueMax.
        /// </summary>
        public int EventGachaUniqueMin { get; set; }

        public int EventGachaUniqueMax { get; set; }

        /// <summary>
        /// A long, so requirements past the int range fit.
        /// </summary>
        public long EventStartGachaRequirement { get; set; }

        public int FirstStarterBundle { get; set; }

        public int FiveStarGemGachaDuplicateToken { get; set; }

        public int FourStarGemGachaDuplicateToken { get; set; }

        public int GemGetchaDuplicateLearning { get; set; }

        /// <summary>
        /// Low end of a tap count range whose high end is GemTapCountMax; the Learning and Token
        /// tap counts below use the same Min and Max pattern.
        /// </summary>
        public int GemTapCountMin { get; set; }

        public int GemTapCountMax { get; set; }

        public int IndexChartRefreshInterval { get; set; }

        public int IndexTradingRefreshLearningCostPerMinute { get; set; }

        public int IndexTradingSuccessCount { get; set; }

        public long IndexTradingSuccessTokenReward { get; set; }

        public int LearningTapCountMin { get; set; }

        public int LearningTapCountMax { get; set; }

        public int LendChartRefreshInterval { get; set; }

        public int LendSuccessCount { get; set; }

        public long LendSuccessTokenReward { get; set; }

        /// <summary>
        /// MailCoinCap and MailCoinMinValue are longs, so coin bounds beyond the int range fit.
        /// </summary>
        public long MailCoinCap { get; set; }

        public long MailCoinMinValue { get; set; }

        public int MailCooldownTime { get; set; }

        /// <summary>
        /// Bounds one range of default rates; InterestDefaultConfig carries pairs of the same names
        /// for each lender class.
        /// </summary>
        public float MinDefaultRate { get; set; }

        public float MaxDefaultRate { get; set; }

        public float MaxTradeChance { get; set; }

        public int MaxTraderSpot { get; set; }

        public int NewsCooldownTime { get; set; }

        public float OfflineVaultCapPercentage { get; set; }

        public int PlayerDisablePeriod { get; set; }

        /// <summary>
        /// The only time given as a float, so a fraction of a second can be set, unlike the int
        /// cooldowns.
        /// </summary>
        public float QuestRefreshTime { get; set; }

        public int RecommendTraderCooldownTime { get; set; }

        public int RecommendTraderPeriod { get; set; }

        public int TapEventDuration { get; set; }

        public float TapEventLearningMultiplier { get; set; }

        public int TokenGachaDuplicateGem { get; set; }

        public int TokenTapCountMin { get; set; }

        public int TokenTapCountMax { get; set; }
    }
}
