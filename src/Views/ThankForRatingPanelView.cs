/*
 * A rating thank-you panel with one optional callback: OK and close both play a sound, close the
 * panel and run the callback. Send-feedback does the same, then opens the feedback URL.
 */
using System;
using IXNETEC;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class ThankForRatingPanelView : BasePanelView
	{
		private Action _cb;

		public void Init(Action cb = null)
		{
			_cb = cb;
			UpdateTranslateText();
		}

		public void OnBtnOKClick()
		{
			SoundManager.PlayButtonGeneral();
			Close(false);
			if (_cb != null)
			{
				_cb();
			}
		}

		public void OnBtnCloseClick()
		{
			OnBtnOKClick();
		}

		public void OnBtnSendFeedbackClick()
		{
			OnBtnOKClick();
			Application.OpenURL(CommonUIFunction.GetFeedbackText());
		}
	}
}
