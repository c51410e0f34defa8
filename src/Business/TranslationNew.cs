/*
 * Translation row with an id and a Key, plus one string column for each of seven languages.
 */
namespace IXNETEC.Business
{
    public class TranslationNew
    {
        public int TranslationId { get; set; }

        public string Key { get; set; }

        public string Eng { get; set; }

        public string Cn { get; set; }

        public string Zh { get; set; }

        public string Jp { get; set; }

        public string Fr { get; set; }

        public string Ptbr { get; set; }

        public string Kr { get; set; }
    }
}
