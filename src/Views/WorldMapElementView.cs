/*
 * Sets up one world-map row and turns its button clicks into callback calls. Init reads a
 * UserWorldMap and picks which widgets to show. Owned maps get an asset area, a clear bar or clear
 * mark, and a travel button. Maps that are not owned get an unlock or locked button and a
 * difficulty icon. Each button handler plays the UI sound and passes its index constant to the
 * callback that Init stored, so a hidden or not-yet-initialised row ignores clicks.
 */
using UnityEngine;
using UnityEngine.UI;

using IXNETEC.Business;

namespace IXNETEC.Views
{
	public class WorldMapElementView : BaseElementView
	{
		public UnityEngine.UI.Text TextRegion;
		public UnityEngine.UI.Image ImageRegion;
		public UnityEngine.UI.Image ImageTotalCurrency;
		public UnityEngine.UI.Text TextTotalCurrency;
		public UnityEngine.UI.Button BtnTravel;
		public UnityEngine.UI.Button BtnUnlock;
		public UnityEngine.UI.Text TextUnlockCurrency;
		public UnityEngine.UI.Button BtnLocked;
		public UnityEngine.UI.Text TextLockedCurrency;
		public UnityEngine.UI.Image ImageAssetsBg;
		public UnityEngine.UI.Text TextTotalAsset;
		public GameObject DifficultyContainer;
		public GameObject ImageDifficultyEasy;
		public GameObject ImageDifficultyMedium;
		public GameObject ImageDifficultyHard;

		public UnityEngine.UI.Image ImageClearBarBg;
		public UnityEngine.UI.Image ImageClearBar;
		public UnityEngine.UI.Image ImageClear;

		/// <summary>
		/// Receives this row and one of the Btn*Index constants. It is null for hidden rows, and
		/// the click handlers check for that.
		/// </summary>
		private System.Action<WorldMapElementView, int> _cb;

		private UserWorldMap _userWorldMap;

		/// <summary>
		/// These indices are the only values the click handlers pass to _cb, and the owning list
		/// branches on them.
		/// </summary>
		public const int BtnUnlockIndex = 0;
		public const int BtnTravelIndex = 1;
		public const int BtnLockedIndex = 2;
		public WorldMapElementView()
		{
		}

		public void Init(UserWorldMap uwm, System.Action<WorldMapElementView, int> cb)
		{
			// Hidden maps deactivate the row and clear _userWorldMap and _cb, so
			// GetUserWorldMap returns null and button clicks do nothing.
			if (uwm.WorldMap.IsHidden)
			{
				_userWorldMap = null;
				_cb = null;
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);

			_userWorldMap = uwm;
			ImageRegion.sprite = ViewManager.UIAtlas.GetSprite(_userWorldMap.WorldMap.IconName);
			TextRegion.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.LocationName);
			TextTotalCurrency.text = Converters.ShortenNumberText(_userWorldMap.UserCoin);
			_cb = cb;

			// Resets the three buttons and the owned-only widgets first, because a reused row may
			// still show state from an earlier Init call.
			BtnTravel.gameObject.SetActive(false);
			BtnUnlock.gameObject.SetActive(false);
			BtnLocked.gameObject.SetActive (false);

			Sprite sprite = ViewManager.UIAtlas.GetSprite(_userWorldMap.WorldMap.CoinIconSpriteName);
			if (sprite != null)
			{
				ImageTotalCurrency.sprite = sprite;
				ImageTotalCurrency.gameObject.SetActive(true);
			}
			else
			{
				ImageTotalCurrency.gameObject.SetActive(false);
			}

			ImageAssetsBg.gameObject.SetActive(false);
			TextTotalAsset.gameObject.SetActive(false);
			DifficultyContainer.gameObject.SetActive (false);

            ImageClearBarBg.gameObject.SetActive(false);

