/*
 * Loads every DB.NewsConfig row and maps it to a Business NewsConfig that pairs a NewsType with
 * its Chance, copied as stored.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class NewsConfigDao
    {
        private static NewsConfig Map(DB.NewsConfig r)
        {
            return new NewsConfig
            {
                NewsType = r.NewsType,
                Chance = r.Chance
            };
        }

        public static IEnumerable<NewsConfig> GetAll()
        {
            // Chances are not normalised here.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.NewsConfig>().ToList().Select(Map);
        }
    }
}
