/*
 * Shows a yes/no prompt with caller-supplied texts and reports the choice once. Init stores the
 * callback. Either button closes the panel, clears the callback, and then calls it with the
 * choice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class YesNoAlertPanelView : BasePanelView
	{
		public Text AlertText;
		public Text YesText;
		public Text NoText;

		private Action<bool> _cb;

		public YesNoAlertPanelView()
		{
		}

		public void Init(string alertText, string yesText, string noText, Action<bool> cb)
		{
			AlertText.text = alertText;
			YesText.text = yesText;
			NoText.text = noText;

			_cb = cb;
		}

		public void OnBtnYesClick()
		{
			OnBtnClick(true);
		}

        public void OnBtnNoClick()
		{
			OnBtnClick(false);
		}

		public void OnBtnClick(bool yes)
		{
			SoundManager.PlayButtonGeneral();

			Close(true);
			if (_cb != null)
			{
				// Clears _cb before invoking it, so a repeated click cannot report the choice
				// twice. This also lets the callback call Init again without having its new
				// callback wiped.
				Action<bool> cb = _cb;
				_cb = null;
				cb(yes);
			}
		}
	}
}
