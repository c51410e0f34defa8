namespace IXNETEC.Business
{
    /// <summary>
    /// One tier of an achievement. Tiers of the same AchievementType are told apart by Rating.
    /// </summary>
    public class Achievement
    {
        public int AchievementId { get; set; }

        public string SocialAchievementId { get; set; }

        public string Title { get; set; }

        public int Rating { get; set; }

        public string AchievementType { get; set; }

        public string Icon { get; set; }

        public string BackgroundIcon { get; set; }

        public long Amount { get; set; }

        public string RewardType { get; set; }

        public int RewardAmount { get; set; }

        public bool NewPlayerOnly { get; set; }

        public string AchievementTitleId { get; set; }

        /// <summary>
        /// AchievementType values named in code.
        /// </summary>
        public class Type
        {
            public const string KatchingMomentCount = "KatchingMomentCount";
            public const string CollectCoin = "CollectCoin";
            public const string CoinPerSecond = "CoinPerSecond";
            public const string CoinPerSecond2 = "CoinPerSecond2";
        }
    }
}
