namespace IXNETEC.Business
{
    /// <summary>
    /// BubbleText.BubbleCharacterType values: who speaks the line.
    /// </summary>
    public class BubbleTextType
    {
        public const string PLAYER = "Player";
        public const string TRADER = "Trader";
    }
}
