/*
 * Plain data holder with get/set properties and no logic of its own, so nothing here checks that a
 * minimum stays at or below its maximum or that any value is in range.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// Lending limits of a lender class for one lend period.
    /// </summary>
    public class LenderConfig
    {
        public int LenderClassType { get; set; }

        public string LendPeriod { get; set; }

        public string Currency { get; set; }

        public long InvestmentCap { get; set; }

        public long MinLendAmount { get; set; }

        public int MinPeriodCount { get; set; }

        public int MaxPeriodCount { get; set; }

        /// <summary>
        /// Stored as a float, unlike the whole-number amount and count limits above.
        /// </summary>
        public float MinLendPortion { get; set; }

        public float MaxLendPortion { get; set; }

        public int InterestReturnPeriod { get; set; }
    }
}
