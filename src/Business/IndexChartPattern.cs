namespace IXNETEC.Business
{
    /// <summary>
    /// One price step of an index chart pattern.
    /// </summary>
    public class IndexChartPattern
    {
        public int PatternId { get; set; }

        public string PatternType { get; set; }

        public long IndexPrice { get; set; }

        public int PatternCount { get; set; }

        public float PriceFlatChance { get; set; }

        public float PriceRiseChance { get; set; }

        public long ChangePriceUnit { get; set; }

        public int MaxUnitChange { get; set; }
    }
}
