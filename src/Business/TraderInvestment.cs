/*
 * Data row for a trader investment: its kind and currency, min and max price, a price change unit,
 * lot size, a total price cap with its reduce portion, a recommend time and a world map id.
 */
namespace IXNETEC.Business
{
    public class TraderInvestment
    {
        public int TraderInvestmentId { get; set; }

        public string Icon { get; set; }

        public string InvestmentType { get; set; }

        public string CurrencyType { get; set; }

        public float MaxPrice { get; set; }

        public float MinPrice { get; set; }

        public float ChangePriceUnit { get; set; }

        public int Lot { get; set; }

        public long MaxTotalPrice { get; set; }

        public float MaxTotalPriceReducePortion { get; set; }

        public int InvestmentRecommendTime { get; set; }

        public int WorldMapId { get; set; }

        public string Tid { get; set; }
    }
}
