/*
 * Loads every daily bonus row from the static database connection and maps each into a business
 * DailyBonus object.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class DailyBonusDao
    {
        /// <summary>
        /// Both RewardId and RewardIdFemale are copied alongside the other fields.
        /// </summary>
        private static DailyBonus Map(DB.DailyBonus dailyBonus)
        {
            return new DailyBonus
            {
                DailyBonusId = dailyBonus.DailyBonusId,
                GroupId = dailyBonus.GroupId,
                Day = dailyBonus.Day,
                RewardType = dailyBonus.RewardType,
                RewardId = dailyBonus.RewardId,
                RewardIdFemale = dailyBonus.RewardIdFemale,
                RewardAmount = dailyBonus.RewardAmount
            };
        }
    
        /// <summary>
        /// The table is read in full by ToList; each enumeration of the result maps the rows again.
        /// </summary>
        public static IEnumerable<DailyBonus> GetAll()
        {
            // Convert all rows to DailyBonus view data object
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.DailyBonus>()
                .ToList()
                .Select(Map);
        }
    }
}
