/*
 * When shown, the panel writes the player's name and refreshes its translated texts; the OK button
 * closes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The player has become a trillionaire.
    /// </summary>
    public class TrillionairePanelView : BasePanelView
    {
        public Text PlayerNameText;

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            // Set after base.Show, so the name is read again on every opening.
            PlayerNameText.text = UserService.UserData.PlayerName;
            UpdateTranslateText();
        }

        public void OnBtnOKClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
