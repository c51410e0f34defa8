/*
 * Converts UserPlayer objects to and from DB.UserPlayer rows, and reads, inserts and saves them
 * through the shared static connection. Map and ToRow copy the same nine fields. Create copies the
 * inserted row's UserPlayerId back onto the object, and Save does not.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserPlayerDao
    {
        /// <summary>
        /// Plain field copy; LastUpdateTime and ActionRemainTime arrive exactly as stored.
        /// </summary>
        private static UserPlayer Map(DB.UserPlayer r)
        {
            return new UserPlayer
            {
                UserPlayerId = r.UserPlayerId,
                PlayerCharacterId = r.PlayerCharacterId,
                ActionType = r.ActionType,
                ActionRemainTime = r.ActionRemainTime,
                LastUpdateTime = r.LastUpdateTime,
                TapCountPerSecond = r.TapCountPerSecond,
                PopEarnCoin = r.PopEarnCoin,
                WalkUpFlag = r.WalkUpFlag,
                ActiveSkillId = r.ActiveSkillId
            };
        }

        /// <summary>
        /// Mirror of Map. A field copied in only one of the two methods is lost on a save and load
        /// round trip.
        /// </summary>
        private static DB.UserPlayer ToRow(UserPlayer x)
        {
            return new DB.UserPlayer
            {
                UserPlayerId = x.UserPlayerId,
                PlayerCharacterId = x.PlayerCharacterId,
                ActionType = x.ActionType,
                ActionRemainTime = x.ActionRemainTime,
                LastUpdateTime = x.LastUpdateTime,
                TapCountPerSecond = x.TapCountPerSecond,
                PopEarnCoin = x.PopEarnCoin,
                WalkUpFlag = x.WalkUpFlag,
                ActiveSkillId = x.ActiveSkillId
            };
        }

        /// <summary>
        /// Reads the table in full before mapping; the deferred Select creates new objects on every
        /// enumeration.
        /// </summary>
        public static IEnumerable<UserPlayer> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPlayer>().ToList().Select(Map);
        }

        public static void Create(UserPlayer x)
        {
            DB.UserPlayer row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Passes any key the insert set on row back to x; without it x keeps its earlier
            // UserPlayerId.
            x.UserPlayerId = row.UserPlayerId;
        }

        /// <summary>
        /// Extension method that saves a new row built from x, writing nothing back to x.
        /// </summary>
        public static void Save(this UserPlayer x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
