/*
 * Displays one lending record as a card whose layout follows the record's state: locked, waiting
 * for the next lender, waiting for accept, collecting, or finished. Init subscribes to the
 * record's State, so MatchLendRecordState maps each record state to a view State. ChangeState then
 * runs the leave handler of the old state and the enter handler of the new one, and each handler
 * toggles its own containers and buttons. Refresh is public and is also run by
 * UpdateTranslateText; it dispatches to the current state's refresh handler for timers and
 * amounts. ChartUpdated recomputes the default rate only while an offer is waiting, and the button
 * handlers pass the record to UserService and to other panels.
 */
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using IXNETEC.Business;
using System;
using System.Linq.Expressions;
using IXNETEC.Views;

public class LendRecordElementView : BaseElementView
{
    public Text TextNextArriveTime;
    public Text TextClassName;
    public Text TextClassDesc;
    public Button BtnUnlock;
    public Image ImageUnlockBlocker;
    public Text TextUnlockAmount;
    public Image ImageUnlockCurrency;

    public Image ImageLenderClass;
    public Text TextLenderName;
    public Image ImageBody;
    public Image ImageHead;
    public Text TextNextPaymentTime;
    public Image ImageCollectCurrency;
    public Text TextCollectAmount;
    public Text TextTitleUpper;
    public Text TextTitleLower;
    public Image ImageNextPaymentTImeBg;

    public Button BtnReject;
    public Button BtnAccept;
    public Image ImageAcceptBlocker;

    public Button BtnCollect;
    public Image ImageCollectBlocker;
    public Text TextCanCollectAmount;
    public Image ImageCanCollectCurrency;

    public Button BtnResult;
    public Text TextDefaultRate;

    public GameObject NextLenderContainer;
    public GameObject UnlockContainer;
    public GameObject NormalContainer;

    /// <summary>
    /// Translation key whose text carries a [SECOND] placeholder that is filled with the lender
    /// cooldown.
    /// </summary>
    private const string NextArriveString = "UI_Lend_NewClient";

    private UserLendRecord _userLendRecord;
    /// <summary>
    /// Starts as Lock, the enum default, so the first ChangeState call runs OnLeaveLockState before
    /// entering the mapped state.
    /// </summary>
    private State _currentState;
    /// <summary>
    /// UpdateDefaultRate caches this together with _interestRate, and both are copied onto the
    /// record only when Accept is clicked.
    /// </summary>
    private float _defaultRate;
    /// <summary>
    /// Holds the last CollectAmount drawn by OnRefreshCanCollect; -1 marks that nothing has been
    /// drawn, so the next refresh repaints the amount block for any non-negative amount.
    /// </summary>
    private long _lastCollect = -1;
    private int _interestRate;

    private enum State
    {
        Lock,
        WaitForNextLender,
        WaitForAccept,
        CanCollect,
        Result,
    }

    public void Init(UserLendRecord ulr, Action<int, LendRecordElementView> cb)
    {
        _userLendRecord = ulr;

        // Everything starts hidden because the first ChangeState only runs the Lock leave handler,
        // which hides just UnlockContainer; each enter handler then shows only the pieces its
        // state needs.
        NextLenderContainer.gameObject.SetActive(false);
        UnlockContainer.gameObject.SetActive(false);
        NormalContainer.gameObject.SetActive(false);

        BtnReject.gameObject.SetActive(false);
        BtnAccept.gameObject.SetActive(false);
        BtnResult.gameObject.SetActive(false);
        BtnCollect.gameObject.SetActive(false);

        // MatchLendRecordState is subscribed to the record's State, and the subscription is handed
        // to AddDisposable with the view's other disposables.
        AddDisposable(PropertyWeakSubscription.Subscribe(ulr, () => ulr.State, MatchLendRecordState));

        // The icon, state and texts are drawn now, so the card is complete before any State change
        // arrives.
        OnUpdateLenderIcon();
        MatchLendRecordState();
        UpdateTranslateText();
    }

    public UserLendRecord UserLendRecord
    {
        get
        {
            return _userLendRecord;
        }
    }

    /// <summary>
    /// Redraws every language-dependent text; because it ends with Refresh, the current state's
    /// refresh handler also runs on every translation update.
    /// </summary>
    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();

