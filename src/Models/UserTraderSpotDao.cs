/*
 * Converts UserTraderSpot objects to and from DB.UserTraderSpot rows, copying the id,
 * UserTraderId, Spot, Show and WorldMapId, and wraps load-all, insert and save.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserTraderSpotDao
    {
        private static UserTraderSpot Map(DB.UserTraderSpot r)
        {
            return new UserTraderSpot
            {
                UserTraderSpotId = r.UserTraderSpotId,
                UserTraderId = r.UserTraderId,
                Spot = r.Spot,
                Show = r.Show,
                WorldMapId = r.WorldMapId
            };
        }

        private static DB.UserTraderSpot ToRow(UserTraderSpot x)
        {
            return new DB.UserTraderSpot
            {
                UserTraderSpotId = x.UserTraderSpotId,
                UserTraderId = x.UserTraderId,
                Spot = x.Spot,
                Show = x.Show,
                WorldMapId = x.WorldMapId
            };
        }

        public static IEnumerable<UserTraderSpot> GetAll()
        {
            // The table is read at call time; each pass over the result reruns Map and yields new
            // objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTraderSpot>().ToList().Select(Map);
        }

        public static void Create(UserTraderSpot x)
        {
            DB.UserTraderSpot row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // The key is on the row passed to Insert and is copied to x, so a later Save carries
            // it.
            x.UserTraderSpotId = row.UserTraderSpotId;
        }

        public static void Save(this UserTraderSpot x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
