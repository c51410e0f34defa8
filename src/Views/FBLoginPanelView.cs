using System;
using IXNETEC.Services;

namespace IXNETEC.Views
{
    /// <summary>
    /// Facebook sign-in. Each attempt reports once: whether the player is logged in, and the
    /// cloud save found (none from here).
    /// </summary>
    public class FBLoginPanelView : BasePanelView
    {
        private Action<bool, FBSaveDataInfo> _cb;

        public void Init(Action<bool, FBSaveDataInfo> cb)
        {
            _cb = cb;
            UpdateTranslateText();
        }

        public void OnBtnConnectNowClick()
        {
            SoundManager.PlayButtonGeneral();
            FacebookService.Login(delegate(bool success)
            {
                Callback(success);
            });
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Callback(false);
        }

        private void Callback(bool loggedIn)
        {
            Close();
            if (_cb != null)
            {
                var cb = _cb;
                _cb = null;
                cb(loggedIn, null);
            }
        }
    }
}
