/*
 * Fills one task row from a UserTask: Init stores the task and callback, then UpdateImage picks
 * the icons for the task id and UpdateTaskDescription fills the title, progress text and finished
 * or go state. Both update methods read the stored task and return at once when it is null, so the
 * fields must be set before they run. ResetElement drops the task and callback, which makes a
 * later go click do nothing until Init is called again. A go click hands the stored task back
 * through the callback.
 */
using System;
using IXNETEC;
using IXNETEC.Business;
using IXNETEC.Views;
using UnityEngine;
using UnityEngine.UI;

public class TaskElementView : BaseElementView
{
	public Text TextTaskTitle;

	public Image ImageFinish;

	public Text TextTaskDetail;

	public Image ImageIcon;

	public Image ImageTraderHead;

	public Image ImageTraderBody;

	public Image ImageIcon2;

	public Button BtnGo;

	public Image ImageFinishBg;

	/// <summary>
	/// Box in which main icons are fitted by Converters.GetSpriteResize. The overlay image ignores
	/// it and uses the sprite's native size.
	/// </summary>
	private const float ImageSize = 20f;

	private UserTask _userTask;

	/// <summary>
	/// Called with the stored task by OnBtnGoClick. It is null before Init and after ResetElement.
	/// </summary>
	private Action<UserTask> _cb;

	/// <summary>
	/// The task and callback must be stored before the update calls, because both update methods
	/// read _userTask and return early when it is null.
	/// </summary>
	public void Init(UserTask ut, Action<UserTask> cb)
	{
		_userTask = ut;
		_cb = cb;
		UpdateImage();
		UpdateTaskDescription();
		UpdateTranslateText();
	}

