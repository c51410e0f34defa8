/*
 * A yes/no prompt panel. Init stores a callback and refreshes the translated text. Each button
 * plays the general click sound, reports true (yes) or false (no) to the callback if one was
 * given, and then closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;



namespace IXNETEC.Views
{
	public class iCloudAskToBackupPanelView : BasePanelView
	{
		private Action<bool> _panelCB;

        public iCloudAskToBackupPanelView()
        {
        }

        public void Init(Action<bool> cb)
        {
            _panelCB = cb;
            UpdateTranslateText();
        }

        public void OnBtnNoClick()
        {
            SoundManager.PlayButtonGeneral();

            if (_panelCB != null)
                _panelCB(false);

            Close();
        }

        public void OnBtnYesClick()
        {
            SoundManager.PlayButtonGeneral();

            if (_panelCB != null)
                _panelCB(true);

            Close();
        }
    }
}
