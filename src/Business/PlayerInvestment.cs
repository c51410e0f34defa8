namespace IXNETEC.Business
{
    /// <summary>
    /// A stock, artifact or bond the player can buy; InvestmentName is a translation key.
    /// </summary>
    public class PlayerInvestment
    {
        public int PlayerInvestmentId { get; set; }

        public string InvestmentName { get; set; }

        public string Icon { get; set; }

        public string InvestmentType { get; set; }

        public int WorldMapId { get; set; }

        public float MinPrice { get; set; }

        public float MaxPrice { get; set; }

        public float ChangePriceUnit { get; set; }

        public int Lot { get; set; }

        public int MaxLot { get; set; }

        public int InvestmentRefreshTime { get; set; }

        public string UnlockCurrencyType { get; set; }

        public long UnlockCurrencyAmount { get; set; }
    }
}
