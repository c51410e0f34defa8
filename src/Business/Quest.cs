namespace IXNETEC.Business
{
    /// <summary>
    /// RewardAmount2 is the female PlayerCustom id when RewardType is "PlayerCustom". Location 0
    /// means no map requirement.
    /// </summary>
    public class Quest
    {
        public int QuestId { get; set; }

        public QuestType QuestType { get; set; }

        public int TaskGroupId { get; set; }

        public int PrerequisiteQuestId { get; set; }

        public int Location { get; set; }

        public long CoinUnlock { get; set; }

        public string RewardType { get; set; }

        public long RewardAmount { get; set; }

        public long RewardAmount2 { get; set; }
    }
}
