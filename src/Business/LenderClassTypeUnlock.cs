namespace IXNETEC.Business
{
    /// <summary>
    /// What it costs to unlock a lender class.
    /// </summary>
    public class LenderClassTypeUnlock
    {
        public int LenderClassType { get; set; }

        public string LenderClassName { get; set; }

        public string LenderClassDescription { get; set; }

        public string RequirementType { get; set; }

        public long RequirementAmount { get; set; }
    }
}
