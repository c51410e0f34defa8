/*
 * Loads every skill upgrade row and copies its level, cost, amount, duration and cooldown columns
 * into a new SkillUpgrade. Nothing is written back.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class SkillUpgradeDao
    {
        /// <summary>
        /// Plain field copy. A property left out of this initializer keeps the business type's
        /// default after loading.
        /// </summary>
        private static SkillUpgrade Map(DB.SkillUpgrade r)
        {
            return new SkillUpgrade
            {
                SkillUpgradeId = r.SkillUpgradeId,
                SkillId = r.SkillId,
                Level = r.Level,
                CurrencyType = r.CurrencyType,
                CurrencyCost = r.CurrencyCost,
                Amount = r.Amount,
                Duration = r.Duration,
                CooldownTime = r.CooldownTime
            };
        }

        public static IEnumerable<SkillUpgrade> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.SkillUpgrade>().ToList().Select(Map);
        }
    }
}
