/*
 * Places a button over a trader seat and shows it only while the trader in that seat has the
 * "IdleSleep" action type. Clicking it asks UserService to wake that trader. Resubscribe runs
 * again whenever the spot's UserTraderId changes, so the button follows whichever trader sits
 * there.
 */
using Melsatra;
using IXNETEC.Business;
using UnityEngine;

namespace IXNETEC.Views
{
	public class TraderButtonView : BaseView
	{
		public UserTraderSpot UserTraderSpot { get; set; }

		public UserTrader UserTrader { get; set; }

		public void Init(UserTraderSpot userTraderSpot)
		{
			UserTraderSpot = userTraderSpot;
			IsoSpot isoSpot = ViewManager.CharacterListView.SeatSpotDictionary[UserTraderSpot.Spot];
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(isoSpot.transform.position);
			// Maps screen pixels into a 240 by 426 space centred on the origin, so the centre of
			// the screen maps to (0, 0).
			GetComponent<RectTransform>().localPosition = new Vector3(screenPoint.x * 240f / Screen.width - 120f, screenPoint.y * 426f / Screen.height - 213f);
			Resubscribe();
		}

		public void Resubscribe()
		{
			ClearDisposables();
			// Earlier subscriptions are cleared first, so the watch on the previous trader's
			// ActionType is dropped when the seat changes.
			AddDisposable(PropertyWeakSubscription.Subscribe(UserTraderSpot, () => UserTraderSpot.UserTraderId, Resubscribe));
			if (UserTraderSpot.UserTrader != null)
			{
				UserTrader = UserTraderSpot.UserTrader;
				AddDisposable(PropertyWeakSubscription.Subscribe(UserTrader, () => UserTrader.ActionType, OnActionTypeChanged));
			}
			else
			{
				UserTrader = null;
			}
			OnActionTypeChanged();
		}

		public void OnActionTypeChanged()
		{
			base.gameObject.SetActive(UserTrader != null && UserTrader.ActionType == "IdleSleep");
		}

		public void OnTraderButtonClick()
		{
			UserService.WakeUpTrader(UserTrader);
		}
	}
}
