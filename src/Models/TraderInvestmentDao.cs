/*
 * Loads every trader investment row into TraderInvestment objects, each with its price bounds,
 * price step, lot, total price cap and recommend time. The class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderInvestmentDao
    {
        private static TraderInvestment Map(DB.TraderInvestment r)
        {
            // MinPrice, MaxPrice and Tid are copied as they are; no value is derived here.
            return new TraderInvestment
            {
                TraderInvestmentId = r.TraderInvestmentId,
                Icon = r.Icon,
                InvestmentType = r.InvestmentType,
                CurrencyType = r.CurrencyType,
                MaxPrice = r.MaxPrice,
                MinPrice = r.MinPrice,
                ChangePriceUnit = r.ChangePriceUnit,
                Lot = r.Lot,
                MaxTotalPrice = r.MaxTotalPrice,
                MaxTotalPriceReducePortion = r.MaxTotalPriceReducePortion,
                InvestmentRecommendTime = r.InvestmentRecommendTime,
                WorldMapId = r.WorldMapId,
                Tid = r.Tid
            };
        }

        public static IEnumerable<TraderInvestment> GetAll()
        {
            // Each call queries the whole table again.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TraderInvestment>().ToList().Select(Map);
        }
    }
}
