/*
 * String constants for a trader's current action. They fall into idle variants, buy and sell
 * transitions with recommend and return outcomes, a disabled state, and police and jail states.
 */
namespace IXNETEC.Business
{
    public class TraderActionType
    {
        public const string Idle = "Idle";
        public const string IdleFrenzy = "IdleFrenzy";
        public const string IdleStop = "IdleStop";
        public const string IdleSleep = "IdleSleep";
        public const string IdleAwake = "IdleAwake";

        public const string BuyTransition = "BuyTransition";
        public const string BuyRecommend = "BuyRecommend";
        public const string SellTransition = "SellTransition";
        public const string SellRecommend = "SellRecommend";
        public const string BuyReturn = "BuyReturn";
        /// <summary>
        /// Each buy and sell return has a Fail counterpart, so code that checks return states must
        /// handle both strings.
        /// </summary>
        public const string BuyReturnFail = "BuyReturnFail";
        public const string SellReturn = "SellReturn";
        public const string SellReturnFail = "SellReturnFail";

        public const string Disabled = "Disabled";

        public const string PoliceActive = "PoliceActive";
        public const string PoliceSuccess = "PoliceSuccess";
        public const string JailTransition = "JailTransition";
        public const string Jail = "Jail";
    }
}
