/*
 * Adds nothing to BasePanelView; the base supplies all behaviour.
 */
namespace IXNETEC.Views
{
    public class PlayerCustomDetailPanelView : BasePanelView
    {
    }
}