            // Only owned maps show the clear progress. The travel button appears only when this
            // map is not the user's current map.
            if (_userWorldMap.IsOwned)
			{
				ImageAssetsBg.gameObject.SetActive(true);
				TextTotalAsset.gameObject.SetActive(true);

                ImageClearBarBg.gameObject.SetActive(true);
                if (_userWorldMap.IsKeyEarned)
				{
					//This world map is owned and get key already. So don't need display clearing bar.
					ImageClear.gameObject.SetActive(true);
                    ImageClearBar.gameObject.SetActive(false);                   
				}
				else
				{
					ImageClear.gameObject.SetActive(false);
					ImageClearBar.gameObject.SetActive(true);
					// Once the coin target is reached, the bar is drawn at full background width.
					// Below the target, it scales with progress.
					if (_userWorldMap.UserCoin >= _userWorldMap.WorldMap.GainKeyTarget)
					{
						//World map doesn't get key yet, but user have gained enough target.
						ImageClearBar.GetComponent<RectTransform>().SetWidth(ImageClearBarBg.GetComponent<RectTransform>().GetWidth());
					}
					else
					{
						//World map doesn't get key yet, but user hasn't gained enough target.
						float width = ImageClearBarBg.GetComponent<RectTransform>().GetWidth() * _userWorldMap.UserCoin / _userWorldMap.WorldMap.GainKeyTarget;
						// Worked example: a background width of 200 with UserCoin 50 and
						// GainKeyTarget 200 gives a width of 200 * 50 / 200 = 50. The clamp keeps
						// the bar from growing past its background.
						if (width > ImageClearBarBg.GetComponent<RectTransform>().GetWidth())
						{
							width = ImageClearBarBg.GetComponent<RectTransform>().GetWidth();
						}
						ImageClearBar.GetComponent<RectTransform>().SetWidth(width);
					}
				}

				if (_userWorldMap.WorldMapId != UserService.GetCurrentWorldMapId())
				{
					BtnTravel.gameObject.SetActive(true);
				}
			}
			else
			{
				// A map whose requirement is "Locked" always shows the locked button with the key
				// cost, whether or not the user has enough keys.
				if (_userWorldMap.WorldMap.UnlockRequirement == "Locked")
				{
					BtnLocked.gameObject.SetActive (true);
					TextLockedCurrency.text = Converters.ShortenNumberText(WorldMap.UnlockWorldKeyAmount);
				}
				else
				{
					// For other maps, the unlock button shows only if the user can spend the fixed
					// unlock key amount. Otherwise the locked button shows. Both cost labels are
					// set so either button shows the price.
					if (UserService.CanSpendKey(WorldMap.UnlockWorldKeyAmount))
					{
						BtnUnlock.gameObject.SetActive(true);
					}
					else
					{
						BtnLocked.gameObject.SetActive(true);
					}

					TextLockedCurrency.text = Converters.ShortenNumberText(WorldMap.UnlockWorldKeyAmount);
					TextUnlockCurrency.text = Converters.ShortenNumberText(WorldMap.UnlockWorldKeyAmount);
				}

				DifficultyContainer.gameObject.SetActive (true);
				ImageDifficultyEasy.gameObject.SetActive (_userWorldMap.WorldMap.IsEasy ());
				ImageDifficultyMedium.gameObject.SetActive (_userWorldMap.WorldMap.IsMedium ());
				ImageDifficultyHard.gameObject.SetActive (_userWorldMap.WorldMap.IsHard ());
			}

			UpdateTranslateText();
		}

		/// <summary>
		/// Returns null for rows that were hidden in Init. Callers such as the key counter rely on
		/// this to skip those rows.
		/// </summary>
		public UserWorldMap GetUserWorldMap()
		{
			return _userWorldMap;
		}

		public void BtnUnlockClick()
		{
			SoundManager.PlayButtonGeneral();//Play UI sound

			if (_cb != null)
			{
				_cb(this, BtnUnlockIndex);
			}
		}

		public void BtnTravelClick()
		{
			SoundManager.PlayButtonGeneral();

			if (_cb != null)
			{
				_cb(this, BtnTravelIndex);
			}
		}

		public void BtnLockedClick()
		{
			SoundManager.PlayButtonGeneral();

			if (_cb != null)
			{
				_cb(this, BtnLockedIndex);
			}
		}

		/// <summary>
		/// Shows the info panel before filling it with this row's map. This uses whatever map the
		/// last Init stored.
		/// </summary>
		public void BtnInfoClick()
		{
			ViewManager.WorldInfoPanelView.Show(true);
			ViewManager.WorldInfoPanelView.Init(_userWorldMap);
		}
	}
}
