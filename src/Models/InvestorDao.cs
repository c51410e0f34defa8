/*
 * Reads all investor definitions from DB.Investor through the static Connection. Each one becomes
 * a Business Investor with its id, InvestorNameKey, UnlockWorldMapId, and the MinTapEventJump and
 * MaxTapEventJump values copied unchecked.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class InvestorDao
    {
        private static Investor Map(DB.Investor r)
        {
            return new Investor
            {
                InvestorId = r.InvestorId,
                InvestorNameKey = r.InvestorNameKey,
                UnlockWorldMapId = r.UnlockWorldMapId,
                MinTapEventJump = r.MinTapEventJump,
                MaxTapEventJump = r.MaxTapEventJump
            };
        }

        public static IEnumerable<Investor> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.Investor>().ToList().Select(Map);
        }
    }
}
