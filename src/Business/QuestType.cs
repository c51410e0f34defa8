namespace IXNETEC.Business
{
    /// <summary>
    /// Stored as its number in Quest, UserQuest and UserTask.
    /// </summary>
    public enum QuestType
    {
        Basic = 0,
        Dynamic = 1,
        // What the load calls a started Basic quest to restore when no dynamic cooldown runs.
        Challenge = 0
    }
}
