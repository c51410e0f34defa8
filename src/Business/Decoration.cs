/*
 * A plain decoration row of settable properties, with no checks or defaults of its own.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// A decoration. Name and SellDialog are translation keys; ThemeId groups a collectable set.
    /// </summary>
    public class Decoration
    {
        public int DecorationId { get; set; }

        public string Name { get; set; }

        public string SellDialog { get; set; }

        public string DecorationType { get; set; }

        public string Image { get; set; }

        public string CurrencyType { get; set; }

        /// <summary>
        /// A long, so prices past the int range fit; EarnCurrencyAmount below is only an int.
        /// </summary>
        public long CurrencyAmount { get; set; }

        public string EarnCurrencyType { get; set; }

        public int EarnCurrencyAmount { get; set; }

        public int EarnCooldownTime { get; set; }

        /// <summary>
        /// Chances and discounts are floats; MinDiscount and MaxDiscount bound one discount range.
        /// </summary>
        public float DecorationTraderChance { get; set; }

        public float MinDiscount { get; set; }

        public float MaxDiscount { get; set; }

        public bool TraderOnly { get; set; }

        public bool NewPlayerOnly { get; set; }

        public bool Default { get; set; }

        public int WorldMapId { get; set; }

        public int ThemeId { get; set; }

        /// <summary>
        /// SkillId, SkillAmount and SkillRank together give the skill the decoration carries.
        /// </summary>
        public int SkillId { get; set; }

        public float SkillAmount { get; set; }

        public int SkillRank { get; set; }
    }
}
