namespace IXNETEC.Business
{
    /// <summary>
    /// A player outfit item. Gender is "Male", "Female" or anything else for both; ItemName is a
    /// translation key. UnlockType is a currency with UnlockValue its price, or one of the claim
    /// kinds ("Max Coin", "Achievement", "Event", "Daily").
    /// </summary>
    public class PlayerCustom
    {
        public int PlayerCustomId { get; set; }

        public string Type { get; set; }

        public string Gender { get; set; }

        public string ImageName { get; set; }

        public string ItemName { get; set; }

        public int Sequence { get; set; }

        public int SkillId { get; set; }

        public float SkillAmount { get; set; }

        public int SkillRank { get; set; }

        public string UnlockType { get; set; }

        public string UnlockValue { get; set; }

        /// <summary>
        /// Not a column: set from SkillId when the items are loaded.
        /// </summary>
        public Skill PlayerCustomSkill { get; set; }

        public bool ForMale()
        {
            return Gender != "Female";
        }

        public bool ForFemale()
        {
            return Gender != "Male";
        }

        /// <summary>
        /// The front idle frame of the item, e.g. "hat01_head_front_3".
        /// </summary>
        public string GetDisplaySpriteName()
        {
            switch (Type)
            {
                case "Accessory":
                    return ImageName + "_accessory_front_3";
                case "Head":
                    return ImageName + "_head_front_3";
                case "Body":
                    return ImageName + "_stand_body_front_3";
                default:
                    return ImageName + "_1";
            }
        }

        /// <summary>
        /// UnlockValue as a number, 0 when it is not one (e.g. an achievement key).
        /// </summary>
        public long GetIntUnlockValue()
        {
            long value;
            long.TryParse(UnlockValue, out value);
            return value;
        }

        /// <summary>
        /// True when the item is claimed on a condition instead of bought.
        /// </summary>
        public bool IsClaimCustom()
        {
            return UnlockType == "Max Coin" || UnlockType == "Achievement" || UnlockType == "Event" || UnlockType == "Daily";
        }
    }
}
