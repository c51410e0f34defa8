namespace IXNETEC.Business
{
    /// <summary>
    /// AchievementType values and the families whose names carry an id: "CollectTheme01" is
    /// decoration theme 1, "EventId4" is event 4; "MaxCoinUS" is a max coin reading.
    /// </summary>
    public class AchievementType
    {
        public const string MarginalTradingCount = "MarginalTradingCount";
        public const string TraderSellStock = "TraderSellStock";
        public const string TraderSellBond = "TraderSellBond";
        public const string TraderSellArtifact = "TraderSellArtifact";

        private const string CollectThemePrefix = "CollectTheme";
        private const string EventPrefix = "EventId";
        private const string MaxCoinPrefix = "MaxCoin";

        public static bool IsCollectThemeType(string achievementType)
        {
            return achievementType.StartsWith(CollectThemePrefix);
        }

        /// <summary>
        /// 0 when the name carries no number.
        /// </summary>
        public static int GetCollectThemeId(string achievementType)
        {
            return GetId(achievementType, CollectThemePrefix);
        }

        public static bool IsEventType(string achievementType)
        {
            return achievementType.StartsWith(EventPrefix);
        }

        public static int GetEventId(string achievementType)
        {
            return GetId(achievementType, EventPrefix);
        }

        /// <summary>
        /// "MaxCoin" and the per-map "MaxCoinUS", "MaxCoinJapan", ...: their amount is a reading.
        /// </summary>
        public static bool IsMaxCoinType(string achievementType)
        {
            return achievementType.StartsWith(MaxCoinPrefix);
        }

        private static int GetId(string achievementType, string prefix)
        {
            int id;
            return achievementType.StartsWith(prefix) && int.TryParse(achievementType.Substring(prefix.Length), out id) ? id : 0;
        }
    }
}
