/*
 * Loads every lender class unlock rule and maps it to a Business LenderClassTypeUnlock. It copies
 * the class type, its name and description, and the RequirementType with its RequirementAmount.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class LenderClassTypeUnlockDao
    {
        private static LenderClassTypeUnlock Map(DB.LenderClassTypeUnlock r)
        {
            return new LenderClassTypeUnlock
            {
                LenderClassType = r.LenderClassType,
                LenderClassName = r.LenderClassName,
                LenderClassDescription = r.LenderClassDescription,
                RequirementType = r.RequirementType,
                RequirementAmount = r.RequirementAmount
            };
        }

        public static IEnumerable<LenderClassTypeUnlock> GetAll()
        {
            // The full table is read into a list on each call, then mapped lazily.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.LenderClassTypeUnlock>().ToList().Select(Map);
        }
    }
}
