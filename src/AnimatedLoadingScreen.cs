/*
 * Shows a loading label whose text cycles through one, two and three trailing dots until hidden.
 * Show(true) fetches the translated message, resets the frame and starts RunLoadingAnimation.
 * Show(false) clears the flags that the loop and its guard read.
 */
using System.Collections;
using IXNETEC.Managers;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedLoadingScreen : IXNETEC.Views.BaseView
{	
	public Text LoadText;
	public Image HeadImage;

	public float LoadAnimationRefreshTime = 0.5f;

	private bool _isShowing;
	private bool _isRunningCoroutine;
	private int _loadAnimationFrame;
	private string _message = string.Empty;

	public void Show(bool isShow)
	{
		HeadImage.gameObject.SetActive(false);
		UpdateTranslateFontSize();

		if (isShow)
		{
			_message = UserService.GetTranslatedNewMessage("UI_Loading_Loading");
			_isShowing = true;
			_loadAnimationFrame = 0;
			gameObject.SetActive(true);
			LoadText.text = _message;
			// If a loop is still running, _isRunningCoroutine makes this new coroutine exit at
			// once. The old loop keeps going from frame 0.
			StartCoroutine(RunLoadingAnimation());
		}
		else
		{
			_isShowing = false;
			// Deactivation stops the running loop, so the next Show(true) starts a new one.
			_isRunningCoroutine = false;
			gameObject.SetActive(false);
		}
	}

	public IEnumerator RunLoadingAnimation()
	{
		// Only one loop runs per screen. A second call while the flag is set ends without doing
		// anything.
		if (!_isRunningCoroutine)
		{
			_isRunningCoroutine = true;

			while (_isShowing)
			{
				yield return new WaitForSeconds(LoadAnimationRefreshTime);

				// The bare message shows first. After each wait it becomes "msg.", then "msg..",
				// then "msg...", and back to "msg.".
				switch (_loadAnimationFrame)
				{
					case 0:
						LoadText.text = string.Format("{0}.", _message);
						break;

					case 1:
						LoadText.text = string.Format("{0}..", _message);
						break;

					case 2:
						LoadText.text = string.Format("{0}...", _message);
						break;
				}

				_loadAnimationFrame = (_loadAnimationFrame + 1) % 3;
			}

			_isRunningCoroutine = false;
		}
	}
}
