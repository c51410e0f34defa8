/*
 * Loads every translation row, a Key with one text column per language, into TranslationNew
 * objects. Nothing is written.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TranslationDao
    {
        private static TranslationNew Map(DB.TranslationNew r)
        {
            return new TranslationNew
            {
                TranslationId = r.TranslationId,
                Key = r.Key,
                Eng = r.Eng,
                Cn = r.Cn,
                Zh = r.Zh,
                Jp = r.Jp,
                Fr = r.Fr,
                Ptbr = r.Ptbr,
                Kr = r.Kr
            };
        }

        public static IEnumerable<TranslationNew> GetAllNew()
        {
            // Despite the name GetAllNew, this works like the other GetAll methods: it reads the
            // whole table and maps it lazily on each enumeration.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TranslationNew>().ToList().Select(Map);
        }
    }
}
