namespace IXNETEC.Business
{
    /// <summary>
    /// A kind of mail the mailman brings, drawn by Chance.
    /// </summary>
    public class Mail
    {
        public int MailId { get; set; }

        public string MailType { get; set; }

        public float Amount { get; set; }

        public int Duration { get; set; }

        public float Chance { get; set; }

        public bool Unique { get; set; }

        public bool WatchAds { get; set; }
    }
}
