namespace IXNETEC.Business
{
    /// <summary>
    /// A price movement pattern of the player investment InvestmentId.
    /// </summary>
    public class PlayerInvestmentPattern
    {
        public int PlayerInvestmentPatternId { get; set; }

        public int InvestmentId { get; set; }

        public int Pattern { get; set; }

        public int Count { get; set; }

        public float Accuracy { get; set; }

        public int ChangePriceBound { get; set; }
    }
}
