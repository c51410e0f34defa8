/*
 * Yes plays the button sound and then quits the application; No plays the same sound and only
 * closes this panel.
 */
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// Asks before quitting the game.
    /// </summary>
    public class QuitGamePanelView : BasePanelView
    {
        public void OnBtnYesClick()
        {
            SoundManager.PlayButtonGeneral();
            Application.Quit();
        }

        public void OnBtnNoClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
