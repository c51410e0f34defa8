/*
 * Each constant copies a StatsAction constant, so both names always hold the same string.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// The StatsAction values under the names the trade code uses.
    /// </summary>
    public class StatsType
    {
        /// <summary>
        /// Because this is a const set from another const, the string is fixed at compile time and
        /// can serve as a case label in a switch.
        /// </summary>
        public const string SUCCESS_TRADE = StatsAction.SuccessTrade;
        public const string RECOVER_GEM_COUNT = StatsAction.RecoverGemCount;
        public const string TRADER_COIN_PROFIT = StatsAction.TraderCoinProfit;
        public const string TRADER_GEM_PROFIT = StatsAction.TraderGemProfit;
        public const string TRADER_COIN_LOSS = StatsAction.TraderCoinLoss;
        public const string TRADER_GEM_LOSS = StatsAction.TraderGemLoss;
        public const string JAPAN_MARGINAL_TRADE_PROFIT = StatsAction.JapanMarginalTradeProfit;
        public const string JAPAN_MARGINAL_TRADE_LOSS = StatsAction.JapanMarginalTradeLoss;
    }
}
