namespace IXNETEC.Business
{
    /// <summary>
    /// Stored as its number in UserQuest; a new quest starts Locked.
    /// </summary>
    public enum QuestState
    {
        Locked = 0,
        Ready = 1,
        Started = 2,
        Finished = 3,
        Rewarded = 4,
        CoolDown = 5
    }
}
