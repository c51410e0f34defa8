namespace IXNETEC.Views
{
    /// <summary>
    /// Where the trader detail panel was opened from: the collection (None) or an office seat
    /// (Active).
    /// </summary>
    public enum TraderDetail
    {
        None,
        Active,
    }
}
