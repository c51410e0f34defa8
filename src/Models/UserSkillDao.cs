/*
 * Converts between the business UserSkill and its database row, DB.UserSkill, and offers three
 * table operations: read every row, insert one, and write one back. Map turns a row into a
 * business object on the way in, and ToRow builds a new row on the way out, so the two must copy
 * the same fields.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserSkillDao
    {
        /// <summary>
        /// Copies each column, the holding cool-down fields included, straight into a fresh
        /// business object; no value is computed.
        /// </summary>
        private static UserSkill Map(DB.UserSkill r)
        {
            return new UserSkill
            {
                UserSkillId = r.UserSkillId,
                SkillId = r.SkillId,
                Level = r.Level,
                ActionType = r.ActionType,
                ActionRemainTime = r.ActionRemainTime,
                WorldMapId = r.WorldMapId,
                LastUpdateTime = r.LastUpdateTime,
                HoldingCoolDownTime = r.HoldingCoolDownTime,
                HoldingCoolDownRemainTime = r.HoldingCoolDownRemainTime,
                HoldingLastUpdateTime = r.HoldingLastUpdateTime,
                Locked = r.Locked
            };
        }

        private static DB.UserSkill ToRow(UserSkill x)
        {
            return new DB.UserSkill
            {
                UserSkillId = x.UserSkillId,
                SkillId = x.SkillId,
                Level = x.Level,
                ActionType = x.ActionType,
                ActionRemainTime = x.ActionRemainTime,
                WorldMapId = x.WorldMapId,
                LastUpdateTime = x.LastUpdateTime,
                HoldingCoolDownTime = x.HoldingCoolDownTime,
                HoldingCoolDownRemainTime = x.HoldingCoolDownRemainTime,
                HoldingLastUpdateTime = x.HoldingLastUpdateTime,
                Locked = x.Locked
            };
        }

        public static IEnumerable<UserSkill> GetAll()
        {
            // ToList reads the whole table now, but Select is lazy: each pass over the result runs
            // Map again and yields new objects, so changes made to objects from one pass are not
            // seen in the next.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserSkill>().ToList().Select(Map);
        }

        public static void Create(UserSkill x)
        {
            DB.UserSkill row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Insert receives the row, not x, so any key it assigns lands on the row and is copied
            // back here; without this, x keeps its old id and later Save calls carry that id.
            x.UserSkillId = row.UserSkillId;
        }

        public static void Save(this UserSkill x)
        {
            // Writes a fresh row built by ToRow from x's values at this moment; edits to x made
            // afterwards reach the database only through another Save.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
