/*
 * Loads every trader skill row, linking a TraderId to a SkillId with an unlock level and amount,
 * into TraderSkill objects. The class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderSkillDao
    {
        private static TraderSkill Map(DB.TraderSkill r)
        {
            // No check is made that either linked id exists.
            return new TraderSkill
            {
                TraderSkillId = r.TraderSkillId,
                TraderId = r.TraderId,
                SkillId = r.SkillId,
                SkillUnlockLevel = r.SkillUnlockLevel,
                Amount = r.Amount
            };
        }

        public static IEnumerable<TraderSkill> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TraderSkill>().ToList().Select(Map);
        }
    }
}
