namespace IXNETEC.Business
{
    /// <summary>
    /// Tutorial steps that the trade code checks; Id is the Tutorial step name.
    /// </summary>
    public class StoryStage
    {
        public static readonly StoryStage TraderInvestmentBuyButton = new StoryStage(Tutorial.TraderInvestmentBuyButton);
        public static readonly StoryStage JapanStartDialog = new StoryStage(Tutorial.JapanStartDialog);
        public static readonly StoryStage JapanMargineTradeFinishDialog = new StoryStage(Tutorial.JapanMargineTradeFinishDialog);

        private StoryStage(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
