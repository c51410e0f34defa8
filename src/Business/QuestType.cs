namespace IXNETEC.Business
{
    /// <summary>
    /// Stored as its number in Quest, UserQuest and UserTask.
    /// </summary>
    public enum QuestType
    {
        Basic = 0,
        Dynamic = 1,
        Challenge = 2
    }
}