	private void UpdateImage()
	{
		if (_userTask == null)
		{
			return;
		}
		// All four images are hidden first so that images set for an earlier task do not stay
		// visible when the element is initialized again. Each case then turns on only the images
		// it fills.
		ImageIcon.gameObject.SetActive(false);
		ImageIcon2.gameObject.SetActive(false);
		ImageTraderHead.gameObject.SetActive(false);
		ImageTraderBody.gameObject.SetActive(false);
		// iconName names the main icon in IconAtlas and overlayIconName the overlay. Either one may stay
		// null, and then that image stays hidden.
		string iconName = null;
		string overlayIconName = null;
		// TaskId is held as an int and cast to the enum here. An id with no matching case leaves
		// both icon names null and every image hidden.
		switch ((TaskId)_userTask.TaskId)
		{
		case TaskId.GetBossTap:
		case TaskId.ProfitPlayerInvestment:
		case TaskId.UpgradeBondLicense:
		case TaskId.UpgradeStockLicense:
		case TaskId.UpgradeArtifactLicense:
		case TaskId.HireNewTrader:
		case TaskId.HirePremiumTrader:
		case TaskId.UpgradeAnyTrader:
		case TaskId.UpgradeMaxTrader:
		case TaskId.ProfitAllTraderInvestment:
		case TaskId.RecoverTraderInvestment:
		case TaskId.ProfitMarginalTrading:
		case TaskId.ProfitIndexTrading:
		case TaskId.HaveLevelTraders10:
		case TaskId.HaveLevelTraders20:
		case TaskId.HaveLevelTraders30:
		case TaskId.HaveLevelTraders40:
		case TaskId.HaveLevelTraders50:
			// TaskId is an int, so the numeric id goes into the name, not the enum member name.
			// For example, a task id of 12 gives "quest_icon_12".
			iconName = $"quest_icon_{_userTask.TaskId}";
			break;
		case TaskId.GetInvestor:
		{
			// Investors are drawn as head and body images, not through ImageIcon. If no investor
			// matches TypeId1, nothing is shown for this task.
			Investor investor = UserService.GetInvestor(_userTask.TypeId1);
			if (investor != null)
			{
				ImageTraderHead.gameObject.SetActive(value: true);
				ImageTraderBody.gameObject.SetActive(value: true);
				ImageTraderHead.sprite = ViewManager.GetInvestorHeadSprite(investor);
				ImageTraderBody.sprite = ViewManager.GetInvestorBodySprite(investor);
				CommonUIFunction.AdjustTraderHeadImage(ImageTraderHead, -2f);
				CommonUIFunction.AdjustTraderBodyImage(ImageTraderBody, -2f);
			}
			break;
		}
		case TaskId.GetInvestorPlayerSkill:
		case TaskId.HaveCoins:
		case TaskId.UnlockWorld:
		case TaskId.MakeCoinsPercentage:
		case TaskId.ProfitTraderInvestmentByRank:
			// Both ids go into the name. For example, task id 7 with TypeId1 3 gives
			// "quest_icon_7_3".
			iconName = $"quest_icon_{_userTask.TaskId}_{_userTask.TypeId1}";
			break;
		case TaskId.BuyPlayerInvestment:
		case TaskId.SellPlayerInvestment:
		case TaskId.UnlockPlayerInvestment:
		{
			PlayerInvestment playerInvestment = UserService.GetPlayerInvestment(_userTask.TypeId1);
			if (playerInvestment != null)
			{
				iconName = playerInvestment.Icon;
			}
			// Unlock shows only the investment's own icon. Buy and sell also add the task-id
			// overlay, and they still show that overlay when the investment lookup fails.
			if (_userTask.TaskId != (int)TaskId.UnlockPlayerInvestment)
			{
				overlayIconName = $"quest_icon_{_userTask.TaskId}";
			}
			break;
		}
		case TaskId.UpgradeTrader:
		{
			Trader trader = UserService.GetTrader(_userTask.TypeId1);
			if (trader != null)
			{
				ImageTraderHead.gameObject.SetActive(value: true);
				ImageTraderBody.gameObject.SetActive(value: true);
				ImageTraderHead.sprite = ViewManager.GetHeadSprite(trader);
				ImageTraderBody.sprite = ViewManager.GetBodySprite(trader);
				CommonUIFunction.AdjustTraderHeadImage(ImageTraderHead, -2f);
				CommonUIFunction.AdjustTraderBodyImage(ImageTraderBody, -2f);
			}
			// The overlay is set even when no trader matches, so it can appear on its own.
			overlayIconName = $"quest_icon_{_userTask.TaskId}";
			break;
		}
		case TaskId.UsePlayerSkill:
		case TaskId.UnlockPlayerSkill:
		case TaskId.UpgradePlayerSkill:
		{
			Skill skill = UserService.GetSkill(_userTask.TypeId1);
			if (skill != null)
			{
				// Skill 101 is drawn with the current player's character sprites from MapAtlas,
				// built from PlayerCharacterId. Any other skill uses its Icon name from IconAtlas.
				if (skill.SkillId == 101)
				{
					ImageTraderHead.gameObject.SetActive(value: true);
					ImageTraderBody.gameObject.SetActive(value: true);
					ImageTraderHead.sprite = ViewManager.MapAtlas.GetSprite("player_" + UserService.UserPlayer.PlayerCharacterId + "_head_front_3");
					ImageTraderBody.sprite = ViewManager.MapAtlas.GetSprite("player_" + UserService.UserPlayer.PlayerCharacterId + "_stand_body_front_3");
					CommonUIFunction.AdjustTraderHeadImage(ImageTraderHead, -4f);
					CommonUIFunction.AdjustTraderBodyImage(ImageTraderBody, -4f);
				}
				else
				{
					iconName = skill.Icon;
				}
			}
			// Only the upgrade task adds the overlay. Use and unlock show the skill alone.
			if (_userTask.TaskId == (int)TaskId.UpgradePlayerSkill)
			{
				overlayIconName = $"quest_icon_{_userTask.TaskId}";
			}
			break;
		}
		case TaskId.HaveDecoration:
		{
			Decoration decoration = UserService.GetDecoration(_userTask.TypeId1);
			if (decoration != null)
			{
				// These cases fill ImageIcon from other sprite sources and turn it on directly.
				// Because it is then active, the IconAtlas step after the switch leaves it alone.
				ImageIcon.gameObject.SetActive(value: true);
				ImageIcon.sprite = ViewManager.GetDecorationSprite(decoration);
				ImageIcon.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(ImageIcon.sprite, ImageSize, ImageSize));
			}
			break;
		}
		case TaskId.HavePlayerCustom:
		{
			// TypeId1 is used when the player is male and TypeId2 otherwise. UpdateTaskDescription
			// makes the same choice.
			int playerCustomId = (UserService.UserPlayer.IsMale() ? _userTask.TypeId1 : _userTask.TypeId2);
			PlayerCustom playerCustom = UserService.GetPlayerCustom(playerCustomId);
			if (playerCustom != null)
			{
				ImageIcon.gameObject.SetActive(value: true);
				ImageIcon.sprite = ViewManager.MapAtlas.GetSprite(playerCustom.GetDisplaySpriteName());
				ImageIcon.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(ImageIcon.sprite, ImageSize, ImageSize));
			}
			break;
		}
		case TaskId.ProfitTraderInvestment:
		{
			Trader trader = UserService.GetTrader(_userTask.TypeId1);
			// Unlike UpgradeTrader, the overlay is added only when the trader is found.
			if (trader != null)
			{
				ImageTraderHead.gameObject.SetActive(value: true);
				ImageTraderBody.gameObject.SetActive(value: true);
				ImageTraderHead.sprite = ViewManager.GetHeadSprite(trader);
				ImageTraderBody.sprite = ViewManager.GetBodySprite(trader);
				CommonUIFunction.AdjustTraderHeadImage(ImageTraderHead, -6f);
				CommonUIFunction.AdjustTraderBodyImage(ImageTraderBody, -6f);
				overlayIconName = $"quest_icon_{_userTask.TaskId}";
			}
			break;
		}
		case TaskId.InvestTraderInvestment:
		{
			Trader trader = UserService.GetTrader(_userTask.TypeId1);
			if (trader != null)
			{
				ImageTraderHead.gameObject.SetActive(value: true);
				ImageTraderBody.gameObject.SetActive(value: true);
				ImageTraderHead.sprite = ViewManager.GetHeadSprite(trader);
				ImageTraderBody.sprite = ViewManager.GetBodySprite(trader);
				CommonUIFunction.AdjustTraderHeadImage(ImageTraderHead, -6f);
				CommonUIFunction.AdjustTraderBodyImage(ImageTraderBody, -6f);
				overlayIconName = $"quest_icon_{_userTask.TaskId}";
			}
			else
			{
				// Without a trader, a generic icon with a "_0" suffix is used. For example, task
				// id 20 gives "quest_icon_20_0".
				iconName = $"quest_icon_{_userTask.TaskId}_0";
			}
			break;
		}
		case TaskId.UnlockIndexCompany:
		{
			IndexCompany indexCompany = UserService.GetIndexCompany(_userTask.TypeId1);
			if (indexCompany != null)
			{
				iconName = indexCompany.Icon;
			}
			break;
		}
		}
		// The IsActive check keeps a sprite that a case has already set and shown, so an icon name
		// never overwrites it.
		if (!string.IsNullOrEmpty(iconName) && !ImageIcon.IsActive())
		{
			ImageIcon.sprite = ViewManager.IconAtlas.GetSprite(iconName);
			ImageIcon.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(ImageIcon.sprite, ImageSize, ImageSize));
			ImageIcon.gameObject.SetActive(value: true);
		}
		if (!string.IsNullOrEmpty(overlayIconName))
		{
			ImageIcon2.sprite = ViewManager.IconAtlas.GetSprite(overlayIconName);
			// The overlay keeps its native sprite size rather than being fitted to ImageSize.
			ImageIcon2.SetNativeSize();
			ImageIcon2.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Builds the title by replacing the "[AMOUNT]" and "[TYPEID]" markers in the translated text
	/// of TaskDescKey, then sets the progress text, then shows either the finished marks or the go
	/// button.
	/// </summary>
	private void UpdateTaskDescription()
	{
		if (_userTask == null)
		{
			return;
		}
		string title = UserService.GetTranslatedNewMessage(_userTask.TaskDescKey);
		long amount = 0L;
		if (_userTask.TaskId == (int)TaskId.BuyPlayerInvestment || _userTask.TaskId == (int)TaskId.SellPlayerInvestment)
		{
			// For buy and sell, the target is written with its own ToString, without rounding or
			// shortening.
			title = title.Replace("[AMOUNT]", _userTask.FinalReachAmount.ToString());
		}
		else if (_userTask.TaskId == (int)TaskId.MakeCoinsPercentage)
		{
			title = title.Replace("[AMOUNT]", Converters.ShortenNumberText((long)_userTask.FinalReachAmount));
		}
		else
		{
			if (_userTask.TaskId == (int)TaskId.ProfitPlayerInvestment || _userTask.TaskId == (int)TaskId.ProfitMarginalTrading)
			{
				// These two tasks hold a fraction that is shown as a whole percent. Math.Round
				// rounds halves to the even number, so 0.125 gives 12.5, which becomes 12.
				amount = (long)Math.Round(_userTask.FinalReachAmount * 100.0);
			}
			else
			{
				// The cast drops any fraction, so 9.9 becomes 9.
				amount = (long)_userTask.FinalReachAmount;
			}
			title = title.Replace("[AMOUNT]", amount.ToString());
		}
		// It stays empty for ids not listed below, which removes the "[TYPEID]" marker from the
		// title.
		string targetName = string.Empty;
		switch ((TaskId)_userTask.TaskId)
		{
		case TaskId.GetInvestor:
		case TaskId.GetInvestorPlayerSkill:
		{
			Investor investor = UserService.GetInvestor(_userTask.TypeId1);
			if (investor != null)
			{
				targetName = UserService.GetTranslatedNewMessage(investor.InvestorNameKey);
			}
			break;
		}
		case TaskId.BuyPlayerInvestment:
		case TaskId.SellPlayerInvestment:
		case TaskId.UnlockPlayerInvestment:
		{
			PlayerInvestment playerInvestment = UserService.GetPlayerInvestment(_userTask.TypeId1);
			if (playerInvestment != null)
			{
				targetName = UserService.GetTranslatedNewMessage(playerInvestment.InvestmentName);
			}
			break;
		}
		case TaskId.UpgradeTrader:
		case TaskId.ProfitTraderInvestment:
		case TaskId.InvestTraderInvestment:
		{
			Trader trader = UserService.GetTrader(_userTask.TypeId1);
			if (trader != null)
			{
				targetName = UserService.GetTranslatedNewMessage(trader.Name);
			}
			else
			{
				// When no trader matches, the translated "any trader" text is used instead of a
				// name.
				targetName = UserService.GetTranslatedNewMessage("UI_Quest_AnyTrader");
			}
			break;
		}
		case TaskId.UsePlayerSkill:
		case TaskId.UnlockPlayerSkill:
		case TaskId.UpgradePlayerSkill:
		{
			Skill skill = UserService.GetSkill(_userTask.TypeId1);
			if (skill != null)
			{
				targetName = UserService.GetTranslatedNewMessage(skill.Name);
			}
			break;
		}
		case TaskId.HaveDecoration:
		{
			Decoration decoration = UserService.GetDecoration(_userTask.TypeId1);
			if (decoration != null)
			{
				targetName = UserService.GetTranslatedNewMessage(decoration.Name);
			}
			break;
		}
		case TaskId.HavePlayerCustom:
		{
			int playerCustomId = ((!UserService.UserPlayer.IsMale()) ? _userTask.TypeId2 : _userTask.TypeId1);
			PlayerCustom playerCustom = UserService.GetPlayerCustom(playerCustomId);
			if (playerCustom != null)
			{
				targetName = UserService.GetTranslatedNewMessage(playerCustom.ItemName);
			}
			break;
		}
		case TaskId.HaveCoins:
		case TaskId.UnlockWorld:
		case TaskId.MakeCoinsPercentage:
		{
			WorldMap worldMap = UserService.GetWorldMap(_userTask.TypeId1);
			if (worldMap != null)
			{
				targetName = UserService.GetTranslatedNewMessage(worldMap.LocationName);
			}
			break;
		}
		case TaskId.UnlockIndexCompany:
		{
			IndexCompany indexCompany = UserService.GetIndexCompany(_userTask.TypeId1);
			if (indexCompany != null)
			{
				targetName = UserService.GetTranslatedNewMessage(indexCompany.CompanyName);
			}
			break;
		}
		case TaskId.ProfitTraderInvestmentByRank:
			// The rank number itself is used as the name, with no translation.
			targetName = _userTask.TypeId1.ToString();
			break;
		}
		TextTaskTitle.text = title.Replace("[TYPEID]", targetName);
		string progressText = string.Empty;
		switch ((TaskId)_userTask.TaskId)
		{
		case TaskId.GetBossTap:
		case TaskId.GetInvestor:
		case TaskId.GetInvestorPlayerSkill:
		case TaskId.UpgradeStockLicense:
		case TaskId.UpgradeBondLicense:
		case TaskId.UpgradeArtifactLicense:
		case TaskId.HireNewTrader:
		case TaskId.HirePremiumTrader:
		case TaskId.UpgradeTrader:
		case TaskId.UpgradeAnyTrader:
		case TaskId.UpgradeMaxTrader:
		case TaskId.UsePlayerSkill:
		case TaskId.UpgradePlayerSkill:
		case TaskId.ProfitAllTraderInvestment:
		case TaskId.ProfitTraderInvestment:
		case TaskId.RecoverTraderInvestment:
		case TaskId.ProfitIndexTrading:
		case TaskId.InvestTraderInvestment:
		case TaskId.HaveLevelTraders10:
		case TaskId.HaveLevelTraders20:
		case TaskId.HaveLevelTraders30:
		case TaskId.HaveLevelTraders40:
		case TaskId.HaveLevelTraders50:
		case TaskId.ProfitTraderInvestmentByRank:
			// The int casts drop fractions, so 3.7 of 10 shows as "3/10". Ids not listed in either
			// group leave the progress text empty.
			progressText = $"{(int)_userTask.TotalAmount}/{(int)_userTask.FinalReachAmount}";
			break;
		case TaskId.HaveCoins:
		case TaskId.MakeCoinsPercentage:
			progressText = $"{Converters.ShortenNumberText((long)_userTask.TotalAmount)}/{Converters.ShortenNumberText((long)_userTask.FinalReachAmount)}";
			break;
		}
		TextTaskDetail.text = progressText;
		// A finished task shows both finish images, hides the go button and returns before the
		// go-target check.
		if (_userTask.TaskState == TaskState.Finished)
		{
			ImageFinish.gameObject.SetActive(value: true);
			ImageFinishBg.gameObject.SetActive(value: true);
			BtnGo.gameObject.SetActive(value: false);
			return;
		}
		// Only the ids listed below keep this true; the default branch clears it. The go button
		// and ImageFinishBg are shown as opposites, so exactly one of the two is visible.
		bool hasGoTarget = true;
		switch ((TaskId)_userTask.TaskId)
		{
		default:
			hasGoTarget = false;
			break;
		case TaskId.BuyPlayerInvestment:
		case TaskId.SellPlayerInvestment:
		case TaskId.UnlockPlayerInvestment:
		case TaskId.HireNewTrader:
		case TaskId.HirePremiumTrader:
		case TaskId.UnlockPlayerSkill:
		case TaskId.UpgradePlayerSkill:
		case TaskId.HaveDecoration:
		case TaskId.HavePlayerCustom:
		case TaskId.UnlockWorld:
		case TaskId.UnlockIndexCompany:
			break;
		}
		BtnGo.gameObject.SetActive(hasGoTarget);
		ImageFinishBg.gameObject.SetActive(!hasGoTarget);
		ImageFinish.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Only the references are cleared. Images and texts keep their old content until the next
	/// Init.
	/// </summary>
	public void ResetElement()
	{
		_userTask = null;
		_cb = null;
	}

	public void OnBtnGoClick()
	{
		// Does nothing before Init or after ResetElement, when either field is null.
		if (_cb != null && _userTask != null)
		{
			_cb(_userTask);
		}
	}
}
