/*
 * Shows one active loan as a list entry that is visible only while its record is collecting or
 * finished. Init subscribes OnStateChange to the record's State, and OnStateChange also runs on
 * every translation update. It decides visibility, fills in the lender portrait and default rate,
 * and picks the Collect or Result button. Refresh redraws amounts only when the collectable amount
 * has changed and updates the payment timer on each call. The button handlers hand the record to
 * UserService and open the result or debt panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using IXNETEC.Business;
using System;
using IXNETEC.Views;

public class LoanElementView : BaseElementView
{
    public Text TextLenderName;
    public Text TextDefaultRate;
    public Text TextUpperTitle;
    public Image ImageNextPaymentTimeBg;
    public Text TextNextPaymentTime;
    public Text TextCollectAmount;
    public Image ImageCurrency;
    public Text TextCanCollectAmount;
    public Image ImageCanCollectCurrency;
    public Button BtnCollect;
    public Image ImageCollectBlocker;
    public Button BtnResult;
    public Image ImageHead;
    public Image ImageBody;

    private UserLendRecord _userLendRecord;
    /// <summary>
    /// Compared with the record's LenderId to decide whether the portrait and name need to be
    /// redrawn.
    /// </summary>
    private int _lenderId;
    /// <summary>
    /// -1 marks that no amount has been drawn, so the first Refresh fills the amount block for any
    /// non-negative CollectAmount.
    /// </summary>
    private long _lastCollect = -1;

    public void Init(UserLendRecord userLendRecord)
    {
        _userLendRecord = userLendRecord;
        AddDisposable(PropertyWeakSubscription.Subscribe(_userLendRecord, () => _userLendRecord.State, OnStateChange));
        UpdateTranslateText();
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        OnStateChange();
    }

    private void OnStateChange()
    {
        // A null record, or any state other than Collecting and Result, hides the whole entry.
        if (_userLendRecord == null || (_userLendRecord.State != UserLendRecord.LendRecordState.Collecting && _userLendRecord.State != UserLendRecord.LendRecordState.Result))
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            if (_lenderId != _userLendRecord.LenderId)
            {
                UserLender userLender = UserService.GetUserLender(_userLendRecord.LenderId);
                if (userLender != null)
                {
                    ImageHead.sprite = ViewManager.GetLenderHeadSprite(userLender.Lender);
                    ImageBody.sprite = ViewManager.GetLenderBodySprite(userLender.Lender);
                    CommonUIFunction.AdjustTraderHeadImage(ImageHead, -4);
                    CommonUIFunction.AdjustTraderBodyImage(ImageBody, -4);
                    TextLenderName.text = UserService.GetTranslatedNewMessage(userLender.Lender.LenderName);
                }
            }
            // Shows the complement of the record's DefaultRate, truncated to a whole percent: 0.25
            // gives "75%".
            TextDefaultRate.text = ((int)(100 - _userLendRecord.DefaultRate * 100)).ToString() + "%";

            BtnCollect.gameObject.SetActive(_userLendRecord.State == UserLendRecord.LendRecordState.Collecting);
            BtnResult.gameObject.SetActive(_userLendRecord.State == UserLendRecord.LendRecordState.Result);

            // The timer background and upper title are shown only while collecting and are hidden
            // in the result state.
            ImageNextPaymentTimeBg.gameObject.SetActive(_userLendRecord.State == UserLendRecord.LendRecordState.Collecting);
            TextUpperTitle.gameObject.SetActive(ImageNextPaymentTimeBg.gameObject.activeSelf);

            Refresh();
        }
    }

    public void Refresh()
    {
        // Does nothing while the entry is hidden, which OnStateChange does for a null record or
        // one that is neither collecting nor finished.
        if (gameObject.activeSelf)
        {
            if (_userLendRecord.CollectAmount != _lastCollect)
            {
                _lastCollect = _userLendRecord.CollectAmount;
                BtnCollect.interactable = _userLendRecord.CollectAmount > 0;
                ImageCollectBlocker.gameObject.SetActive(!BtnCollect.interactable);
                // When nothing is collectable, Interest is shown instead, with the button disabled
                // and the blocker shown.
                if (_userLendRecord.CollectAmount > 0)
                {
                    TextCanCollectAmount.text = Converters.ShortenNumberText(_userLendRecord.CollectAmount);
                }
                else
                {
                    TextCanCollectAmount.text = Converters.ShortenNumberText(_userLendRecord.Interest);
                }
                ImageCurrency.sprite = ImageCanCollectCurrency.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(_userLendRecord.LendCurrency));
                TextCollectAmount.text = string.Format("{0}/{1}", Converters.ShortenNumberText(_userLendRecord.CollectedAmount), Converters.ShortenNumberText(_userLendRecord.TotalReturn));
            }
            TextNextPaymentTime.text = Converters.UnitTimerText((int)_userLendRecord.NextCollectTime, true);
        }
    }

    public void OnBtnCollectClick()
    {
        UserService.CollectLendRecordInterest(_userLendRecord);
        // Refreshes straight after collecting so the changed amount is drawn immediately.
        Refresh();
    }

    public void OnBtnResultClick()
    {
        UserService.CollectLendRecordInterest(_userLendRecord);
        // Interest is collected first; if DefineLendResult returns true, the result panel opens as
        // a direct success with TotalReturn as the collected amount, otherwise the debt
        // confirmation panel opens.
        if (UserService.DefineLendResult(_userLendRecord))
        {
            ViewManager.LendResultPanelView.Show(true);
            ViewManager.LendResultPanelView.Init(_userLendRecord.LendCurrency, _userLendRecord.LendAmount, _userLendRecord.TotalReturn, _userLendRecord.LenderId, LendResultPanelView.SuccessType.DirectSuccess);
            UserService.LendSuccessResult(_userLendRecord);
        }
        else
        {
            ViewManager.ConfirmDebtPanelView.Show(true);
            ViewManager.ConfirmDebtPanelView.Init(_userLendRecord);
        }
    }
}
