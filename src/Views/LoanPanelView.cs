/*
 * Adds nothing to BasePanelView and relies entirely on inherited behaviour.
 */
namespace IXNETEC.Views
{
    public class LoanPanelView : BasePanelView
    {
    }
}
