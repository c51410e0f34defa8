/*
 * Loads every index company definition and maps it into a Business IndexCompany. The whole
 * DB.IndexCompany table is fetched through the static Connection, then Map copies the identity,
 * display text, unlock cost, PriceMultiplier, MaxLot, CooldownTime and UpgradeSkillId for each
 * row.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class IndexCompanyDao
    {
        private static IndexCompany Map(DB.IndexCompany r)
        {
            return new IndexCompany
            {
                IndexCompanyId = r.IndexCompanyId,
                CompanyName = r.CompanyName,
                CompanyDescription = r.CompanyDescription,
                Icon = r.Icon,
                UnlockCurrencyType = r.UnlockCurrencyType,
                UnlockAmount = r.UnlockAmount,
                PriceMultiplier = r.PriceMultiplier,
                MaxLot = r.MaxLot,
                CooldownTime = r.CooldownTime,
                UpgradeSkillId = r.UpgradeSkillId
            };
        }

        public static IEnumerable<IndexCompany> GetAll()
        {
            // Rows are fetched eagerly here, and conversion happens lazily on each enumeration.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.IndexCompany>().ToList().Select(Map);
        }
    }
}
