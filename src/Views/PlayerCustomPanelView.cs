/*
 * Runs a character-customization panel. Four tabs (Accessory, Head, Body and Fire) each fill a
 * shared pool of element views with the items of that type for the player's gender. Clicking an
 * element previews the item on the animated character and shows claim, buy or lock controls for
 * it. Init must run before the panel is used: it builds the pool once, sized to the largest type's
 * item count, then restores the saved outfit and opens the Accessory tab. CurrentWearDictionary
 * holds the previewed item id for each type. Leaving a tab compares that id with the saved item,
 * equips an owned preview and rolls back an unowned one, and Close leaves the current tab before
 * saving an edited player name.
 */
using Melsatra;
using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC;
using IXNETEC.Business;
using IXNETEC.Models;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class PlayerCustomPanelView : BasePanelView
	{
		public Button BtnBuy;
		public Image ImageBuyCurrency;
		public Text TextBuyAmount;
		public Button BtnClaim;
		public Button[] BtnTap;
		public Image[] ImageTapActive;
		public Image ImageSkillAmountBg;
		public Text TextSkillAmount;
		public Text TextDesc;
		public Text TextSkillDesc;
		public InputField TextPlayerName;
		public LayoutGroup Grid;
		public GameObject PlayerCustomElementPrefab;
		public ImageCharaterAnimator Animator;
		public Image ImageLock;
		public Image ImageLockCurrency;
		public Text TextLockAmount;
		public Text TextLock;



		/// <summary>
		/// Pool of element views created once by Init and reused by every tab; entries a tab does
		/// not need stay hidden.
		/// </summary>
		private List<PlayerCustomElementView> _playerCustomElementList;
		private List<PlayerCustomElementView> PlayerCustomElementList
		{
			get
			{
				if( _playerCustomElementList == null )
				{
					_playerCustomElementList = new List<PlayerCustomElementView>();
				}
				return _playerCustomElementList;
			}
		}

		private string _gender;
		/// <summary>
		/// Read from the user's player on first access and cached, so later gender changes are not
		/// seen while this view exists.
		/// </summary>
		private string Gender
		{
			get
			{
				if( _gender == null )
				{
					_gender = UserService.UserPlayer.IsMale() ? "Male" : "Female";
				}
				return _gender;
			}
		}

		/// <summary>
		/// _init guards only the one-time pool creation and tab reset; the rest of Init runs on
		/// every call to refresh the name field, translated text and outfit.
		/// </summary>
		private bool _init;
		public void Init()
		{
			if( !_init )
			{
				_init = true;

				// Init element list
				int count = 0;
				for( int i=0; i<IXNETEC.Business.PlayerCustomType.PlayerCustomTypeArr.Length; i++ )
				{
					string type = IXNETEC.Business.PlayerCustomType.PlayerCustomTypeArr[i];
					int itemCount = UserService.GetPlayerCustomItemTypeCount( type, Gender );
					// We only check max
					if( itemCount > count )
					{
						count = itemCount;
					}
				}

				// We only render max element
				for( int i=0; i<count; i++ )
				{
					GameObject pceGo = GameObject.Instantiate( PlayerCustomElementPrefab );
					pceGo.transform.SetParent( Grid.transform );
					pceGo.transform.localScale = Vector3.one;

					var pce = pceGo.GetComponent<PlayerCustomElementView>();
					PlayerCustomElementList.Add( pce );

					pceGo.SetActive( false );
				}

				// All four tabs start with their active image hidden and their button shown, so
				// entering one tab later switches only that tab on.
				SwitchTapOn( TapIndex.Accessory, false );
				SwitchTapOn( TapIndex.Head, false );
				SwitchTapOn( TapIndex.Body, false );
				SwitchTapOn( TapIndex.Fire, false );
			}
			TextPlayerName.text = UserService.UserData.PlayerName;
			UpdateTranslateText();
			// Re-wearing the saved items also resets CurrentWearDictionary, so a previous
			// session's preview is not carried over.
			ResetCharacterToSavedCloth();

			// The background layer stays hidden except while the Fire tab is open.
			Animator.BgSprite.gameObject.SetActive( false );

			// Close sets the tab to None, so a reopened panel enters Accessory without running any
			// leave handler.
			ChangeTap( TapIndex.Accessory );
		}

		private Dictionary<string, int> _currentWearDictionary;
		/// <summary>
		/// Previewed item id per custom type, each starting at 0 for nothing worn; WearPlayerCustom
		/// writes it and CheckWearWhenLeave compares it with the saved item.
		/// </summary>
		private Dictionary<string, int> CurrentWearDictionary
		{
			get
			{
				if( _currentWearDictionary == null )
				{
					_currentWearDictionary = new Dictionary<string, int>();
					for( int i=0; i<IXNETEC.Business.PlayerCustomType.PlayerCustomTypeArr.Length; i++ )
					{
						string type = IXNETEC.Business.PlayerCustomType.PlayerCustomTypeArr[i];
						_currentWearDictionary[type] = 0;
					}
				}
				return _currentWearDictionary;
			}
		}
		private const string IdleAnimationName = "idle";
		/// <summary>
		/// Puts each type's saved item on the character without playing, then starts the idle loop
		/// once after all sprites are in place.
		/// </summary>
		private void ResetCharacterToSavedCloth()
		{
			for( int i=0; i<IXNETEC.Business.PlayerCustomType.PlayerCustomTypeArr.Length; i++ )
			{
				string type = IXNETEC.Business.PlayerCustomType.PlayerCustomTypeArr[i];
				int playerCustomId = UserService.GetWearedPlayerCustomIdByType( type );
				WearPlayerCustom( playerCustomId, false );
			}
			Animator.Play( IdleAnimationName, true, 0 );
		}

		/// <summary>
		/// Records the item as the preview for its type and applies its idle sprites. An id with no
		/// user record, such as 0, changes neither the dictionary nor the sprites, so callers clear
		/// the sprites themselves for that case.
		/// </summary>
		private void WearPlayerCustom( int playerCustomId, bool play = true )
		{
			var spriteNameArr = UserService.GetPlayerCustomAnimationSpriteName( playerCustomId, IdleAnimationName, true );
			var upc = UserService.GetUserPlayerCustom( playerCustomId );
			if( upc != null )
			{
				CurrentWearDictionary[upc.PlayerCustom.Type] = playerCustomId;
				AssignCharacterAnimation( upc.PlayerCustom.Type, spriteNameArr, play );
			}
		}

		/// <summary>
		/// Writes one type's sprites into the idle animation: Accessory, Head and Body go into
		/// slots of the body layer, and Fire goes into the bg layer.
		/// </summary>
		private void AssignCharacterAnimation( string type, string[] spriteStrArr, bool play = true )
		{
			AnimationInfo animationInfo = Animator.GetAnimationInfo( IdleAnimationName );

			// A null array (an accessory without an image, or nothing worn) clears the sprites only
			// for Accessory and Fire; Head and Body always have an item worn and keep their last
			// sprites. This path returns before UpdateSprite and Play.
			if( spriteStrArr == null )
			{
				if( type == "Accessory" )
				{
					Animator.AccessorySprite.gameObject.SetActive( false );
					animationInfo.AssignSprite( "body", "accessory", null );
				}
				else if( type == "Fire" )
				{
					animationInfo.AssignSprite( "bg", "bg", null );
				}
				return;
			}
			else
			{
				Sprite[] spriteArr = new Sprite[spriteStrArr.Length];
				for( int i=0; i<spriteStrArr.Length; i++ )
				{
					// Names are resolved from the map atlas in order, so frame order follows the
					// name array.
					spriteArr[i] = ViewManager.MapAtlas.GetSprite( spriteStrArr[i] );
				}

				if( type == "Accessory" )
				{
					Animator.AccessorySprite.gameObject.SetActive( true );
					animationInfo.AssignSprite( "body", "accessory", spriteArr );
				}
				else if( type == "Head" )
				{
					Animator.HeadSprite.gameObject.SetActive( true );
					animationInfo.AssignSprite( "body", "head", spriteArr );
				}
				else if( type == "Body" )
				{
					Animator.BodySprite.gameObject.SetActive( true );
					animationInfo.AssignSprite( "body", "body", spriteArr );
				}
				else if( type == "Fire" )
				{
					Animator.BgSprite.gameObject.SetActive( true );
					animationInfo.AssignSprite( "bg", "bg", spriteArr );
				}
			}
			// Sprites are refreshed before Play, so the restarted idle loop shows the new frames.
			Animator.UpdateSprite();

			if( play )
			{
				Animator.Play( IdleAnimationName, true, 0 );
			}
		}

		/// <summary>
		/// Besides the base and element text, the selected item's description is rebuilt, because
		/// it comes from translated messages.
		/// </summary>
		public override void UpdateTranslateText()
		{
			base.UpdateTranslateText();
			for( int i=0; i<PlayerCustomElementList.Count; i++ )
			{
				PlayerCustomElementList[i].UpdateTranslateText();
			}

			if( _selectedPCEV != null )
			{
				UpdateUpcInfo( _selectedPCEV.GetUserPlayerCustom() );
			}
		}

		// Click Close Button
		public void OnBtnCloseClick()
		{
			SoundManager.PlayButtonGeneral();
			Close();
		}

		/// <summary>
		/// Order matters: leaving the tab first commits or rolls back the previewed item before the
		/// animation stops and the base panel closes.
		/// </summary>
		public override void Close( bool transition = true )
		{
			// Leave last tap
			ChangeTap( TapIndex.None );
			// Stop character animation
			Animator.Stop();

			// Save name
			if( TextPlayerName.text != UserService.UserData.PlayerName )
			{
				// Only an edited name is stored and saved; an unchanged name skips both the save
				// and the name check below.
				UserService.UserData.PlayerName = TextPlayerName.text;
				UserDataDao.Save( UserService.UserData );

				// The name check is skipped while any tutorial is active. On success the callback
				// closes all panels, disables raycasting, shows the earned-trader overlay and
				// updates the trader count.
				if(!UserService.IsAnyTutorialActive()){
					UserService.CheckAndClaimEasterEgg(TextPlayerName.text, delegate(Trader trader)
						{
							ViewManager.CloseAllPanel();
							ViewManager.EnableGraphicRaycaster(false);
							ViewManager.EarnTraderOverlayView.Show();
							ViewManager.EarnTraderOverlayView.Init(trader, 0, 0, 0, false);
							ViewManager.TraderMenuPanelView.UpdateTraderCount();

							TapjoyManager.TrackEvent("get_trader_merdinus", 1);
						});
				}
			}

			base.Close( transition );
		}

		// Click Claim button of player custom item
		public void OnBtnClaimClick()
		{
			SoundManager.PlayButtonGeneral();
			// Claiming needs a selection that passes CanClaim; afterwards the element is selected
			// again and the Claim button is hidden.
			if( _selectedPCEV != null && _selectedPCEV.GetUserPlayerCustom().CanClaim() )
			{
				UserService.ClaimPlayerCustom( _selectedPCEV.GetUserPlayerCustom().PlayerCustomId, true );
				_selectedPCEV.Select();
				BtnClaim.gameObject.SetActive( false );
			}
		}

		// Click Buy Button of player custom item
		public void OnBtnBuyClick()
		{
			SoundManager.PlayButtonGeneral();
			// Claim-only items are never bought here. When the price can't be paid, only Gem items
			// open the currency store with the item's price; for other currencies
			// PlayerCustomElementCallback already shows a lock instead of Buy.
			if( _selectedPCEV != null && !_selectedPCEV.GetUserPlayerCustom().PlayerCustom.IsClaimCustom() )
			{
				if( UserService.CanSpendCurrency( _selectedPCEV.GetUserPlayerCustom().PlayerCustom.UnlockType, _selectedPCEV.GetUserPlayerCustom().PlayerCustom.GetIntUnlockValue() ) )
				{
					UserService.BuyPlayerCustom( _selectedPCEV.GetUserPlayerCustom().PlayerCustomId, true );
					_selectedPCEV.Select();
					BtnBuy.gameObject.SetActive( false );
					TapjoyManager.LogGetPlayerCustom( _selectedPCEV.GetUserPlayerCustom().PlayerCustom );
				}
				else if( _selectedPCEV.GetUserPlayerCustom().PlayerCustom.UnlockType == "Gem" )
				{
					ViewManager.CurrencyStorePanelView.Show();
					ViewManager.CurrencyStorePanelView.Init( _selectedPCEV.GetUserPlayerCustom().PlayerCustom.UnlockType, _selectedPCEV.GetUserPlayerCustom().PlayerCustom.GetIntUnlockValue() );
				}
			}
		}

		/// <summary>
		/// The values 0 to 3 index BtnTap and ImageTapActive; None and Max fall outside that range,
		/// so SwitchTapOn ignores them.
		/// </summary>
		private enum TapIndex
		{
			None = -1,
			Accessory = 0,
			Head = 1,
			Body = 2,
			Fire = 3,
			Max = 4,
		}

		private TapIndex _currentTap = TapIndex.None;
		/// <summary>
		/// The index comes from the tab buttons; any value outside 0 to 3 falls back to Accessory.
		/// </summary>
		public void OnBtnTapClick( int index )
		{
			switch( index )
			{
			case (int)TapIndex.Accessory:
				ChangeTap( TapIndex.Accessory );
				break;
			case (int)TapIndex.Head:
				ChangeTap( TapIndex.Head );
				break;
			case (int)TapIndex.Body:
				ChangeTap( TapIndex.Body );
				break;
			case (int)TapIndex.Fire:
				ChangeTap( TapIndex.Fire );
				break;
			default:
				ChangeTap( TapIndex.Accessory );
				break;
			}
		}

		/// <summary>
		/// Runs the old tab's leave handler before the new tab's enter handler. This commits or
		/// rolls back the old type's preview and empties the pool before it is refilled. Passing
		/// None only leaves.
		/// </summary>
		private void ChangeTap( TapIndex index )
		{
			// Leave last tap
			switch( _currentTap )
			{
			case TapIndex.Accessory:
				OnLeaveTapAccessory();
				break;
			case TapIndex.Head:
				OnLeaveTapHead();
				break;
			case TapIndex.Body:
				OnLeaveTapBody();
				break;
			case TapIndex.Fire:
				OnLeaveTapFire();
				break;
			}

			_currentTap = index;

			// Enter new tap
			switch( _currentTap )
			{
			case TapIndex.Accessory:
				OnEnterTapAccessory();
				break;
			case TapIndex.Head:
				OnEnterTapHead();
				break;
			case TapIndex.Body:
				OnEnterTapBody();
				break;
			case TapIndex.Fire:
				OnEnterTapFire();
				break;
			}
		}

		/// <summary>
		/// Switch Tap OnOff
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="on">If set to <c>true</c> on.</param>
		private void SwitchTapOn( TapIndex index, bool on )
		{
			int intIndex = (int)index;
			if( intIndex >= 0 && intIndex < ImageTapActive.Length && intIndex < BtnTap.Length )
			{
				ImageTapActive[intIndex].gameObject.SetActive( on );
				BtnTap[intIndex].gameObject.SetActive( !on );
			}
		}

		// Set all elements to deactive
		private void SwitchOffAllElement()
		{
			int itemCount = PlayerCustomElementList.Count;
			for( int i=0; i<itemCount; i++ )
			{
				PlayerCustomElementList[i].gameObject.SetActive( false );
			}

			if( _selectedPCEV != null )
			{
				_selectedPCEV.Deselect();
			}

			_selectedPCEV = null;
		}

		// Update the view of player custom item
		private void UpdateElementView( List<int> itemList )
		{
			RectTransform rt = Grid.GetComponent<RectTransform>();
			if( rt != null )
			{
				rt.anchoredPosition = new Vector2( rt.anchoredPosition.x, 0 );
			}

			BtnClaim.gameObject.SetActive( false );
			BtnBuy.gameObject.SetActive( false );
			ImageLock.gameObject.SetActive( false );


			if( itemList == null )
			{
				SwitchOffAllElement();
				return;
			}

			// Only Render amount of player custom item
			int itemCount = itemList.Count;
			int playerCustomElementCount = PlayerCustomElementList.Count;
			// Items beyond the pool size are dropped, e.g. 25 ids with 20 elements shows the first
			// 20.
			for( int i=0; i<itemCount; i++ )
			{
				if( i >= playerCustomElementCount )
				{
					break;
				}

				var upc = UserService.GetUserPlayerCustom( itemList[i] );
                if( upc != null && upc.PlayerCustomId == 453 ){
                    Debug.Log("fuck you");
                }
				if( upc != null )
				{
					// Event items are listed only once owned; a skipped item leaves its element
					// hidden.
					if( !UserService.IsEventItem( "PlayerCustom", upc.PlayerCustomId ) || upc.IsOwned() )
					{
						PlayerCustomElementList[i].Init( upc, PlayerCustomElementCallback );
						PlayerCustomElementList[i].gameObject.SetActive( true );

						// If wear, select it
						if( upc.Wear )
						{
							_selectedPCEV = PlayerCustomElementList[i];
							UpdateUpcInfo( upc );
						}
					}
				}
			}
		}

		private PlayerCustomElementView _selectedPCEV;
		/// <summary>
		/// Handles a click on an element. Clicking the selected element again acts only when the
		/// item is not owned: it undoes the preview by re-wearing the saved item of that type.
		/// Clicking another element selects it, sets the claim, buy or lock controls, and previews
		/// the item.
		/// </summary>
		private void PlayerCustomElementCallback( PlayerCustomElementView ev )
		{
			if( _selectedPCEV == ev )
			{
				// you hit the same object
                // not owned as unequip
                if (!_selectedPCEV.GetUserPlayerCustom().IsOwned())
                {
					_selectedPCEV.Deselect();
					
					// We don't unequip it. We restore it 
					string type = _selectedPCEV.GetUserPlayerCustom().PlayerCustom.Type;
					int wearPlayerCustomId = UserService.GetWearedPlayerCustomIdByType( type );
					WearPlayerCustom( wearPlayerCustomId );
					// Id 0 has no user record, so WearPlayerCustom leaves the unowned sprites in
					// place; this clears them for Accessory or Fire.
					if( wearPlayerCustomId == 0 )
					{
						AssignCharacterAnimation( type, null );
					}
					_selectedPCEV = null;

					// Find the weared one
					for( int i=0; i<PlayerCustomElementList.Count; i++ )
					{
						// Only elements visible in the current tab are searched. If none matches,
						// nothing stays selected, so the next tap selects the item again.
						if( PlayerCustomElementList[i].isActiveAndEnabled && PlayerCustomElementList[i].GetUserPlayerCustom().PlayerCustomId == wearPlayerCustomId )
						{
							_selectedPCEV = PlayerCustomElementList[i];
							_selectedPCEV.Select();
							UpdateUpcInfo( _selectedPCEV.GetUserPlayerCustom() );
							break;
						}
					}

					BtnClaim.gameObject.SetActive( false );
					BtnBuy.gameObject.SetActive( false );
					ImageLock.gameObject.SetActive( false );
                }
			}
			else
			{
				if( _selectedPCEV != null )
				{
					_selectedPCEV.Deselect();
				}

				_selectedPCEV = ev;
				_selectedPCEV.Select();

				UserPlayerCustom upc = _selectedPCEV.GetUserPlayerCustom();
				UpdateUpcInfo( upc );

				BtnClaim.gameObject.SetActive( false );
				BtnBuy.gameObject.SetActive( false );
				ImageLock.gameObject.SetActive( false );

				// Controls are chosen in this order: a claimable item shows Claim; an unowned
				// claim-only item shows the lock with its text; an unowned purchasable item shows
				// Buy with its currency icon and price.
				if( upc.CanClaim() )
				{
					BtnClaim.gameObject.SetActive( true );
				}
				else if( !upc.IsOwned() )
				{
					if( upc.PlayerCustom.IsClaimCustom() )
					{
						// it is claimed
						ImageLock.gameObject.SetActive( true );
						ImageLockCurrency.gameObject.SetActive( false );
						TextLockAmount.gameObject.SetActive( false );
						TextLock.gameObject.SetActive( true );
					}
					else
					{
						BtnBuy.gameObject.SetActive( true );
						ImageBuyCurrency.sprite = ViewManager.UIAtlas.GetSprite( UserService.GetCurrencyIconName( upc.PlayerCustom.UnlockType ) );
						TextBuyAmount.text = Converters.ShortenNumberText( upc.PlayerCustom.GetIntUnlockValue() );

						// A non-Gem item the player can't afford swaps Buy for a lock showing the
						// same icon and price. Gem items keep Buy so that a click can open the
						// store.
						if(upc.PlayerCustom.UnlockType != "Gem" && !UserService.CanSpendCurrency(upc.PlayerCustom.UnlockType,upc.PlayerCustom.GetIntUnlockValue())){
							BtnBuy.gameObject.SetActive( false );
							ImageLock.gameObject.SetActive( true );
							ImageLockCurrency.gameObject.SetActive( true );
							TextLockAmount.gameObject.SetActive( true );
							TextLock.gameObject.SetActive( false );
							ImageLockCurrency.sprite = ImageBuyCurrency.sprite;
							TextLockAmount.text = TextBuyAmount.text;
						}
					}
				}
				// Every newly selected item is previewed, owned or not; CheckWearWhenLeave later
				// decides whether the preview stays.
				WearPlayerCustom( upc.PlayerCustomId );
			}
			// Forces the canvases to update now, so the changed button and lock visibility is
			// applied at once.
			Canvas.ForceUpdateCanvases();
		}

		private const string MaxCoinMsgStr = "UI_PlayerCustom_MaxCoin";
		private const string AchievementMsgStr = "UI_PlayerCustom_Achievement";
		private const string EventMsgStr = "UI_PlayerCustom_LockedByEvent";
		private const string DailyMsgStr = "UI_PlayerCustom_LockedByDailyBonus";
		/// <summary>
		/// Fills the skill or unlock text. Owned, purchasable or claimable items show their skill;
		/// the rest show why they are locked, chosen by unlock type.
		/// </summary>
		private void UpdateUpcInfo( UserPlayerCustom upc )
		{
			if( upc != null )
			{
				// skill
				if( upc.IsOwned() || !upc.PlayerCustom.IsClaimCustom() || upc.CanClaim() )
				{
					if( upc.PlayerCustom.PlayerCustomSkill == null )
					{
						ImageSkillAmountBg.gameObject.SetActive( false );
						TextSkillAmount.text = TextDesc.text = TextSkillDesc.text = string.Empty;
					}
					else
					{
						// If you can earn which has a skill. Display it immediately
						ImageSkillAmountBg.gameObject.SetActive( true );

						string desc = UserService.GetTranslatedNewMessage( upc.PlayerCustom.PlayerCustomSkill.Description );
						float skillAmount = upc.PlayerCustom.SkillAmount;
						float absSkillAmount = Mathf.Abs( skillAmount );
						TextDesc.text = string.Empty;
						TextSkillDesc.text = desc.Replace( "[AMOUNT]", absSkillAmount.ToString() );
						// A SkillAmount of 15 shows +15% and [AMOUNT] becomes 15; for -5 the
						// amount reads -5% while [AMOUNT] becomes 5.
						TextSkillAmount.text = (skillAmount >= 0 ) ? string.Format ("+{0}%", skillAmount) : string.Format ("{0:0.0}%", skillAmount.ToString ());
					}
				}
				else
				{
					// You coundn't custom it, which cannot has skill
					ImageSkillAmountBg.gameObject.SetActive( false );
					TextSkillAmount.text = string.Empty;

					string desc = string.Empty;
					if( upc.PlayerCustom.UnlockType == "Max Coin" )
					{
						desc = UserService.GetTranslatedNewMessage( MaxCoinMsgStr );
						// The translated message takes the shortened unlock value as its first
						// argument.
						desc = string.Format( desc, Converters.ShortenNumberText( upc.PlayerCustom.GetIntUnlockValue() ) );
					}
					else if( upc.PlayerCustom.UnlockType == "Event" )
					{
						desc = UserService.GetTranslatedNewMessage( EventMsgStr );
					}
					else if( upc.PlayerCustom.UnlockType == "Achievement" )
					{
						// Only an unlock value with exactly two underscore-separated parts is
						// used, and the first part names the achievement. Any other part count
						// leaves desc empty, and an unknown achievement leaves the message
						// unformatted.
						string[] unlockValueParts = upc.PlayerCustom.UnlockValue.Split( new char[]{ '_' } );
						if( unlockValueParts.Length == 2 )
						{
							desc = UserService.GetTranslatedNewMessage( AchievementMsgStr );
							var achievement = UserService.GetAchievementByName( unlockValueParts[0] );
							if( achievement != null )
							{
								desc = string.Format( desc, UserService.GetTranslatedNewMessage( achievement.AchievementTitleId ) );
							}
						}
					}
					else if( upc.PlayerCustom.UnlockType == "Daily" )
					{
						desc = UserService.GetTranslatedNewMessage( DailyMsgStr );
					}

					// Unlock types not matched above leave the description empty.
					TextDesc.text = desc;
					TextSkillDesc.text = string.Empty;
				}
			}
		}

		private void OnEnterTapAccessory()
		{
			SwitchTapOn( TapIndex.Accessory, true );
			// Enter handlers mark their tab active and fill the pool with that type's ids for the
			// current gender.
			List<int> itemList = UserService.GetPlayerCustomIdListByType( "Accessory", Gender );
			UpdateElementView( itemList );
		}

		private void OnLeaveTapAccessory()
		{
			SwitchTapOn( TapIndex.Accessory, false );
			SwitchOffAllElement();
			CheckWearWhenLeave( "Accessory" );
		}

		private void OnEnterTapHead()
		{
			SwitchTapOn( TapIndex.Head, true );
			List<int> itemList = UserService.GetPlayerCustomIdListByType( "Head", Gender );
			UpdateElementView( itemList );
		}

		private void OnLeaveTapHead()
		{
			SwitchTapOn( TapIndex.Head, false );
			SwitchOffAllElement();
			CheckWearWhenLeave( "Head" );
		}

		private void OnEnterTapBody()
		{
			SwitchTapOn( TapIndex.Body, true );
			List<int> itemList = UserService.GetPlayerCustomIdListByType( "Body", Gender );
			UpdateElementView( itemList );
		}

		private void OnLeaveTapBody()
		{
			SwitchTapOn( TapIndex.Body, false );
			SwitchOffAllElement();
			CheckWearWhenLeave( "Body" );
		}

		private void OnEnterTapFire()
		{
			SwitchTapOn( TapIndex.Fire, true );
			List<int> itemList = UserService.GetPlayerCustomIdListByType( "Fire", Gender );
			UpdateElementView( itemList );

			// The background layer shows only while the Fire tab is open, so Fire items can be
			// previewed against it.
			Animator.BgSprite.gameObject.SetActive( true );
		}

		private void OnLeaveTapFire()
		{
			// Fire commits its preview before hiding the background and clearing the elements.
			CheckWearWhenLeave( "Fire" );
			Animator.BgSprite.gameObject.SetActive( false );
			SwitchTapOn( TapIndex.Fire, false );
			SwitchOffAllElement();
		}


		/// <summary>
		/// Commits or rolls back the previewed item for one type when its tab is left. An owned
		/// preview is equipped and TriggerEquip is set. An unowned preview brings back the saved
		/// item, clearing sprites when that id is 0. A preview id with no user record, such as 0,
		/// unequips the type. Example: saved head 7 and unowned preview 12 set the entry back to 7
		/// and wear 7 again.
		/// </summary>
		private void CheckWearWhenLeave( string type )
		{
			int previewPlayerCustomId = CurrentWearDictionary[type];
			int savedPlayerCustomId = UserService.GetWearedPlayerCustomIdByType( type );
			if( previewPlayerCustomId != savedPlayerCustomId )
			{
				// Has customized the player custom
				var upc = UserService.GetUserPlayerCustom( previewPlayerCustomId );
				if( upc != null )
				{
					if( upc.IsOwned() )
					{
						// Clothes you are customed is owned
						UserService.EquipPlayerCustom( previewPlayerCustomId );
						UserService.UserPlayer.TriggerEquip = true;
					}
					else
					{
						// Clothes you are customed is not owned
						// Back to last one, or to none when nothing of this type is worn
						CurrentWearDictionary[type] = savedPlayerCustomId;
						WearPlayerCustom( savedPlayerCustomId );
						if( savedPlayerCustomId == 0 )
						{
							AssignCharacterAnimation( type, null );
						}
					}
				}
				else
				{
					// Take off all of your clothes
					CurrentWearDictionary[type] = 0;
					UserService.UnequipPlayerCustom( type, true );
					UserService.UserPlayer.TriggerEquip = true;
				}
			}
		}
	}
}
