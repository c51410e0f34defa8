/*
 * String constants naming where a skill is displayed: Menu, Index or Bank.
 */
namespace IXNETEC.Business
{
    public class SkillDisplayLocation
    {
        public const string Menu = "Menu";
        public const string Index = "Index";
        public const string Bank = "Bank";
    }
}
