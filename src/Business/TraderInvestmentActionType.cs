/*
 * String constants for an investment's state: none, buy recommended, holding or sell recommended.
 */
namespace IXNETEC.Business
{
    public class TraderInvestmentActionType
    {
        public const string None = "None";
        public const string BuyRecommend = "BuyRecommend";
        public const string Holding = "Holding";
        public const string SellRecommend = "SellRecommend";
    }
}
