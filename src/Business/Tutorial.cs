/*
 * Holds the string keys that name tutorial steps, grouped into dialogs, hints and buttons, with
 * later groups prefixed by a world name such as Japan, Spooky or England. Each constant's value is
 * spelled exactly like its identifier, including unusual spellings such as NinethTraderDialog and
 * the Margine keys, so the identifier and the text always match when searching or comparing. The
 * class has no state or behaviour; callers only read the constants.
 */
namespace IXNETEC.Business
{
    public class Tutorial
    {
		/// <summary>
		/// Because these are const strings, callers embed the text when they are compiled. Changing
		/// a value therefore changes the text in every comparison, and strings kept elsewhere with
		/// the old value would no longer match.
		/// </summary>
		public const string AskForNameDialog = "AskForNameDialog";
        public const string IntroDialog = "IntroDialog";
        public const string CoinTapDialog = "CoinTapDialog";
        public const string CoinTapHint = "CoinTapHint";
        public const string PlayerSkillMenuDialog = "PlayerSkillMenuDialog";
        public const string PlayerSkillMenuButton = "PlayerSkillMenuButton";
        public const string PlayerSkillUpgrade = "PlayerSkillUpgrade";
        public const string TapEventDialog = "TapEventDialog";
		/// <summary>
		/// The Dialog, Hint and Button suffixes are part of each value, so related steps such as
		/// TapEventDialog and TapEventHint stay distinct keys.
		/// </summary>
		public const string TapEventHint = "TapEventHint";
        public const string TraderMenuDialog = "TraderMenuDialog";
        public const string TraderMenuButton = "TraderMenuButton";
        public const string HireTraderButton = "HireTraderButton";
        public const string GetchaCoinButton = "GetchaCoinButton";
	    public const string CloseTraderCollectionPanel = "CloseTraderCollectionPanel";
        public const string BuyRecommendButton = "BuyRecommendButton";
        public const string TraderInvestmentDialog = "TraderInvestmentDialog";
        public const string TraderInvestmentBuyButton  = "TraderInvestmentBuyButton";
        public const string SellRecommendButton = "SellRecommendButton";
        public const string PlayerInvestmentMenuDialog = "PlayerInvestmentMenuDialog";
        public const string PlayerInvestmentMenuButton = "PlayerInvestmentMenuButton";
        public const string BuyPlayerInvestmentButton = "BuyPlayerInvestmentButton";
        public const string PlayerInvestmentDetail = "PlayerInvestmentDetail";
        public const string FinishDialog = "FinishDialog";
		public const string KatchingMomentButton = "KatchingMomentButton";
		public const string NinethTraderDialog = "NinethTraderDialog";
		public const string TraderDetailButton = "TraderDetailButton";
		public const string SwitchTraderButton = "SwitchTraderButton";
		public const string WorldMapDialog = "WorldMapDialog";
		public const string WorldMapButton = "WorldMapButton";
		/// <summary>
		/// Keys from here on carry the Japan prefix in both name and value; keep the prefix so the
		/// group's keys search together.
		/// </summary>
		public const string JapanStartDialog = "JapanStartDialog";
		public const string JapanTapEvent = "JapanTapEvent";
		public const string JapanTraderIntroDialog = "JapanTraderIntroDialog";
		public const string JapanMargineBuyButton = "JapanMargineBuyButton";
		public const string JapanMargineTradeDialog = "JapanMargineTradeDialog";
		public const string JapanMargineTradeAcceptButton = "JapanMargineTradeAcceptButton";
		public const string JapanMargineTradeAreYouSureButton = "JapanMargineTradeAreYouSureButton";
		public const string JapanMargineTradeFinishDialog = "JapanMargineTradeFinishDialog";

		/// <summary>
		/// Spooky group; the same rule applies, where the value repeats the identifier exactly,
		/// including the ForcastDialog spelling.
		/// </summary>
		public const string SpookyStartDialog = "SpookyStartDialog";
		public const string SpookyIndexMenuDialog = "SpookyIndexMenuDialog";
		public const string SpookyIndexMenuButton = "SpookyIndexMenuButton";
		public const string SpookyIndexTradeButton = "SpookyIndexTradeButton";
		public const string SpookyIndexBuyHighLowDialog = "SpookyIndexBuyHighLowDialog";
		public const string SpookyIndexBuyHighLowButton = "SpookyIndexBuyHighLowButton";
		public const string SpookyIndexResultReadyDialog = "SpookyIndexResultReadyDialog";
		public const string SpookyIndexResultReadyButton = "SpookyIndexResultReadyButton";
		public const string SpookyIndexResultDialog = "SpookyIndexResultDialog";
		public const string SpookyIndexTraderForcastDialog = "SpookyIndexTraderForcastDialog";

		/// <summary>
		/// England group keys, following the same prefix-and-suffix pattern.
		/// </summary>
		public const string EnglandStartDialog = "EnglandStartDialog";
		public const string EnglandMenuButton = "EnglandMenuButton";
		public const string EnglandLendButton = "EnglandLendButton";
		public const string EnglandLendDialog = "EnglandLendDialog";

		/// <summary>
		/// The only key without a world prefix or feature group.
		/// </summary>
		public const string QuestButton = "QuestButton";


    }
}
