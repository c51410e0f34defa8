/*
 * Loads every trader getcha row, a chance for a currency type and trader rank, into TraderGetcha
 * objects. The class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderGetchaDao
    {
        private static TraderGetcha Map(DB.TraderGetcha r)
        {
            // Chance is copied as stored; nothing here normalizes chances across rows.
            return new TraderGetcha
            {
                TraderGetchaId = r.TraderGetchaId,
                CurrencyType = r.CurrencyType,
                TraderRank = r.TraderRank,
                Chance = r.Chance
            };
        }

        public static IEnumerable<TraderGetcha> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TraderGetcha>().ToList().Select(Map);
        }
    }
}
