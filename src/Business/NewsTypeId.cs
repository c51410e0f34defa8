namespace IXNETEC.Business
{
    /// <summary>
    /// News.NewsType values pushed by the trade code.
    /// </summary>
    public class NewsTypeId
    {
        public const string BuyTraderInvestment = "BuyTraderInvestment";
        public const string SellTraderInvestment = "SellTraderInvestment";
    }
}
