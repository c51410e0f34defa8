/*
 * Stores per-user tallies as plain auto-properties: purchases, gem sources and spending, trader
 * and investor results, sale counts, a parallel Japan-prefixed set, token counts and a few flags.
 * None of the setters raise PropertyChanged, so listeners get no updates from these properties.
 * StatsAction holds string keys whose text equals the constant name. Most of the keys also match a
 * UserStats property, but not all do.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserStats : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserStatsId { get; set; }

        /// <summary>
        /// Kept as a free-form string; nothing here parses or validates it.
        /// </summary>
        public string Tutorial { get; set; }

        public bool Retained { get; set; }

        public bool Paid { get; set; }

        public int GemsBought { get; set; }

        public int MailWithVideoGems { get; set; }

        public int MailWithoutVideoGems { get; set; }

        public int InvestorGems { get; set; }

        public int AchievementGems { get; set; }

        public int MakeItRainGemSpent { get; set; }

        public int PowerOfHoldingGemSpent { get; set; }

        public int SkillRefreshGemSpent { get; set; }

        /// <summary>
        /// Coin amounts are long, while most gem and count fields are int. Adding to an int field
        /// past int.MaxValue wraps around in an unchecked context.
        /// </summary>
        public long DecorationCoinSpent { get; set; }

        public int DecorationGemSpent { get; set; }

        public long TraderCoinProfit { get; set; }

        public long TraderCoinLoss { get; set; }

        public int TraderGemProfit { get; set; }

        public int TraderGemLoss { get; set; }

        /// <summary>
        /// Spelled TraderUpgradeCoinsSpent, while the matching StatsAction key is
        /// TraderUpgradeCoinSpent.
        /// </summary>
        public long TraderUpgradeCoinsSpent { get; set; }

        public int InvestorSuccessCount { get; set; }

        public int InvestorFailCount { get; set; }

        public int BondSellCount { get; set; }

        public int ArtifactSellCount { get; set; }

        public int StockSellCount { get; set; }

        public int TraderCoinGetchaCount { get; set; }

        public int TraderGemGetchaCount { get; set; }

        public int TraderCoinDuplicateCount { get; set; }

        public int TraderGemDuplicateCount { get; set; }

        public int VideoViews { get; set; }

        public int NoPayLeaveCount { get; set; }

        public int RecoverGemCount { get; set; }

        public int RecommendTraderGemCount { get; set; }

        /// <summary>
        /// Every Japan-prefixed counter is long, including counts that are int in the unprefixed
        /// set, such as JapanBondSellCount against BondSellCount.
        /// </summary>
        public long JapanTraderCoinProfit { get; set; }

        public long JapanTraderCoinLoss { get; set; }

        public long JapanTraderGemProfit { get; set; }

        public long JapanTraderGemLoss { get; set; }

        public long JapanTraderUpgradeCoinsSpent { get; set; }

        public long JapanInvestorSuccessCount { get; set; }

        public long JapanInvestorFailCount { get; set; }

        public long JapanBondSellCount { get; set; }

        public long JapanArtifactSellCount { get; set; }

        public long JapanStockSellCount { get; set; }

        public long JapanDecorationCoinSpent { get; set; }

        public long JapanDecorationGemSpent { get; set; }

        public long JapanInvestorGems { get; set; }

        public long JapanMarginalTradeProfit { get; set; }

        public long JapanMarginalTradeLoss { get; set; }

        public long TokenCount { get; set; }

        public long TokenBought { get; set; }

        /// <summary>
        /// These boolean flags are false on a new instance.
        /// </summary>
        public bool StarterPack { get; set; }

        public bool ShowRateUsPopup { get; set; }

        public bool FBFollowGem { get; set; }

        public int SuccessTrade { get; set; }
    }

    /// <summary>
    /// Each key's value is the constant's own name. PlayerBondInvested, PlayerArtifactInvested,
    /// PlayerStockInvested, InvestorTokens and KeysBought have no UserStats property of that name,
    /// so a key does not always name a property.
    /// </summary>
    public class StatsAction
    {
        public const string SuccessTrade = "SuccessTrade";
        public const string FBFollowGem = "FBFollowGem";
        public const string ShowRateUsPopup = "ShowRateUsPopup";
        public const string StarterPack = "StarterPack";
        public const string TokenBought = "TokenBought";
        public const string GemsBought = "GemsBought";
        public const string MailWithVideoGems = "MailWithVideoGems";
        public const string MailWithoutVideoGems = "MailWithoutVideoGems";
        public const string InvestorGems = "InvestorGems";
        public const string InvestorTokens = "InvestorTokens";
        public const string AchievementGems = "AchievementGems";
        public const string MakeItRainGemSpent = "MakeItRainGemSpent";
        public const string PowerOfHoldingGemSpent = "PowerOfHoldingGemSpent";
        public const string SkillRefreshGemSpent = "SkillRefreshGemSpent";
        public const string DecorationCoinSpent = "DecorationCoinSpent";
        public const string DecorationGemSpent = "DecorationGemSpent";
        public const string TraderCoinProfit = "TraderCoinProfit";
        public const string TraderCoinLoss = "TraderCoinLoss";
        public const string TraderGemProfit = "TraderGemProfit";
        public const string TraderGemLoss = "TraderGemLoss";
        /// <summary>
        /// Differs by one letter from the TraderUpgradeCoinsSpent property.
        /// </summary>
        public const string TraderUpgradeCoinSpent = "TraderUpgradeCoinSpent";
        public const string InvestorSuccessCount = "InvestorSuccessCount";
        public const string InvestorFailCount = "InvestorFailCount";
        public const string BondSellCount = "BondSellCount";
        public const string ArtifactSellCount = "ArtifactSellCount";
        public const string StockSellCount = "StockSellCount";
        public const string TraderCoinGetchaCount = "TraderCoinGetchaCount";
        public const string TraderGemGetchaCount = "TraderGemGetchaCount";
        public const string TraderCoinDuplicateCount = "TraderCoinDuplicateCount";
        public const string TraderGemDuplicateCount = "TraderGemDuplicateCount";
        public const string VideoViews = "VideoViews";
        public const string NoPayLeaveCount = "NoPayLeaveCount";
        public const string RecoverGemCount = "RecoverGemCount";
        public const string RecommendTraderGemCount = "RecommendTraderGemCount";
        public const string PlayerBondInvested = "PlayerBondInvested";
        public const string PlayerArtifactInvested = "PlayerArtifactInvested";
        public const string PlayerStockInvested = "PlayerStockInvested";
        public const string JapanMarginalTradeProfit = "JapanMarginalTradeProfit";
        public const string JapanMarginalTradeLoss = "JapanMarginalTradeLoss";
        public const string TokenCount = "TokenCount";
        public const string KeysBought = "KeysBought";
    }
}
