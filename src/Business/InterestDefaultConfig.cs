/*
 * A default-rate range keyed by LenderClassType, LendPeriod and InterestRate; the first two share
 * Lender's names.
 */
namespace IXNETEC.Business
{
    public class InterestDefaultConfig
    {
        public int LenderClassType { get; set; }

        public string LendPeriod { get; set; }

        public int InterestRate { get; set; }

        public float MinDefaultRate { get; set; }

        public float MaxDefaultRate { get; set; }
    }
}
