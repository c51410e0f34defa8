/*
 * Converts UserWorldMap objects to and from DB.UserWorldMap rows and wraps load-all, insert and
 * save. The object has no generated id field of its own, only the WorldMapId the caller supplies.
 * The coin and learning values, the ownership and key flags, TapSeqId, OfflineCoin and
 * PlayerMaxCoin are copied unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserWorldMapDao
    {
        private static UserWorldMap Map(DB.UserWorldMap r)
        {
            return new UserWorldMap
            {
                WorldMapId = r.WorldMapId,
                UserCoin = r.UserCoin,
                UserLearning = r.UserLearning,
                IsOwned = r.IsOwned,
                IsNew = r.IsNew,
                IsKeyEarned = r.IsKeyEarned,
                TapSeqId = r.TapSeqId,
                OfflineCoin = r.OfflineCoin,
                PlayerMaxCoin = r.PlayerMaxCoin
            };
        }

        private static DB.UserWorldMap ToRow(UserWorldMap x)
        {
            return new DB.UserWorldMap
            {
                WorldMapId = x.WorldMapId,
                UserCoin = x.UserCoin,
                UserLearning = x.UserLearning,
                IsOwned = x.IsOwned,
                IsNew = x.IsNew,
                IsKeyEarned = x.IsKeyEarned,
                TapSeqId = x.TapSeqId,
                OfflineCoin = x.OfflineCoin,
                PlayerMaxCoin = x.PlayerMaxCoin
            };
        }

        public static IEnumerable<UserWorldMap> GetAll()
        {
            // Read at call time and mapped anew on each pass.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserWorldMap>().ToList().Select(Map);
        }

        public static void Create(UserWorldMap x)
        {
            // Nothing is read back from the inserted row, since there is no key field to copy;
            // WorldMapId stays as set.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        public static void Save(this UserWorldMap x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
