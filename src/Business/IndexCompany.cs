namespace IXNETEC.Business
{
    /// <summary>
    /// A company of the index trading; CompanyName and CompanyDescription are translation keys.
    /// </summary>
    public class IndexCompany
    {
        public int IndexCompanyId { get; set; }

        public string CompanyName { get; set; }

        public string CompanyDescription { get; set; }

        public string Icon { get; set; }

        public string UnlockCurrencyType { get; set; }

        public long UnlockAmount { get; set; }

        public float PriceMultiplier { get; set; }

        public int MaxLot { get; set; }

        public int CooldownTime { get; set; }

        public int UpgradeSkillId { get; set; }
    }
}
