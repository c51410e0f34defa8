/*
 * Data row for one level of a skill upgrade: currency type and cost, effect amount, duration and
 * cooldown time.
 */
namespace IXNETEC.Business
{
    public class SkillUpgrade
    {
        public int SkillUpgradeId { get; set; }

        public int SkillId { get; set; }

        public int Level { get; set; }

        public string CurrencyType { get; set; }

        public long CurrencyCost { get; set; }

        public float Amount { get; set; }

        public int Duration { get; set; }

        public int CooldownTime { get; set; }
    }
}
