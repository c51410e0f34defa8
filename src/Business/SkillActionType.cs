/*
 * String constants for a skill's state; UserDecorationTrader.Reset also uses Cooldown.
 */
namespace IXNETEC.Business
{
    public class SkillActionType
    {
        public const string Idle = "Idle";
        public const string Active = "Active";
        public const string Cooldown = "Cooldown";
    }
}
