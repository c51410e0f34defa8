namespace IXNETEC.Business
{
    /// <summary>
    /// The chance that a random news item is of NewsType.
    /// </summary>
    public class NewsConfig
    {
        public string NewsType { get; set; }

        public float Chance { get; set; }
    }
}
