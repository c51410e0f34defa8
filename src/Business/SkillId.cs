namespace IXNETEC.Business
{
    /// <summary>
    /// Skill ids named in code, compared with TraderSkill.SkillId.
    /// </summary>
    public enum SkillId
    {
        /// <summary>
        /// While a trader with it is active, traders do not fall asleep.
        /// </summary>
        WhereMoneyNeverSleeps = 217
    }
}
