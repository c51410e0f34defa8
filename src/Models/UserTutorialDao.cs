/*
 * Converts UserTutorial objects to and from DB.UserTutorial rows, copying the id, TutorialName,
 * RequireTutorialName and ActionType unchanged, and wraps load-all, insert and save on that table.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserTutorialDao
    {
        private static UserTutorial Map(DB.UserTutorial r)
        {
            return new UserTutorial
            {
                UserTutorialId = r.UserTutorialId,
                TutorialName = r.TutorialName,
                RequireTutorialName = r.RequireTutorialName,
                ActionType = r.ActionType
            };
        }

        private static DB.UserTutorial ToRow(UserTutorial x)
        {
            return new DB.UserTutorial
            {
                UserTutorialId = x.UserTutorialId,
                TutorialName = x.TutorialName,
                RequireTutorialName = x.RequireTutorialName,
                ActionType = x.ActionType
            };
        }

        public static IEnumerable<UserTutorial> GetAll()
        {
            // ToList fixes the rows at call time; Select maps them again on every pass, so objects
            // from two passes are distinct instances.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTutorial>().ToList().Select(Map);
        }

        public static void Create(UserTutorial x)
        {
            DB.UserTutorial row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Without this copy, x keeps its pre-insert UserTutorialId and Save would write under
            // that id.
            x.UserTutorialId = row.UserTutorialId;
        }

        /// <summary>
        /// Builds a new row from x at the moment of the call; later changes to x need another Save.
        /// </summary>
        public static void Save(this UserTutorial x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
