/*
 * Maps UserPlayerCustom objects to DB.UserPlayerCustom rows and back, copying PlayerCustomId,
 * Owned and Wear. Items are read, inserted and saved through the shared connection. Create writes
 * nothing back to the object.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserPlayerCustomDao
    {
        private static UserPlayerCustom Map(DB.UserPlayerCustom r)
        {
            return new UserPlayerCustom
            {
                PlayerCustomId = r.PlayerCustomId,
                Owned = r.Owned,
                Wear = r.Wear
            };
        }

        private static DB.UserPlayerCustom ToRow(UserPlayerCustom x)
        {
            return new DB.UserPlayerCustom
            {
                PlayerCustomId = x.PlayerCustomId,
                Owned = x.Owned,
                Wear = x.Wear
            };
        }

        /// <summary>
        /// ToList loads every row once, and each enumeration of the result maps into new objects.
        /// </summary>
        public static IEnumerable<UserPlayerCustom> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPlayerCustom>().ToList().Select(Map);
        }

        /// <summary>
        /// PlayerCustomId comes from x as set by the caller; x is not updated after the insert.
        /// </summary>
        public static void Create(UserPlayerCustom x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Saves a freshly built row and leaves x unchanged.
        /// </summary>
        public static void Save(this UserPlayerCustom x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
