/*
 * Reads every skill definition row and turns it into a business Skill object. The class has no
 * write path.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class SkillDao
    {
        private static Skill Map(DB.Skill r)
        {
            return new Skill
            {
                SkillId = r.SkillId,
                SkillType = r.SkillType,
                DisplayLocation = r.DisplayLocation,
                Name = r.Name,
                Description = r.Description,
                Icon = r.Icon,
                RequireSkillId = r.RequireSkillId,
                RequireSkillLevel = r.RequireSkillLevel
            };
        }

        public static IEnumerable<Skill> GetAll()
        {
            // ToList fetches all rows now. Select is deferred, so each enumeration of the result
            // runs Map again and yields new Skill objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.Skill>().ToList().Select(Map);
        }
    }
}
