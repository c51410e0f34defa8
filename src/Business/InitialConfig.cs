namespace IXNETEC.Business
{
    /// <summary>
    /// The single row of starting values for a new game.
    /// </summary>
    public class InitialConfig
    {
        public int FirstGetchaTraderId { get; set; }

        public long InitialCoin { get; set; }

        public long InitialGem { get; set; }

        public long InitialLearning { get; set; }

        public long InitialTapEventRequireAmount { get; set; }

        public long InitialTraderInvestmentProfitCount { get; set; }

        public int WorldMapId { get; set; }
    }
}
