using System;

namespace IXNETEC.Views
{
    /// <summary>
    /// What changed in this version; reports once when dismissed.
    /// </summary>
    public class WhatsNewPanelView : BasePanelView
    {
        private Action _onClosed;

        public void Init(Action onClosed)
        {
            _onClosed = onClosed;
            UpdateTranslateText();
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// Every way out reports, the back key too.
        /// </summary>
        public override void Close(bool transition = true)
        {
            base.Close(transition);
            if (_onClosed != null)
            {
                var cb = _onClosed;
                _onClosed = null;
                cb();
            }
        }
    }
}
