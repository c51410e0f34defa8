/*
 * Loads every DB.PlayerInvestmentPattern row and maps it to a Business PlayerInvestmentPattern
 * with its id, InvestmentId, Pattern, Count, Accuracy and ChangePriceBound.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class PlayerInvestmentPatternDao
    {
        private static PlayerInvestmentPattern Map(DB.PlayerInvestmentPattern r)
        {
            // InvestmentId is copied as a plain value. Map does not check for a matching
            // PlayerInvestment.
            return new PlayerInvestmentPattern
            {
                PlayerInvestmentPatternId = r.PlayerInvestmentPatternId,
                InvestmentId = r.InvestmentId,
                Pattern = r.Pattern,
                Count = r.Count,
                Accuracy = r.Accuracy,
                ChangePriceBound = r.ChangePriceBound
            };
        }

        public static IEnumerable<PlayerInvestmentPattern> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.PlayerInvestmentPattern>().ToList().Select(Map);
        }
    }
}
