/*
 * Supplies all player investment definitions as Business PlayerInvestment objects. GetAll reads
 * the complete DB.PlayerInvestment table through the static Connection. Map then copies each row's
 * identity, WorldMapId, price range and step, lot settings, refresh time and unlock cost.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class PlayerInvestmentDao
    {
        private static PlayerInvestment Map(DB.PlayerInvestment r)
        {
            // MinPrice, MaxPrice, Lot and MaxLot are copied as stored, and no ordering between
            // them is enforced here.
            return new PlayerInvestment
            {
                PlayerInvestmentId = r.PlayerInvestmentId,
                InvestmentName = r.InvestmentName,
                Icon = r.Icon,
                InvestmentType = r.InvestmentType,
                WorldMapId = r.WorldMapId,
                MinPrice = r.MinPrice,
                MaxPrice = r.MaxPrice,
                ChangePriceUnit = r.ChangePriceUnit,
                Lot = r.Lot,
                MaxLot = r.MaxLot,
                InvestmentRefreshTime = r.InvestmentRefreshTime,
                UnlockCurrencyType = r.UnlockCurrencyType,
                UnlockCurrencyAmount = r.UnlockCurrencyAmount
            };
        }

        public static IEnumerable<PlayerInvestment> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.PlayerInvestment>().ToList().Select(Map);
        }
    }
}
