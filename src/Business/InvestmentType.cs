namespace IXNETEC.Business
{
    /// <summary>
    /// String constants for investment kinds.
    /// </summary>
    public class InvestmentType
    {
        public const string Stock = "Stock";

        public const string Artifact = "Artifact";

        public const string Bond = "Bond";
    }
}
