namespace IXNETEC.Business
{
    /// <summary>
    /// String constants for investment kinds, and int codes of a trader investment.
    /// </summary>
    public class InvestmentType
    {
        public const string Stock = "Stock";

        public const string Artifact = "Artifact";

        public const string Bond = "Bond";

        public const string STOCK = Stock;
        public const string ARTIFACT = Artifact;
        public const string BOND = Bond;

        /// <summary>
        /// Codes of UserTraderInvestment.InvestmentType (see TraderInvestmentType). Loan is the
        /// gamble of skill 237.
        /// </summary>
        public const int Normal = TraderInvestmentType.Normal;
        public const int Marginal = TraderInvestmentType.Marginal;
        public const int Loan = 2;
        public const int COIN_PORTION = Normal;
        public const int MARGINAL_TRADING = Marginal;
    }
}
