using System;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// Asks the player to rate the game; reports once whether they went to rate.
    /// </summary>
    public class RateUsPanelView : BasePanelView
    {
        private Action<bool> _cb;

        public void Init(Action<bool> cb)
        {
            _cb = cb;
            UpdateTranslateText();
        }

        public void OnBtnRateClick()
        {
            Application.OpenURL(AppsFlyerService.IXNETECTrackingLinkURL);
            OnBtnClick(true);
        }

        public void OnBtnNoClick()
        {
            OnBtnClick(false);
        }

        private void OnBtnClick(bool goToRate)
        {
            SoundManager.PlayButtonGeneral();
            var cb = _cb;
            _cb = null;
            Close();
            if (cb != null)
            {
                cb(goToRate);
            }
        }

        /// <summary>
        /// Leaving any other way, the back key too, counts as not rating.
        /// </summary>
        public override void Close(bool transition = true)
        {
            base.Close(transition);
            if (_cb != null)
            {
                var cb = _cb;
                _cb = null;
                cb(false);
            }
        }
    }
}
