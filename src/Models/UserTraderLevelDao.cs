/*
 * Converts UserTraderLevel objects to and from DB.UserTraderLevel rows and wraps load-all, insert
 * and save. Each object carries TraderId and ten level fields, LevelWm1 through LevelWm10, copied
 * one to one. There is no generated id field, so Create copies nothing back.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserTraderLevelDao
    {
        private static UserTraderLevel Map(DB.UserTraderLevel r)
        {
            return new UserTraderLevel
            {
                TraderId = r.TraderId,
                LevelWm1 = r.LevelWm1,
                LevelWm2 = r.LevelWm2,
                LevelWm3 = r.LevelWm3,
                LevelWm4 = r.LevelWm4,
                LevelWm5 = r.LevelWm5,
                LevelWm6 = r.LevelWm6,
                LevelWm7 = r.LevelWm7,
                LevelWm8 = r.LevelWm8,
                LevelWm9 = r.LevelWm9,
                LevelWm10 = r.LevelWm10
            };
        }

        private static DB.UserTraderLevel ToRow(UserTraderLevel x)
        {
            return new DB.UserTraderLevel
            {
                TraderId = x.TraderId,
                LevelWm1 = x.LevelWm1,
                LevelWm2 = x.LevelWm2,
                LevelWm3 = x.LevelWm3,
                LevelWm4 = x.LevelWm4,
                LevelWm5 = x.LevelWm5,
                LevelWm6 = x.LevelWm6,
                LevelWm7 = x.LevelWm7,
                LevelWm8 = x.LevelWm8,
                LevelWm9 = x.LevelWm9,
                LevelWm10 = x.LevelWm10
            };
        }

        public static IEnumerable<UserTraderLevel> GetAll()
        {
            // Rows are read now; mapping reruns on every pass over the result.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTraderLevel>().ToList().Select(Map);
        }

        public static void Create(UserTraderLevel x)
        {
            // Unlike the DAOs that read a key back after Insert, the object keeps only the
            // TraderId the caller set, and ToRow passes that same TraderId to Save.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        public static void Save(this UserTraderLevel x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
