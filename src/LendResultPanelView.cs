/*
 * Fills a result panel for a finished loan from a currency, a lent amount, a collected amount, a
 * lender id and one of four outcome types. Init builds the character animation from either the
 * debt collector's or the lender's sprite names and shows the lender portrait. It then chooses the
 * title, colors, name line and dialog by success or failure and by direct or debt outcome. It ends
 * by setting both currency icons and amounts, playing a currency effect for four known currency
 * names, and refreshing translated text; OnBtnOKClick closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;
using IXNETEC.Views;

public class LendResultPanelView : BasePanelView
{
    /// <summary>
    /// Debt types take their animation sprites from the debt collector, and direct types take them
    /// from the lender.
    /// </summary>
    public enum SuccessType
    {
        DirectSuccess,
        DebtSuccess,
        DirectFail,
        DebtFail,
    }

    public ImageCharaterAnimator Animator;
    public Text TextDialog;
    public Text TextTitle;
    public Text TextLenderName;
    public Image ImageHead;
    public Image ImageBody;
    public Image ImageDefaultedCurrency;
    public Text TextDefaultedAmount;
    public Image ImageCollectCurrency;
    public Text TextCollectAmount;

    /// <summary>
    /// Success types color both the title and the collected amount with ColorSuccess; failure types
    /// use ColorFail.
    /// </summary>
    public Color ColorSuccess;
    public Color ColorFail;

    private const string DirectSuccessTitle = "UI_Lend_DirectSuccess";
    private const string DebtSuccessTitle = "UI_Lend_DebtSuccess";
    private const string DirectFailTitle = "UI_Lend_DirectFail";
    private const string DebtFailTitle = "UI_Lend_DebtFail";

    private const string LenderDirectReturnString = "UI_Lend_DirectReturn";
    private const string LenderDebtReturnString = "UI_Lend_DebtReturn";
    private const string LenderFailString = "UI_Lend_Fail";

    public void Init(string currency, long lendAmount, long collected, int lenderId, SuccessType type)
    {
        // The two name lists differ only by the boolean passed: true feeds stateSprites and false
        // feeds conversationSprites.
        string[] stateStrings = type == SuccessType.DebtSuccess || type == SuccessType.DebtFail ?
            UserService.GetDebtCollectorAnimationSpriteName(true) : UserService.GetLenderAnimationSpriteName(lenderId, true);
        string[] conversationStrings = type == SuccessType.DebtSuccess || type == SuccessType.DebtFail ?
            UserService.GetDebtCollectorAnimationSpriteName(false) : UserService.GetLenderAnimationSpriteName(lenderId, false);

        // Each name is looked up in MapAtlas in order, so the sprite arrays keep the order and
        // length of the name lists.
        Sprite[] stateSprites = new Sprite[stateStrings.Length];
        for (int i = 0; i < stateStrings.Length; ++i)
        {
            stateSprites[i] = ViewManager.MapAtlas.GetSprite(stateStrings[i]);
        }
        Sprite[] conversationSprites = new Sprite[conversationStrings.Length];
        for (int i = 0; i < conversationStrings.Length; ++i)
        {
            conversationSprites[i] = ViewManager.MapAtlas.GetSprite(conversationStrings[i]);
        }

        // Both sprite sets go into the "idle" animation before UpdateSprite and Play run on it.
        string animationId = "idle";
        AnimationInfo animationInfo = Animator.GetAnimationInfo(animationId);
        animationInfo.AssignSprite("body", "head", stateSprites);
        animationInfo.AssignSprite("body", "body", conversationSprites);
        Animator.UpdateSprite();
        Animator.Play(animationId);

        // The portrait always shows the lender for lenderId, even for debt outcomes whose
        // animation uses the debt collector.
        UserLender userLender = UserService.GetUserLender(lenderId);
        ImageHead.sprite = ViewManager.GetLenderHeadSprite(userLender.Lender);
        ImageBody.sprite = ViewManager.GetLenderBodySprite(userLender.Lender);
        CommonUIFunction.AdjustTraderHeadImage(ImageHead, 0);
        CommonUIFunction.AdjustTraderBodyImage(ImageBody, 0);

        if (type == SuccessType.DebtSuccess || type == SuccessType.DirectSuccess)
        {
            TextTitle.color = TextCollectAmount.color = ColorSuccess;

            if (type == SuccessType.DirectSuccess)
            {
                string raw = UserService.GetTranslatedNewMessage(DirectSuccessTitle);
                // The [AMOUNT] placeholder receives the profit: lending 1000 and collecting 1200
                // shows 200, shortened by Converters.
                TextTitle.text = raw.Replace("[AMOUNT]", Converters.ShortenNumberText(collected - lendAmount));
                string lenderText = UserService.GetTranslatedNewMessage(LenderDirectReturnString);
                TextLenderName.text = lenderText.Replace("[LENDER_NAME]", UserService.GetTranslatedNewMessage(userLender.Lender.LenderName));
                TextDialog.text = UserService.GetLenderDialogText(userLender.LenderId, "PaymentSuccess");
            }
            else
            {
                TextTitle.text = UserService.GetTranslatedNewMessage(DebtSuccessTitle);
                string lenderText = UserService.GetTranslatedNewMessage(LenderDebtReturnString);
                TextLenderName.text = lenderText.Replace("[LENDER_NAME]", UserService.GetTranslatedNewMessage(userLender.Lender.LenderName));
                // Debt outcomes take their dialog from the debt collector bubble texts instead of
                // the lender's dialog.
                TextDialog.text = UserService.GetTranslatedNewMessage(UserService.GetBubbleText("DebtCollectorSuccess", "DebtCollector").BubbleTextKey);
            }
        }
        else
        {
            TextTitle.color = TextCollectAmount.color = ColorFail;

            if (type == SuccessType.DirectFail)
            {
                string raw = UserService.GetTranslatedNewMessage(DirectFailTitle);
                // For a direct failure, the lost amount shown is the full lent amount.
                TextTitle.text = raw.Replace("[AMOUNT]", Converters.ShortenNumberText(lendAmount));
                TextDialog.text = UserService.GetLenderDialogText(userLender.LenderId, "PaymentFail");
            }
            else
            {
                TextTitle.text = UserService.GetTranslatedNewMessage(DebtFailTitle);
                TextDialog.text = UserService.GetTranslatedNewMessage(UserService.GetBubbleText("DebtCollectorFail", "DebtCollector").BubbleTextKey);
            }
            // Both failure types share the same name line built with the lender's translated name.
            string lenderText = UserService.GetTranslatedNewMessage(LenderFailString);
            TextLenderName.text = lenderText.Replace("[LENDER_NAME]", UserService.GetTranslatedNewMessage(userLender.Lender.LenderName));
        }

        // Both currency icons show the same currency; the defaulted field always shows the lent
        // amount and the collect field the collected amount, whatever the outcome.
        ImageCollectCurrency.sprite = ImageDefaultedCurrency.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(currency));
        TextDefaultedAmount.text = Converters.ShortenNumberText(lendAmount);
        TextCollectAmount.text = Converters.ShortenNumberText(collected);

        // Only these four currency names play an effect; any other name plays none.
        if (currency == "Coin")
        {
            EffectManager.MassiveCoinEffect(null);
        }
        else if (currency == "Gem")
        {
            EffectManager.MassiveGemEffect(null);
        }
        else if (currency == "Learning")
        {
            EffectManager.MassiveLearningEffect(null);
        }
        else if (currency == "Token")
        {
            EffectManager.MassiveTokenEffect(null);
        }

        UpdateTranslateText();
    }

    public void OnBtnOKClick()
    {
        Close(true);
    }
}
