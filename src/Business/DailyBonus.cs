namespace IXNETEC.Business
{
    /// <summary>
    /// One day of a daily bonus group. RewardIdFemale replaces RewardId for female players.
    /// </summary>
    public class DailyBonus
    {
        public int DailyBonusId { get; set; }

        public int GroupId { get; set; }

        public int Day { get; set; }

        public string RewardType { get; set; }

        public int RewardId { get; set; }

        public int RewardIdFemale { get; set; }

        public int RewardAmount { get; set; }
    }
}
