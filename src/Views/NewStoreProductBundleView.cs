/*
 * Adds nothing to BasePanelView; all behaviour comes from the base.
 */
namespace IXNETEC.Views
{
    public class NewStoreProductBundleView : BasePanelView
    {
    }
}
