/*
 * Settable data only; each Min and Max pair bounds one range, and rows differ by TraderCount.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// Police timing and bribery ranges for a count of active traders.
    /// </summary>
    public class PoliceConfig
    {
        public int TraderCount { get; set; }

        public int PoliceStandbyCount { get; set; }

        public int PoliceActiveMinCount { get; set; }

        public int PoliceActiveMaxCount { get; set; }

        public int PoliceLeaveMinCount { get; set; }

        public int PoliceLeaveMaxCount { get; set; }

        /// <summary>
        /// The bribery bounds are floats, while the police counts and JailTime are ints.
        /// </summary>
        public float BriberyMinCoinPortion { get; set; }

        public float BriberyMaxCoinPortion { get; set; }

        public float BriberyMinSuccessChance { get; set; }

        public float BriberyMaxSuccessChance { get; set; }

        public int JailTime { get; set; }
    }
}
