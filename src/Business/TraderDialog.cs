/*
 * Data row holding one dialog string for a trader, tagged with a TraderDialogType string.
 */
namespace IXNETEC.Business
{
    public class TraderDialog
    {
        public int TraderDialogId { get; set; }

        public int TraderId { get; set; }

        public string TraderDialogType { get; set; }

        public string Dialog { get; set; }
    }
}
