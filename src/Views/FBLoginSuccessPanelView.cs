/*
 * Confirms a Facebook login and calls the stored action once when OK is pressed.
 */
using System;

namespace IXNETEC.Views
{
    /// <summary>
    /// Confirms the Facebook login; reports once when dismissed.
    /// </summary>
    public class FBLoginSuccessPanelView : BasePanelView
    {
        private Action _onOk;

        public void Init(Action onOk)
        {
            _onOk = onOk;
            UpdateTranslateText();
        }

        public void OnBtnOKClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
            if (_onOk != null)
            {
                var cb = _onOk;
                // The action is cleared before it runs, so a repeated click or a re-entrant call
                // cannot run it again.
                _onOk = null;
                cb();
            }
        }
    }
}
