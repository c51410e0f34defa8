/*
 * Links a trader to a skill with an unlock level and an amount, and formats that amount for
 * display.
 */
using System;

namespace IXNETEC.Business
{
    public class TraderSkill
    {
        private string _skillNameKey;

        public int TraderSkillId { get; set; }

        public int TraderId { get; set; }

        public int SkillId { get; set; }

        public string SkillName
        {
            get
            {
                if (_skillNameKey == null)
                {
                    // The key is built from TraderId, not SkillId, so TraderId 3 gives
                    // "TraderSkillName3".
                    _skillNameKey = string.Format("TraderSkillName{0}", TraderId);
                }
                return _skillNameKey;
            }
        }

        public int SkillUnlockLevel { get; set; }

        public float Amount { get; set; }

        public Skill Skill { get; set; }

        public string GetAmountStr()
        {
            var amount = Amount;
            // Fractions display as percents, so 0.25 becomes 25.
            if (Amount > 0 && Amount < 1)
            {
                amount = amount * 100f;
            }
            else if ((int) Amount == 1 && SkillId != 206 && SkillId != 405)
            {
                // The (int) cast truncates, so any Amount from 1 up to below 2 lands here. For
                // example, 1.5 becomes 150, unless SkillId is 206 or 405, where it stays 1.5.
                amount = amount * 100f;
            }
            // Abs drops the sign, so -0.2 shows as 0.2, since (int)-0.2 is 0 and neither branch
            // applies. Values of 2 or more print unchanged.
            return Math.Abs(amount) + "";
        }

    }
}
