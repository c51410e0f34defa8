/*
 * Each constant takes its value from TraderActionType, so the trade code's name and that member
 * always hold the same text.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// The TraderActionType values under the names the trade code uses.
    /// </summary>
    public class UserTraderActionType
    {
        /// <summary>
        /// Const values are fixed at build time, which requires every TraderActionType member used
        /// here to be a constant as well.
        /// </summary>
        public const string IDLE = TraderActionType.Idle;
        public const string IDLE_FRENZY = TraderActionType.IdleFrenzy;
        public const string IDLE_STOP = TraderActionType.IdleStop;
        public const string BUY_RETURN = TraderActionType.BuyReturn;
        public const string BUY_RETURN_FAIL = TraderActionType.BuyReturnFail;
        public const string SELL_TRANSITION = TraderActionType.SellTransition;
        public const string SELL_RECOMMEND = TraderActionType.SellRecommend;
        public const string SELL_RETURN = TraderActionType.SellReturn;
        public const string SELL_RETURN_FAIL = TraderActionType.SellReturnFail;
        public const string DISABLED = TraderActionType.Disabled;
        public const string POLICE_ACTIVE = TraderActionType.PoliceActive;
    }
}
