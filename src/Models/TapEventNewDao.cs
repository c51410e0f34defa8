/*
 * Loads every tap event row into TapEventNew objects, each with its coin tap requirement, jump
 * bound and cooldown range. The class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TapEventNewDao
    {
        private static TapEventNew Map(DB.TapEventNew r)
        {
            // The min and max cooldown values are copied as stored; nothing here compares them.
            return new TapEventNew
            {
                TapEventNewId = r.TapEventNewId,
                CoinTapRequirement = r.CoinTapRequirement,
                MaxJumpBound = r.MaxJumpBound,
                MinRandCooldownTime = r.MinRandCooldownTime,
                MaxRandCoolDownTime = r.MaxRandCoolDownTime
            };
        }

        public static IEnumerable<TapEventNew> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TapEventNew>().ToList().Select(Map);
        }
    }
}
