/*
 * Adds nothing to BasePanelView; all its behaviour is inherited.
 */
namespace IXNETEC.Views
{
    public class IndexChartPanelView : BasePanelView
    {
    }
}
