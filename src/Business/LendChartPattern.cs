namespace IXNETEC.Business
{
    /// <summary>
    /// One price step of a lend chart pattern, looked up by PatternId and IndexPrice.
    /// </summary>
    public class LendChartPattern
    {
        public int PatternId { get; set; }

        public string PatternType { get; set; }

        public int IndexPrice { get; set; }

        public int PatternCount { get; set; }

        public float PriceFlatChance { get; set; }

        public float PriceRiseChance { get; set; }

        public int ChangePriceUnit { get; set; }

        public int MaxUnitChange { get; set; }
    }
}
