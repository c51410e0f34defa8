/*
 * Reads every tap sequence row into TapSequence objects, each giving gem and token tap count
 * ranges and reward amounts. Nothing is saved.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TapSequenceDao
    {
        private static TapSequence Map(DB.TapSequence r)
        {
            // Each min and max pair is copied unchecked, so a range in the table reaches callers
            // exactly as stored.
            return new TapSequence
            {
                TapSequenceId = r.TapSequenceId,
                Sequence = r.Sequence,
                GemMinTapCount = r.GemMinTapCount,
                GemMaxTapCount = r.GemMaxTapCount,
                TokenMinTapCount = r.TokenMinTapCount,
                TokenMaxTapCount = r.TokenMaxTapCount,
                GemRewardAmount = r.GemRewardAmount,
                TokenRewardAmount = r.TokenRewardAmount
            };
        }

        public static IEnumerable<TapSequence> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TapSequence>().ToList().Select(Map);
        }
    }
}
