/*
 * Two float default rates held side by side.
 */
namespace IXNETEC.Business
{
    public class HistoricalDefaultConfig
    {
        public float HistoricalDefaultRate { get; set; }

        public float DefaultRate { get; set; }
    }
}
