/*
 * Data row for one step of a tap reward sequence, placed by Sequence. It gives min and max tap
 * counts and the reward amounts for gems and tokens.
 */
namespace IXNETEC.Business
{
    public class TapSequence
    {
        public int TapSequenceId { get; set; }

        public int Sequence { get; set; }

        public int GemMinTapCount { get; set; }

        public int GemMaxTapCount { get; set; }

        public int TokenMinTapCount { get; set; }

        public int TokenMaxTapCount { get; set; }

        public int GemRewardAmount { get; set; }

        public int TokenRewardAmount { get; set; }
    }
}
