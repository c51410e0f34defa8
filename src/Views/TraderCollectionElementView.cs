/*
 * Shows one trader in a collection list. Init sets the sprites and the grade frame, then
 * Resubscribe refreshes the owned, new and locked state and can scroll the list to this element.
 * An unowned trader is tinted half grey behind a mask. The new badge pulses in a looping tween
 * while IsNew is true, and a subscription keeps it in step with IsNew. The lock icon marks an
 * unowned trader whose UnlockWorldMapId names another world, or whom UserService reports as an
 * event, daily bonus or easter egg trader. A click opens the detail panel for this trader.
 */
using DG.Tweening;
using Melsatra;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class TraderCollectionElementView : BaseElementView
	{
		public Image TraderHead;

		public Image TraderBody;

		public Image TraderGradeBg;

		public Image TraderGradeFrame;

		public GameObject TraderMask;

		public Image NewIcon;

		public Image WorldLockedIcon;

		private Tweener _tweener;

		public UserTrader UserTrader { get; set; }

		public void Init(UserTrader userTrader)
		{
			UpdateScrollRect();
			UserTrader = userTrader;
			TraderHead.sprite = ViewManager.GetHeadSprite(UserTrader.Trader);
			TraderBody.sprite = ViewManager.GetBodySprite(UserTrader.Trader);
			CommonUIFunction.AdjustTraderHeadImage(TraderHead, 0f);
			CommonUIFunction.AdjustTraderBodyImage(TraderBody, 0f);
			// Any grade other than "Normal" gets the premium background and the gold frame.
			TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite((UserTrader.Trader.TraderGrade == "Normal") ? "button_frame_bg_normal" : "button_frame_bg_premium");
			TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite((UserTrader.Trader.TraderGrade == "Normal") ? "button_frame_silver" : "button_frame_gold");
			Resubscribe();
		}

		public void Resubscribe(bool scrollTo = false)
		{
			OnIsOwnedChanged(scrollTo);
			AddDisposable(PropertyWeakSubscription.Subscribe(UserTrader, () => UserTrader.IsNew, OnIsNewChanged));
			// Called once directly so the badge matches the current IsNew before any change
			// arrives.
			OnIsNewChanged();
			OnIsWorldLockChanged();
			UpdateTranslateText();
		}

		public void OnIsOwnedChanged(bool scrollTo)
		{
			bool isOwned = UserTrader.IsOwned;
			TraderMask.SetActive(!isOwned);
			TraderHead.color = (isOwned ? Color.white : new Color(0.5f, 0.5f, 0.5f));
			TraderBody.color = (isOwned ? Color.white : new Color(0.5f, 0.5f, 0.5f));
			if (scrollTo)
			{
				// The layout is rebuilt first so positions are current. The content is then moved
				// by the gap between its position and this element's position in the scroll rect's
				// space, less 4. For example, content at 0 and the element at -300 give y = 296.
				Canvas.ForceUpdateCanvases();
				RectTransform contentPanel = GetComponentInParent<VerticalLayoutGroup>().GetComponent<RectTransform>();
				ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
				scrollRect.StopMovement();
				float y = scrollRect.transform.InverseTransformPoint(contentPanel.position).y - scrollRect.transform.InverseTransformPoint(base.transform.position).y - 4f;
				contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, y);
			}
		}

		public void OnIsNewChanged()
		{
			if (UserTrader.IsNew)
			{
				NewIcon.gameObject.SetActive(value: true);
				// The tween is created only once. It scales between 1 and 1.1 over 0.4 seconds
				// each way, and the loop count of -1 makes it repeat forever. It is killed and
				// cleared when IsNew turns false, so it can be created again later.
				if (_tweener == null)
				{
					_tweener = NewIcon.transform.DOScale(Vector3.one * 1.1f, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
				}
				return;
			}
			if (_tweener != null)
			{
				_tweener.Kill();
				_tweener = null;
			}
			NewIcon.gameObject.SetActive(value: false);
		}

		public void OnIsWorldLockChanged()
		{
			if (!UserTrader.IsOwned)
			{
				// An UnlockWorldMapId of 0 or less means no world is needed for that check.
				if (UserTrader.Trader.UnlockWorldMapId > 0 && UserTrader.Trader.UnlockWorldMapId != UserService.GetCurrentWorldMapId())
				{
					WorldLockedIcon.gameObject.SetActive(value: true);
				}
				else if (UserService.IsEventItem("Trader", UserTrader.Trader.TraderId))
				{
					WorldLockedIcon.gameObject.SetActive(value: true);
				}
				else if (UserService.IsDailyBonusTrader(UserTrader.Trader.TraderId))
				{
					WorldLockedIcon.gameObject.SetActive(value: true);
				}
				else if (UserService.IsEasterEggTrader(UserTrader.Trader.TraderId))
				{
					WorldLockedIcon.gameObject.SetActive(value: true);
				}
				else
				{
					WorldLockedIcon.gameObject.SetActive(value: false);
				}
			}
			else
			{
				WorldLockedIcon.gameObject.SetActive(value: false);
			}
		}

		public void OnTraderButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.TraderDetailPanelView.Show(background: true);
			// The panel is shown before Init fills it with this trader.
			ViewManager.TraderDetailPanelView.Init(UserTrader, TraderDetail.None);
		}
	}
}
