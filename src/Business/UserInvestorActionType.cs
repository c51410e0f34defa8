/*
 * Investor action states as string constants; being const, each value is compiled into the code
 * that compares or stores it.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// UserInvestor.ActionType values.
    /// </summary>
    public class UserInvestorActionType
    {
        public const string ACTIVE = "Active";
        public const string COME_TRANSITION = "ComeTransition";
        public const string COMPLETE = "Complete";
        public const string COOLDOWN = "Cooldown";
        public const string LEAVE_TRANSITION = "LeaveTransition";
    }
}
