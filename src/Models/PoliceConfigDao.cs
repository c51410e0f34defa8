/*
 * Provides the police settings as Business PoliceConfig objects, one per DB.PoliceConfig row,
 * loaded in full through the static Connection. Map copies TraderCount, the standby, active and
 * leave counts, the bribery coin portion and success chance ranges, and JailTime.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class PoliceConfigDao
    {
        private static PoliceConfig Map(DB.PoliceConfig r)
        {
            // Each Min/Max pair is copied independently, and neither value is checked against the
            // other.
            return new PoliceConfig
            {
                TraderCount = r.TraderCount,
                PoliceStandbyCount = r.PoliceStandbyCount,
                PoliceActiveMinCount = r.PoliceActiveMinCount,
                PoliceActiveMaxCount = r.PoliceActiveMaxCount,
                PoliceLeaveMinCount = r.PoliceLeaveMinCount,
                PoliceLeaveMaxCount = r.PoliceLeaveMaxCount,
                BriberyMinCoinPortion = r.BriberyMinCoinPortion,
                BriberyMaxCoinPortion = r.BriberyMaxCoinPortion,
                BriberyMinSuccessChance = r.BriberyMinSuccessChance,
                BriberyMaxSuccessChance = r.BriberyMaxSuccessChance,
                JailTime = r.JailTime
            };
        }

        public static IEnumerable<PoliceConfig> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.PoliceConfig>().ToList().Select(Map);
        }
    }
}
