using System;
using IXNETEC.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace IXNETEC.Views
{
    /// <summary>
    /// One-button alert. Init sets the text and an optional callback; confirming plays a sound,
    /// closes the panel and then runs the callback once.
    /// </summary>
    public class AlertPanelView : BasePanelView
    {
        public Text AlertText;

        private Action _cb;

        public void Init(string alertText, Action cb = null)
        {
            AlertText.text = alertText;

            UpdateTranslateText();

            _cb = cb;
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close(true);

            if (_cb != null)
            {
                // The field is cleared before the callback runs, so repeated or re-entrant
                // confirms cannot invoke it twice.
                var cb = _cb;
                _cb = null;
                cb();
            }
        }
    }
}
