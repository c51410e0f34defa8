/*
 * Two payment counters held as plain settable ints.
 */
namespace IXNETEC.Business
{
    public class DefaultPeriodCount
    {
        public int TotalPaymentCount { get; set; }

        public int PaymentCount { get; set; }
    }
}
