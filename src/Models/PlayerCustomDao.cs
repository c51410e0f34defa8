/*
 * Loads every DB.PlayerCustom row and maps it to a Business PlayerCustom. It copies the Type,
 * Gender, image and item names, Sequence, skill values and unlock condition.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class PlayerCustomDao
    {
        private static PlayerCustom Map(DB.PlayerCustom r)
        {
            // Sequence is copied, but GetAll does not sort by it, so callers that need that order
            // must sort the result themselves.
            return new PlayerCustom
            {
                PlayerCustomId = r.PlayerCustomId,
                Type = r.Type,
                Gender = r.Gender,
                ImageName = r.ImageName,
                ItemName = r.ItemName,
                Sequence = r.Sequence,
                SkillId = r.SkillId,
                SkillAmount = r.SkillAmount,
                SkillRank = r.SkillRank,
                UnlockType = r.UnlockType,
                UnlockValue = r.UnlockValue
            };
        }

        public static IEnumerable<PlayerCustom> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.PlayerCustom>().ToList().Select(Map);
        }
    }
}
