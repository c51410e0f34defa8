namespace IXNETEC.Business
{
    /// <summary>
    /// The TraderInvestmentActionType values under the names the trade code uses.
    /// </summary>
    public class UserTraderInvestmentActionType
    {
        public const string BUY_RECOMMEND = TraderInvestmentActionType.BuyRecommend;
        public const string HOLDING = TraderInvestmentActionType.Holding;
        public const string SELL_RECOMMEND = TraderInvestmentActionType.SellRecommend;
    }
}
