/*
 * Each constant's string equals its own name and is compared with the BubbleTextType of loaded
 * BubbleText rows.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// BubbleText.BubbleTextType values: the moment a line is said.
    /// </summary>
    public class BubbleTextId
    {
        /// <summary>
        /// Matching is by exact string, so a change in case or spelling finds no lines.
        /// </summary>
        public const string TraderAccused = "TraderAccused";
        public const string TraderInvestmentBuyAccept = "TraderInvestmentBuyAccept";
        public const string TraderInvestmentBuyReject = "TraderInvestmentBuyReject";
        public const string TraderInvestmentSellLoss = "TraderInvestmentSellLoss";
        public const string TraderInvestmentSellProfit = "TraderInvestmentSellProfit";
        public const string TraderInvestmentSellRecover = "TraderInvestmentSellRecover";
    }
}
