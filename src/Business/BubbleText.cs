namespace IXNETEC.Business
{
    /// <summary>
    /// A line of speech bubble text; TraderId 0 marks the generic lines.
    /// </summary>
    public class BubbleText
    {
        public int BubbleTextId { get; set; }

        public string BubbleTextKey { get; set; }

        public string BubbleTextType { get; set; }

        public string BubbleCharacterType { get; set; }

        public int TraderId { get; set; }

        public string Text { get; set; }
    }
}
