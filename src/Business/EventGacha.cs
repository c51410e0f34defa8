namespace IXNETEC.Business
{
    /// <summary>
    /// An item of an event gacha. ItemType is "Trader", "Decoration" or "PlayerCustom";
    /// ItemRareType "Bonus" marks the bonus item.
    /// </summary>
    public class EventGacha
    {
        public int EventId { get; set; }

        public int ItemId { get; set; }

        public string ItemType { get; set; }

        public string ItemRareType { get; set; }

        public float Chance { get; set; }
    }
}
