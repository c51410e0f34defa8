/*
 * A panel type that adds nothing to BasePanelView.
 */
namespace IXNETEC.Views
{
    public class SkillRewardPanelView : BasePanelView
    {
    }
}
