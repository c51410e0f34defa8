/*
 * Fills the world info panel for one UserWorldMap. Init loads the head and body idle frames for
 * the investor tied to that map into the "idle" animation and plays it. It then fills in the flag,
 * name, difficulty, demo image, key status, target text and feature text. Closing stops the
 * animation before the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;

public class WorldInfoPanelView : IXNETEC.Views.BasePanelView
{
	public ImageCharaterAnimator InvestorAnimation;
	public UnityEngine.UI.Text DialogText;
	public UnityEngine.UI.Image ImageFlag;
	public UnityEngine.UI.Text TextWorldName;
	public UnityEngine.UI.Image ImageDifficultyEasy;
	public UnityEngine.UI.Image ImageDifficultyMedium;
	public UnityEngine.UI.Image ImageDifficultyHard;
	public UnityEngine.UI.Image ImageWorldDemo;
	public UnityEngine.UI.Image ImageKey;
	public UnityEngine.UI.Image ImageTick;
	public UnityEngine.UI.Text TextReachTarget;
	public UnityEngine.UI.Text TextFeatureTitle;
	public UnityEngine.UI.Text TextFeatureDesc;

	/// <summary>
	/// This translation key's text must contain an "[AMOUNT]" token, which Init replaces with the
	/// shortened key target.
	/// </summary>
	const string ReachStr = "UI_WorldInfo_ReachAsset";

	private UserWorldMap _userWorldMap;

	public WorldInfoPanelView()
	{
	}

	public void Init(UserWorldMap uwm)
	{
		_userWorldMap = uwm;

		int investorId = UserService.GetWorldInfoInvestorId(_userWorldMap.WorldMapId);
		// The boolean selects between the head and body frame names. Each name is then resolved to
		// a sprite from the map atlas in the same order.
		string[] headIdleSprites = UserService.GetInvestorAnimationSpriteName(investorId, true);
		string[] bodyIdleSprites = UserService.GetInvestorAnimationSpriteName(investorId, false);
		Sprite[] headIdleFrames = new Sprite[headIdleSprites.Length];
		for (int i = 0; i < headIdleSprites.Length; ++i)
		{
			headIdleFrames[i] = ViewManager.MapAtlas.GetSprite(headIdleSprites[i]);
		}

		Sprite[] bodyIdleFrames = new Sprite[bodyIdleSprites.Length];
		for (int i = 0; i < bodyIdleSprites.Length; ++i)
		{
			bodyIdleFrames[i] = ViewManager.MapAtlas.GetSprite(bodyIdleSprites[i]);
		}

		string animationName = "idle";
		AnimationInfo info = InvestorAnimation.GetAnimationInfo(animationName);
		// The head and body frames are assigned into the "idle" animation before UpdateSprite and
		// Play run, so playback starts with this investor's sprites.
		info.AssignSprite("body", "head", headIdleFrames);
		info.AssignSprite("body", "body", bodyIdleFrames);
		InvestorAnimation.UpdateSprite();
		InvestorAnimation.Play(animationName, true, 0);

		DialogText.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.InfoInvestorDialog);

		ImageFlag.sprite = ViewManager.UIAtlas.GetSprite(_userWorldMap.WorldMap.WorldIconSpriteName);
		TextWorldName.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.LocationName);

		ImageDifficultyEasy.gameObject.SetActive(_userWorldMap.WorldMap.IsEasy());
		ImageDifficultyMedium.gameObject.SetActive(_userWorldMap.WorldMap.IsMedium());
		ImageDifficultyHard.gameObject.SetActive(_userWorldMap.WorldMap.IsHard());

		// The sprite name comes from the lowercased location. For example, a Location of "Japan"
		// gives "panel_world_info_japan".
		string assetName = string.Format("panel_world_info_{0}", _userWorldMap.WorldMap.Location.ToLower());
		ImageWorldDemo.sprite = ViewManager.UIAtlas.GetSprite(assetName);

		// The key and tick images appear only after the map's key has been earned.
		ImageKey.gameObject.SetActive(_userWorldMap.IsKeyEarned);
		ImageTick.gameObject.SetActive(_userWorldMap.IsKeyEarned);

		string reachStr = UserService.GetTranslatedNewMessage(ReachStr);
		reachStr = reachStr.Replace("[AMOUNT]", Converters.ShortenNumberText(_userWorldMap.WorldMap.GainKeyTarget));

		TextReachTarget.text = reachStr;

		TextFeatureTitle.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.InfoFeatureTitle);
		TextFeatureDesc.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.InfoFeatureDescription);

		UpdateTranslateText();
	}

	public void BtnCloseClick()
	{
		InvestorAnimation.Stop();
		Close(true);
	}

	public override void Close(bool transition = true)
	{
		base.Close(transition);
	}
}
