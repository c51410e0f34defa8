namespace IXNETEC.Business
{
    /// <summary>
    /// The PlayerCustom.Type values, one wardrobe tab each.
    /// </summary>
    public class PlayerCustomType
    {
        public static readonly string[] PlayerCustomTypeArr = { "Head", "Body", "Accessory", "Fire" };
    }
}
