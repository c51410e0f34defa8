/*
 * LenderClassType also keys LenderClassTypeUnlock and InterestDefaultConfig.
 */
namespace IXNETEC.Business
{
    public class Lender
    {
        public int LenderId { get; set; }

        public string LenderName { get; set; }

        public int LenderClassType { get; set; }

        public string LendPeriod { get; set; }

        public float DisplayChance { get; set; }
    }
}
