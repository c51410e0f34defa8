/*
 * Converts UserIndexCompany objects to and from DB.UserIndexCompany rows, and reads, inserts and
 * saves them through the shared static connection. Map and ToRow copy the same eleven fields.
 * GetAll goes through Map, while Create and Save go through ToRow.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserIndexCompanyDao
    {
        /// <summary>
        /// Plain one-to-one copy. A field left out here comes back, after a load, at whatever value
        /// a new UserIndexCompany starts with.
        /// </summary>
        private static UserIndexCompany Map(DB.UserIndexCompany r)
        {
            return new UserIndexCompany
            {
                IndexCompanyId = r.IndexCompanyId,
                IsUnlocked = r.IsUnlocked,
                State = r.State,
                CurrentIndexRecommendationId = r.CurrentIndexRecommendationId,
                OwnedLots = r.OwnedLots,
                RemainRefreshCount = r.RemainRefreshCount,
                IsClaimed = r.IsClaimed,
                OwnedLotType = r.OwnedLotType,
                ResultIndexPrice = r.ResultIndexPrice,
                CooldownRemainTime = r.CooldownRemainTime,
                BuyPrice = r.BuyPrice
            };
        }

        /// <summary>
        /// Mirror of Map; a null x throws NullReferenceException.
        /// </summary>
        private static DB.UserIndexCompany ToRow(UserIndexCompany x)
        {
            return new DB.UserIndexCompany
            {
                IndexCompanyId = x.IndexCompanyId,
                IsUnlocked = x.IsUnlocked,
                State = x.State,
                CurrentIndexRecommendationId = x.CurrentIndexRecommendationId,
                OwnedLots = x.OwnedLots,
                RemainRefreshCount = x.RemainRefreshCount,
                IsClaimed = x.IsClaimed,
                OwnedLotType = x.OwnedLotType,
                ResultIndexPrice = x.ResultIndexPrice,
                CooldownRemainTime = x.CooldownRemainTime,
                BuyPrice = x.BuyPrice
            };
        }

        /// <summary>
        /// The table is read in full by ToList before mapping. Each enumeration of the returned
        /// sequence maps again and creates new objects.
        /// </summary>
        public static IEnumerable<UserIndexCompany> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserIndexCompany>().ToList().Select(Map);
        }

        /// <summary>
        /// Nothing is written back to x after the insert, so x keeps the IndexCompanyId it had
        /// before the call.
        /// </summary>
        public static void Create(UserIndexCompany x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Saves a newly built row; x itself is left unchanged.
        /// </summary>
        public static void Save(this UserIndexCompany x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
