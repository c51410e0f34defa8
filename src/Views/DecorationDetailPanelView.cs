/*
 * An empty panel; all its behaviour comes from BasePanelView.
 */
namespace IXNETEC.Views
{
    public class DecorationDetailPanelView : BasePanelView
    {
    }
}
