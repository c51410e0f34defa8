/*
 * Moves UserPlayerInvestment objects between the business layer and DB.UserPlayerInvestment rows
 * through the shared static connection. Map and ToRow copy the same fifteen fields, among them
 * ChartPrice1 to ChartPrice4 and CurrentPrice. GetAll maps each stored row. Create inserts a
 * converted row and copies its key back onto the object, and Save writes a converted row.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserPlayerInvestmentDao
    {
        /// <summary>
        /// Field-for-field copy with no conversion; the four ChartPrice values keep their numbering
        /// and CurrentPrice is copied separately from them.
        /// </summary>
        private static UserPlayerInvestment Map(DB.UserPlayerInvestment r)
        {
            return new UserPlayerInvestment
            {
                UserPlayerInvestmentId = r.UserPlayerInvestmentId,
                InvestmentId = r.InvestmentId,
                LotCount = r.LotCount,
                BuyPrice = r.BuyPrice,
                ChartPrice1 = r.ChartPrice1,
                ChartPrice2 = r.ChartPrice2,
                ChartPrice3 = r.ChartPrice3,
                ChartPrice4 = r.ChartPrice4,
                CurrentPrice = r.CurrentPrice,
                RemainRefreshTime = r.RemainRefreshTime,
                CurrentPattern = r.CurrentPattern,
                RemainPatternCount = r.RemainPatternCount,
                Unlocked = r.Unlocked,
                NewsId = r.NewsId,
                LastUpdateTime = r.LastUpdateTime
            };
        }

        /// <summary>
        /// Inverse of Map, building a new row on every call. A null x throws
        /// NullReferenceException. A field added to the business type must be copied here and in
        /// Map, or it drops in one direction.
        /// </summary>
        private static DB.UserPlayerInvestment ToRow(UserPlayerInvestment x)
        {
            return new DB.UserPlayerInvestment
            {
                UserPlayerInvestmentId = x.UserPlayerInvestmentId,
                InvestmentId = x.InvestmentId,
                LotCount = x.LotCount,
                BuyPrice = x.BuyPrice,
                ChartPrice1 = x.ChartPrice1,
                ChartPrice2 = x.ChartPrice2,
                ChartPrice3 = x.ChartPrice3,
                ChartPrice4 = x.ChartPrice4,
                CurrentPrice = x.CurrentPrice,
                RemainRefreshTime = x.RemainRefreshTime,
                CurrentPattern = x.CurrentPattern,
                RemainPatternCount = x.RemainPatternCount,
                Unlocked = x.Unlocked,
                NewsId = x.NewsId,
                LastUpdateTime = x.LastUpdateTime
            };
        }

        /// <summary>
        /// ToList materialises the whole table, so one query runs per call. Select is deferred, so
        /// enumerating the result again builds new objects from the same list.
        /// </summary>
        public static IEnumerable<UserPlayerInvestment> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPlayerInvestment>().ToList().Select(Map);
        }

        /// <summary>
        /// The row stays in a local so its key can be read once Insert returns.
        /// </summary>
        public static void Create(UserPlayerInvestment x)
        {
            DB.UserPlayerInvestment row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Copies any key the insert set on row back to x, so a later Save of x carries the
            // same UserPlayerInvestmentId.
            x.UserPlayerInvestmentId = row.UserPlayerInvestmentId;
        }

        /// <summary>
        /// Extension method, so callers write investment.Save(). A fresh row goes to the library's
        /// Save and x is left unchanged.
        /// </summary>
        public static void Save(this UserPlayerInvestment x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
