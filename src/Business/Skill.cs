namespace IXNETEC.Business
{
    /// <summary>
    /// A player skill. Name and Description are translation keys.
    /// </summary>
    public class Skill
    {
        public int SkillId { get; set; }

        public string SkillType { get; set; }

        public string DisplayLocation { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public int RequireSkillId { get; set; }

        public int RequireSkillLevel { get; set; }
    }
}