        OnUpdateLenderIcon();
        UpdateClassName();
        Refresh();
    }

    /// <summary>
    /// A null record, or a record state not listed here, leaves the view state unchanged.
    /// </summary>
    private void MatchLendRecordState()
    {
        if (_userLendRecord != null)
        {
            switch (_userLendRecord.State)
            {
                case UserLendRecord.LendRecordState.Lock:
                    ChangeState(State.Lock);
                    break;
                case UserLendRecord.LendRecordState.WaitForAccept:
                    ChangeState(State.WaitForAccept);
                    break;
                case UserLendRecord.LendRecordState.WaitForNextLender:
                    ChangeState(State.WaitForNextLender);
                    break;
                case UserLendRecord.LendRecordState.Collecting:
                    ChangeState(State.CanCollect);
                    break;
                case UserLendRecord.LendRecordState.Result:
                    ChangeState(State.Result);
                    break;
            }
        }
    }

    /// <summary>
    /// Moving to the same state still runs leave and then enter; for example, Lock to Lock hides
    /// and re-shows UnlockContainer and rewrites its cost.
    /// </summary>
    private void ChangeState(State state)
    {
        switch (_currentState)
        {
            case State.Lock:
                OnLeaveLockState();
                break;
            case State.WaitForNextLender:
                OnLeaveWaitForNextLender();
                break;
            case State.WaitForAccept:
                OnLeaveWaitForAccept();
                break;
            case State.CanCollect:
                OnLeaveCanCollect();
                break;
            case State.Result:
                OnLeaveResult();
                break;
        }
        _currentState = state;
        switch (_currentState)
        {
            case State.Lock:
                OnEnterLockState();
                break;
            case State.WaitForNextLender:
                OnEnterWaitForNextLender();
                break;
            case State.WaitForAccept:
                OnEnterWaitForAccept();
                break;
            case State.CanCollect:
                OnEnterCanCollect();
                break;
            case State.Result:
                OnEnterResult();
                break;
        }
    }

    public void Refresh()
    {
        switch (_currentState)
        {
            case State.Lock:
                OnRefreshLockState();
                break;
            case State.WaitForNextLender:
                OnRefreshWaitForNextLender();
                break;
            case State.WaitForAccept:
                OnRefreshWaitForAccept();
                break;
            case State.CanCollect:
                OnRefreshCanCollect();
                break;
            case State.Result:
                OnRefreshResult();
                break;
        }
    }

    /// <summary>
    /// Only an open offer uses the chart-driven default rate; the collecting state shows the rate
    /// stored on the record instead.
    /// </summary>
    public void ChartUpdated()
    {
        switch (_currentState)
        {
            case State.WaitForAccept:
                UpdateDefaultRate();
                break;
        }
    }

    public void OnEnterLockState()
    {
        UnlockContainer.gameObject.SetActive(true);

        // The cost shown is the record's own RequirementAmount and RequirementCurrency, and
        // UpdateLock checks the same pair against the player's currency.
        TextUnlockAmount.text = Converters.ShortenNumberText(_userLendRecord.RequirementAmount);
        ImageUnlockCurrency.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(_userLendRecord.RequirementCurrency));

        OnRefreshLockState();
    }

    private void OnRefreshLockState()
    {
        UpdateClassName();
        UpdateLock();
    }

    private void UpdateClassName()
    {
        // The description's [AMOUNT] placeholder is filled from
        // LenderClassTypeUnlock.RequirementAmount, not from the record's RequirementAmount used
        // for the cost text.
        TextClassName.text = UserService.GetTranslatedNewMessage(_userLendRecord.LenderClassTypeUnlock.LenderClassName);
        string raw = UserService.GetTranslatedNewMessage(_userLendRecord.LenderClassTypeUnlock.LenderClassDescription);
        TextClassDesc.text = raw.Replace("[AMOUNT]", Converters.ShortenNumberText(_userLendRecord.LenderClassTypeUnlock.RequirementAmount));
    }

    private void UpdateLock()
    {
        // Button and blocker are kept opposite: when the currency can be spent, the button is
        // interactable and the blocker hidden, otherwise the reverse.
        bool enable = UserService.CanSpendCurrency(_userLendRecord.RequirementCurrency, _userLendRecord.RequirementAmount);
        ImageUnlockBlocker.gameObject.SetActive(!enable);
        BtnUnlock.interactable = enable;
    }

    private void OnLeaveLockState()
    {
        UnlockContainer.gameObject.SetActive(false);
    }

    private void OnEnterWaitForNextLender()
    {
        NextLenderContainer.gameObject.SetActive(true);
        OnRefreshWaitForNextLender();
    }

    private void OnRefreshWaitForNextLender()
    {
        string raw = UserService.GetTranslatedNewMessage(NextArriveString);
        // The int cast truncates CoolDown to whole units before formatting, and the formatted time
        // is wrapped in a rich-text color tag inside the translated sentence.
        TextNextArriveTime.text = raw.Replace("[SECOND]", "<color=#fff131>" + Converters.UnitTimerText((int)_userLendRecord.CoolDown, true) + "</color>");
    }

    private void OnLeaveWaitForNextLender()
    {
        NextLenderContainer.gameObject.SetActive(false);
    }

    private void OnEnterWaitForAccept()
    {
        // This state shares NormalContainer and its texts with the collecting and result states;
        // it adds Reject and Accept and fills in the lend amount and currency.
        NormalContainer.gameObject.SetActive(true);

        BtnReject.gameObject.SetActive(true);
        BtnAccept.gameObject.SetActive(true);

        OnUpdateLenderIcon();
        TextCollectAmount.text = Converters.ShortenNumberText(_userLendRecord.LendAmount);
        ImageCollectCurrency.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(_userLendRecord.LendCurrency));

        // Runs before the refresh so the default rate text and the cached rates are ready when the
        // offer is shown.
        UpdateDefaultRate();
        OnRefreshWaitForAccept();

    }

    /// <summary>
    /// If UserService.GetUserLender returns null, the portrait and name keep whatever they showed
    /// before.
    /// </summary>
    private void OnUpdateLenderIcon()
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

    private void OnRefreshWaitForAccept()
    {
        TextTitleUpper.text = UserService.GetTranslatedNewMessage("UI_Lend_Period");
        TextTitleLower.text = UserService.GetTranslatedNewMessage("UI_Lend_Borrow");
        TextNextPaymentTime.text = Converters.UnitTimerText(_userLendRecord.TotalPeriod, true);
        // The period is shown green when ReturnPeriodReduceRate is positive and black otherwise;
        // OnLeaveWaitForAccept resets it to black because the collecting state reuses this text
        // without setting its color.
        if (_userLendRecord.ReturnPeriodReduceRate > 0)
        {
            TextNextPaymentTime.color = CommonUIFunction.ColorGreen;
        }
        else
        {
            TextNextPaymentTime.color = Color.black;
        }

        UpdateWaitForAcceptContent();
    }

    private void UpdateWaitForAcceptContent()
    {
        ImageAcceptBlocker.gameObject.SetActive(!UserService.CanSpendCurrency(_userLendRecord.LendCurrency, _userLendRecord.LendAmount));
        // Reads activeSelf straight after SetActive, so the button is interactable exactly when
        // the lend amount can be spent.
        BtnAccept.interactable = !ImageAcceptBlocker.gameObject.activeSelf;
    }

    public void UpdateDefaultRate()
    {
        UserLender userLender = UserService.GetUserLender(_userLendRecord.LenderId);

        _defaultRate = UserService.GetDefaultRate(userLender.LenderId);
        _interestRate = UserService.GetCurrentInterestRate();
        // The text shows the complement of the default rate, truncated to a whole percent: 0.25
        // gives 100 - 25 = 75 and "75%", while 0.125 gives 87.5, which truncates to "87%".
        TextDefaultRate.text = ((int)(100 - (_defaultRate * 100))).ToString() + "%";
    }

    private void OnLeaveWaitForAccept()
    {
        TextNextPaymentTime.color = Color.black;
        NormalContainer.gameObject.SetActive(false);

        BtnReject.gameObject.SetActive(false);
        BtnAccept.gameObject.SetActive(false);
    }

    private void OnEnterCanCollect()
    {
        NormalContainer.gameObject.SetActive(true);

        BtnCollect.gameObject.SetActive(true);

        // Resetting the marker forces OnRefreshCanCollect to redraw the amounts even if
        // CollectAmount equals the value drawn during an earlier collecting period.
        _lastCollect = -1;

        OnRefreshCanCollect();
    }

    private void OnRefreshCanCollect()
    {
        // The amount block is redrawn only when CollectAmount changes; the timer, default rate and
        // titles below are rewritten on every refresh.
        if (_userLendRecord.CollectAmount != _lastCollect)
        {
            _lastCollect = _userLendRecord.CollectAmount;

            BtnCollect.interactable = _userLendRecord.CollectAmount > 0;

            ImageCollectBlocker.gameObject.SetActive(!BtnCollect.interactable);

            // When there is nothing to collect, the Interest value is shown in place of the amount
            // while the button stays disabled.
            if (_userLendRecord.CollectAmount > 0)
            {
                TextCanCollectAmount.text = Converters.ShortenNumberText(_userLendRecord.CollectAmount);
            }
            else
            {
                TextCanCollectAmount.text = Converters.ShortenNumberText(_userLendRecord.Interest);
            }
            ImageCollectCurrency.sprite = ImageCanCollectCurrency.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(_userLendRecord.LendCurrency));
            // Shows the amount collected so far and the total return, each shortened and joined
            // with a slash.
            TextCollectAmount.text = string.Format("{0}/{1}", Converters.ShortenNumberText(_userLendRecord.CollectedAmount), Converters.ShortenNumberText(_userLendRecord.TotalReturn));
        }
        TextNextPaymentTime.text = Converters.UnitTimerText((int)_userLendRecord.NextCollectTime, true);
        // Uses the DefaultRate stored on the record at accept time, with the same truncated
        // complement as UpdateDefaultRate.
        TextDefaultRate.text = ((int)(100 - (_userLendRecord.DefaultRate * 100))).ToString() + "%";
        TextTitleUpper.text = UserService.GetTranslatedNewMessage("UI_Lend_NextPaym");
        TextTitleLower.text = UserService.GetTranslatedNewMessage("UI_Lend_Collectable");
    }

    private void OnLeaveCanCollect()
    {
        NormalContainer.gameObject.SetActive(false);

        BtnCollect.gameObject.SetActive(false);
    }

    private void OnEnterResult()
    {
        NormalContainer.gameObject.SetActive(true);

        BtnResult.gameObject.SetActive(true);

        // The result layout hides the payment timer background and the upper title; OnLeaveResult
        // shows them again because the other states that use NormalContainer keep them visible.
        ImageNextPaymentTImeBg.gameObject.SetActive(false);
        TextTitleUpper.gameObject.SetActive(false);

        OnRefreshCanCollect();
        // Set after that refresh, which writes the collecting title.
        TextTitleLower.text = UserService.GetTranslatedNewMessage("UI_Lend_Collected");
    }

    private void OnRefreshResult()
    {
        // In this state a refresh only re-applies the collected title, so the amounts drawn on
        // enter stay as they were.
        TextTitleLower.text = UserService.GetTranslatedNewMessage("UI_Lend_Collected");
    }

    private void OnLeaveResult()
    {
        NormalContainer.gameObject.SetActive(false);

        BtnResult.gameObject.SetActive(false);

        ImageNextPaymentTImeBg.gameObject.SetActive(true);
        TextTitleUpper.gameObject.SetActive(true);
    }

    public void OnBtnUnlockClick()
    {
        UserService.UnlockLenderClass(_userLendRecord.LenderClassType);
    }

    public void OnBtnAcceptClick()
    {
        // Copies the rates cached by UpdateDefaultRate onto the record so the confirmation panel
        // receives them with it.
        _userLendRecord.DefaultRate = _defaultRate;
        UserSkill userSkill = UserService.GetUserSkill(127);

        // The extra interest is the skill's current upgrade Amount scaled by 100 and truncated, so
        // 0.5 gives 50; with the skill at level 0 it is 0.
        if (userSkill.Level > 0)
        {
            _userLendRecord.ExtraInterestRate = (int)(userSkill.CurrentSkillUpgrade.Amount * 100);
        }
        else
        {
            _userLendRecord.ExtraInterestRate = 0;
        }
        _userLendRecord.TargetInterest = _interestRate;
        // The panel is shown before Init receives the record.
        ViewManager.ConfirmLendPanelView.Show(true);
        ViewManager.ConfirmLendPanelView.Init(_userLendRecord);
    }

    public void OnBtnRejectClick()
    {
        UserService.RejectLendRecord(_userLendRecord);
    }

    public void OnBtnCollectClick()
    {
        UserService.CollectLendRecordInterest(_userLendRecord);

        // Refreshes at once so the amount block reflects the collection without waiting for
        // another Refresh call.
        Refresh();
    }

    public void OnBtnResultClick()
    {
        // Any remaining interest is collected before DefineLendResult decides the outcome.
        UserService.CollectLendRecordInterest(_userLendRecord);

        // On success the result panel gets TotalReturn as the collected amount and DirectSuccess
        // as its type, and then LendSuccessResult runs; otherwise the debt confirmation panel
        // opens with the record.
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
