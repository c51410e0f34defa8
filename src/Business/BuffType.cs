/*
 * String constants naming buff kinds. They are compared as plain strings rather than an enum, so
 * the spelling must match wherever a buff type is stored or checked.
 */
namespace IXNETEC.Business
{
    public class BuffType
    {
        public const string None = "None";
        public const string MajorTrade = "MajorTrade";
        /// <summary>
        /// Same text as UserBuff.CoinHold, so values taken from either class compare equal.
        /// </summary>
        public const string CoinHold = "CoinHold";
        public const string AutomatedTrading = "AutomatedTrading";
        public const string Overpowered = "Overpowered";

        public const string GemRecoverReduce = "GemRecoverReduce";
        public const string MarginalTradersBorrowAdd = "MarginalTradersBorrowAdd";
        public const string GrpTraderAccuracyIncrease = "GrpTraderAccuracyIncrease";
        public const string GrpPlayerInvestRefreshReduce = "GrpPlayerInvestRefreshReduce";
    }
}
