/*
 * Reads every stored decoration record and hands it out as a Business Decoration. GetAll loads the
 * whole DB.Decoration table through the static Connection, then Map converts each record field by
 * field.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class DecorationDao
    {
        /// <summary>
        /// Builds a new Business object for each record and copies every property one to one, with
        /// no conversion, defaulting or range check, so MinDiscount and MaxDiscount arrive exactly
        /// as stored.
        /// </summary>
        private static Decoration Map(DB.Decoration r)
        {
            return new Decoration
            {
                DecorationId = r.DecorationId,
                Name = r.Name,
                SellDialog = r.SellDialog,
                DecorationType = r.DecorationType,
                Image = r.Image,
                CurrencyType = r.CurrencyType,
                CurrencyAmount = r.CurrencyAmount,
                EarnCurrencyType = r.EarnCurrencyType,
                EarnCurrencyAmount = r.EarnCurrencyAmount,
                EarnCooldownTime = r.EarnCooldownTime,
                DecorationTraderChance = r.DecorationTraderChance,
                MinDiscount = r.MinDiscount,
                MaxDiscount = r.MaxDiscount,
                TraderOnly = r.TraderOnly,
                NewPlayerOnly = r.NewPlayerOnly,
                Default = r.Default,
                WorldMapId = r.WorldMapId,
                ThemeId = r.ThemeId,
                SkillId = r.SkillId,
                SkillAmount = r.SkillAmount,
                SkillRank = r.SkillRank
            };
        }

        public static IEnumerable<Decoration> GetAll()
        {
            // ToList runs the query at once and holds every row in memory. Select stays lazy, so
            // each enumeration of the result maps the rows again into new objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.Decoration>().ToList().Select(Map);
        }
    }
}
