using System.Linq;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The decoration slots of the current world, one line each with the decoration placed in it;
    /// a slot's decoration is switched in the switch panel.
    /// </summary>
    public class DecorationMenuPanelView : BaseBottomPanelView
    {
        public Text DecorationListText;

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            UpdateDecorationList();
        }

        public void OnWorldMapChanged()
        {
            UpdateDecorationList();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateDecorationList();
        }

        public void UpdateDecorationList()
        {
            DecorationListText.text = string.Join("\n", UserService.GetUserDecorationTypeList().Select(x => x.DecorationType + " " + (x.Decoration != null ? UserService.GetTranslatedNewMessage(x.Decoration.Name) : string.Empty)).ToArray());
        }

        public void OnSwitchButtonClick(string decorationType)
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SwitchDecorationMenuPanelView.Show();
            ViewManager.SwitchDecorationMenuPanelView.Init(UserService.GetUserDecorationType(decorationType));
        }
    }
}
