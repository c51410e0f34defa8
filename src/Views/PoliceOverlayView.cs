/*
 * Adds nothing to BasePanelView; its behaviour is all inherited.
 */
namespace IXNETEC.Views
{
    public class PoliceOverlayView : BasePanelView
    {
    }
}
