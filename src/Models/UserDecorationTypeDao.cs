/*
 * Reads and writes placed decoration records, each holding a decoration id and type, Show and
 * CanRemove flags, an earn currency countdown, a world map id and a last update time. GetAll loads
 * all of them across every world map, and Create inserts one and copies the new
 * UserDecorationTypeId back. Save writes an object through a fresh row and leaves the object
 * itself untouched.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserDecorationTypeDao
    {
        private static UserDecorationType Map(DB.UserDecorationType r)
        {
            return new UserDecorationType
            {
                UserDecorationTypeId = r.UserDecorationTypeId,
                DecorationId = r.DecorationId,
                DecorationType = r.DecorationType,
                Show = r.Show,
                EarnCurrencyRemainTime = r.EarnCurrencyRemainTime,
                WorldMapId = r.WorldMapId,
                LastUpdateTime = r.LastUpdateTime,
                CanRemove = r.CanRemove
            };
        }

        private static DB.UserDecorationType ToRow(UserDecorationType x)
        {
            // Mirror of Map over the same eight fields. Keeping both lists equal is what lets
            // EarnCurrencyRemainTime and LastUpdateTime survive a save and reload.
            return new DB.UserDecorationType
            {
                UserDecorationTypeId = x.UserDecorationTypeId,
                DecorationId = x.DecorationId,
                DecorationType = x.DecorationType,
                Show = x.Show,
                EarnCurrencyRemainTime = x.EarnCurrencyRemainTime,
                WorldMapId = x.WorldMapId,
                LastUpdateTime = x.LastUpdateTime,
                CanRemove = x.CanRemove
            };
        }

        public static IEnumerable<UserDecorationType> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserDecorationType>().ToList().Select(Map);
        }

        public static void Create(UserDecorationType x)
        {
            DB.UserDecorationType row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Reads the id off the same row object that was passed to Insert, so the key the
            // insert leaves there becomes x's.
            x.UserDecorationTypeId = row.UserDecorationTypeId;
        }

        public static void Save(this UserDecorationType x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
