/*
 * Reads all news entries from DB.News and maps each one to a Business News with its NewsId,
 * NewsType, InvestmentId and PriceChangeFactor.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class NewsDao
    {
        private static News Map(DB.News r)
        {
            // PriceChangeFactor is passed through without scaling or checks.
            return new News
            {
                NewsId = r.NewsId,
                NewsType = r.NewsType,
                InvestmentId = r.InvestmentId,
                PriceChangeFactor = r.PriceChangeFactor
            };
        }

        public static IEnumerable<News> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.News>().ToList().Select(Map);
        }
    }
}
