/*
 * Connects game services to the Tapjoy SDK for two jobs: running the offerwall and sending
 * analytics events. ShowOfferwall starts a chain of SDK callbacks that _state steps through
 * request, show, balance fetch and spend, ending with the stored callback receiving a result and
 * the number of currency units spent. Init must run first, because it stores the user service that
 * the tracking methods read and hands three of them back to it as callbacks. Tracking methods
 * record what they have sent in PlayerPrefs, so tutorial steps, premium trader counts and coin
 * thresholds are not re-sent in later sessions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXNETEC.Business;
using TapjoyUnity;

public class TapjoyManager : MonoBehaviour
{
	public string output = string.Empty;
	/// <summary>
	/// Only HandleViewDidOpen and HandleViewDidClose change this flag.
	/// </summary>
	public bool viewIsShowing = false;
	/// <summary>
	/// Set true on connect success; a failure leaves it unchanged.
	/// </summary>
	public bool isConnected = false;
	public TJPlacement offerwallPlacement;
    public bool shouldPreload = false;
    public bool contentIsReadyForPlacement;

    /// <summary>
    /// Gates every SDK handler below, so a response only advances the offerwall flow when it
    /// matches the step the flow is waiting for. Only the spend handlers return it to None.
    /// </summary>
    private TapjoyOfferwallState _state = TapjoyOfferwallState.None;
    /// <summary>
    /// Set by ShowOfferwall and called with a result plus the spent amount, which is 0 for every
    /// failure result.
    /// </summary>
    private Action<TapjoyOfferwallResult, int> _cb;
    /// <summary>
    /// Event names already settled this session, so repeat calls return before reading PlayerPrefs.
    /// It is created lazily by TrackTutorialEventOnce.
    /// </summary>
    private Dictionary<string, int> _tutorialCheckDict = null;
    /// <summary>
    /// Next coin threshold to report per world map id, or -1 once all thresholds for that map are
    /// reported; it is built lazily by PlayerNextCoinReachDict.
    /// </summary>
    private Dictionary<int, long> _playerReachCoinDict = null;

    private enum TapjoyOfferwallState
    {
        None,
        RequestContent,
        ShowWall,
        GetCurrencyBalance,
        SpendBalance,
        Finished
    }

    public IXNETEC.Services.UserService UserService { get; protected set; }

    /// <summary>
    /// Must run before any tracking method, since they all read UserService. Registering these
    /// three methods lets the service trigger tutorial, coin and plain event tracking itself.
    /// </summary>
    public void Init(IXNETEC.Services.UserService userService)
    {
        UserService = userService;
        UserService.TapjoyTrackEventOnceCB = TrackTutorialEventOnce;
        UserService.TapjoyLogPlayerReachCoinCB = LogPlayerReachCoin;
        UserService.TapjoyTrackEventCB = TrackEvent;
    }

    /// <summary>
    /// Handlers are attached here and detached in OnDisable, so a disabled and re-enabled object
    /// gets them back.
    /// </summary>
    void OnEnable()
    {
        // Set event delegation
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;


        //// TapjoyPlacement
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;


        //// TapjoyCurrency
        Tapjoy.OnGetCurrencyBalanceResponse += OnGetCurrencyBalanceResponseHandler;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += OnGetCurrencyBalanceResponseFailureHandler;
        Tapjoy.OnSpendCurrencyResponse += OnSpendCurrencyResponseHandler;
        Tapjoy.OnSpendCurrencyResponseFailure += OnSpendCurrencyResponseFailureHandler;


        // Creates the placement only when none was assigned; ShowOfferwall repeats the check, so
        // it also works if called while this is still null.
        if (offerwallPlacement == null)
        {
            // you can use whatever "placement name" you have configured on the dashboard
            offerwallPlacement = TJPlacement.CreatePlacement("offerwall_unit");
        }
    }

    /// <summary>
    /// Replaces any earlier callback and restarts at RequestContent, so late responses from an
    /// interrupted earlier run fail the state checks and are ignored.
    /// </summary>
    public void ShowOfferwall(Action<TapjoyOfferwallResult, int> callback)
    {
        _cb = callback;
        if (offerwallPlacement == null)
        {
            // you can use whatever "placement name" you have configured on the dashboard
            offerwallPlacement = TJPlacement.CreatePlacement("offerwall_unit");
        }
        _state = TapjoyOfferwallState.RequestContent;
        offerwallPlacement.RequestContent();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // On resume (pauseStatus false) while the wall is still marked as shown, the flow moves on
        // to the balance fetch as if the wall had been dismissed. The non-short-circuit & gives
        // the same result as && here.
        if (!pauseStatus & _state == TapjoyOfferwallState.ShowWall)
        {
            HandlePlacementContentDismiss(null);
        }
    }

    /// <summary>
    /// Must stay in step with OnEnable: a handler added there but not removed here would be added
    /// again on each re-enable and run more than once per event.
    /// </summary>
    void OnDisable()
    {
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleConnectFailure;


        //// TapjoyPlacement
        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;


        //// TapjoyCurrency
        Tapjoy.OnGetCurrencyBalanceResponse -= OnGetCurrencyBalanceResponseHandler;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= OnGetCurrencyBalanceResponseFailureHandler;
        Tapjoy.OnSpendCurrencyResponse -= OnSpendCurrencyResponseHandler;
        Tapjoy.OnSpendCurrencyResponseFailure -= OnSpendCurrencyResponseFailureHandler;
    }

    public void HandleConnectSuccess()
    {
        Debug.Log("C#: Handle Connect Success");
        this.isConnected = true;
    }

    public void HandleConnectFailure()
    {
        Debug.Log("C#: Handle Connect Failure");
    }

    public void HandleViewWillOpen(int viewType)
    {
        Debug.Log("C#: HandleViewWillOpen, viewType: " + viewType);
    }

    public void HandleViewDidOpen(int viewType)
    {
        Debug.Log("C#: HandleViewDidOpen, viewType: " + viewType);
        viewIsShowing = true;
    }

    public void HandleViewWillClose(int viewType)
    {
        Debug.Log("C#: HandleViewWillClose, viewType: " + viewType);
    }

    public void HandleViewDidClose(int viewType)
    {
        Debug.Log("C#: HandleViewDidClose, viewType: " + viewType);
        viewIsShowing = false;
    }

    /// <summary>
    /// The SDK raises this for every placement, so the name check keeps other placements from
    /// showing through this flow. If content is missing, LoadWallFail is reported whatever the
    /// name; if a different placement has content, nothing happens and the state stays at
    /// RequestContent.
    /// </summary>
    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        if (_state == TapjoyOfferwallState.RequestContent)
        {
            if (placement.IsContentAvailable())
            {
                if (placement.GetName() == "offerwall_unit")
                {
                    _state = TapjoyOfferwallState.ShowWall;
                    placement.ShowContent();
                }
            }
            else
            {
                _cb(TapjoyOfferwallResult.LoadWallFail, 0);
            }
        }
    }

    /// <summary>
    /// There is no name check here, so a failure of any placement while a request is pending
    /// reports LoadWallFail.
    /// </summary>
    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        if (_state == TapjoyOfferwallState.RequestContent)
        {
            _cb(TapjoyOfferwallResult.LoadWallFail, 0);
        }
    }

    /// <summary>
    /// Runs on a dismiss and on resume; only a shown wall starts a balance fetch, so a dismiss
    /// outside the flow or after the forced one is ignored.
    /// </summary>
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        if (_state == TapjoyOfferwallState.ShowWall)
        {
            _state = TapjoyOfferwallState.GetCurrencyBalance;
            contentIsReadyForPlacement = false;
            Tapjoy.GetCurrencyBalance();
        }
    }

    /// <summary>
    /// Reports GetCurrencyFail with 0 and leaves _state at GetCurrencyBalance until the next
    /// ShowOfferwall.
    /// </summary>
    public void OnGetCurrencyBalanceResponseFailureHandler(string errorMessage)
    {
        if (_state == TapjoyOfferwallState.GetCurrencyBalance)
        {
            _cb(TapjoyOfferwallResult.GetCurrencyFail, 0);
        }

    }
    /// <summary>
    /// The whole balance is saved to PlayerPrefs before being spent, so the success handler reports
    /// the amount fetched, not the balance argument of the spend response. For example, a balance
    /// of 250 leads to SpendCurrency(250) and later Success with 250.
    /// </summary>
    public void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance)
    {
        if (_state == TapjoyOfferwallState.GetCurrencyBalance)
        {
            PlayerPrefs.SetInt("TapjoySpendBalance", balance);
            PlayerPrefs.Save();
            _state = TapjoyOfferwallState.SpendBalance;
            Tapjoy.SpendCurrency(balance);
        }
    }

    public void OnSpendCurrencyResponseFailureHandler(string errorMessage)
    {
        if (_state == TapjoyOfferwallState.SpendBalance)
        {
            _cb(TapjoyOfferwallResult.SpendCurrencyFail, 0);
            _state = TapjoyOfferwallState.None;
        }
    }

    /// <summary>
    /// Ignores its balance argument: the reported amount is the one saved in the balance handler.
    /// The pref is then zeroed, and a missing key also reads as 0.
    /// </summary>
    public void OnSpendCurrencyResponseHandler(string currencyName, int balance)
    {
        if (_state == TapjoyOfferwallState.SpendBalance)
        {
            int spend = PlayerPrefs.GetInt("TapjoySpendBalance");
            PlayerPrefs.SetInt("TapjoySpendBalance", 0);
            PlayerPrefs.Save();
            _cb(TapjoyOfferwallResult.Success, spend);
            _state = TapjoyOfferwallState.None;
        }
    }

    public void TrackEvent(string eventName, long value = 1)
    {
        Tapjoy.TrackEvent(eventName, value);
    }

    /// <summary>
    /// Passes null for the SDK's second parameter slot, so only cat, eventName and param1 are
    /// filled.
    /// </summary>
    public void TrackEventDetail(string cat, string eventName, string param1, long value = 1)
    {
        Tapjoy.TrackEvent(cat, eventName, param1, null, value);
    }

    /// <summary>
    /// Sends a tutorial event only if the current world's tutorial is not finished, the name was
    /// not settled this session and its slot in the saved flag string is still '0'. For example,
    /// with flags "0" and index 6, the string is padded to "0000000", slot 6 is '0', so the event
    /// is sent and "0000001" is saved.
    /// </summary>
    public void TrackTutorialEventOnce(string eventName, int value = 1)
    {
        int worldId = UserService.GetCurrentWorldMapId();
        // World 3 checks a different tutorial key than every other world to decide whether
        // tracking has ended.
        if (worldId == 3)
        {
            if (UserService.IsTutorialFinished("SpookyIndexResultDialog"))
            {
                return;
            }
        }
        else
        {
            if (UserService.IsTutorialFinished("FinishDialog"))
            {
                return;
            }
        }

        // No in memory check
        if (_tutorialCheckDict == null)
        {
            // The first call only creates the dictionary and falls through, since an empty
            // dictionary cannot contain the name.
            _tutorialCheckDict = new Dictionary<string, int>();
        }else if (_tutorialCheckDict.ContainsKey(eventName))
        {
            return;
        }

        int index = TapjoyEvent.GetPrefIndexByTapEvent(eventName);

        // No local pref check
        if (!PlayerPrefs.HasKey("tapjoy_tutorial_flags"))
        {
            // Seeds slot 0 so the string is never empty before padding.
            PlayerPrefs.SetString("tapjoy_tutorial_flags", "0");
        }
        string prefTutorialStr = PlayerPrefs.GetString("tapjoy_tutorial_flags");
        // Pads with '0' up to index + 1 characters so prefTutorialStr[index] is always in range.
        // The padded string is only saved if the event is newly sent.
        if (prefTutorialStr.Length < index + 1)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(prefTutorialStr);
            for (int i = prefTutorialStr.Length; i < index + 1; i++)
            {
                builder.Append("0");
            }
            prefTutorialStr = builder.ToString();
        }
        // Already flagged in an earlier session: remember it in memory so later calls skip the
        // pref read.
        if (prefTutorialStr[index] == '1')
        {
            // already has key
            if (!_tutorialCheckDict.ContainsKey(eventName))
            {
                _tutorialCheckDict.Add(eventName, 1);
            }
            return;
        }

        // Track
        if (value > 0)
        {
            TrackEvent(eventName);
        }

        // Set Pref
        StringBuilder newBuilder = new StringBuilder(prefTutorialStr);
        // Replaces just the character at index, leaving every other step's flag as it was.
        prefTutorialStr = newBuilder.Remove(index, 1).Insert(index, "1").ToString();
        PlayerPrefs.SetString("tapjoy_tutorial_flags", prefTutorialStr);
        PlayerPrefs.Save();

        if (!_tutorialCheckDict.ContainsKey(eventName))
        {
            _tutorialCheckDict.Add(eventName, 1);
        }
    }

    /// <summary>
    /// True for ad mails shown to non-paying users and for every GemDrop mail, whoever the user is.
    /// </summary>
    public bool TrackMailType(Mail mail)
    {
        if (mail.WatchAds && !UserService.UserStats.Paid)
        {
            return true;
        }
        else if (mail.MailType == "GemDrop")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Examples: an ad GemDrop mail for a non-paying user gives mail_watchvideogem_, and the same
    /// mail for a paying user gives mail_gem_. A null mail, or any other mail type, gives
    /// mail_other_. The second condition is the exact opposite of the first, so it acts as a plain
    /// else.
    /// </summary>
    public string GetMailEventPrefix(Mail mail)
    {
        if (mail != null)
        {
            if (mail.WatchAds && !UserService.UserStats.Paid)
            {
                if (mail.MailType == "GemDrop")
                {
                    return "mail_watchvideogem_";
                }
                else if (mail.MailType == "AutomatedTrading" || mail.MailType == "MajorTrade")
                {
                    return "mail_watchvideobonus_";
                }
            }
            else if (!mail.WatchAds || UserService.UserStats.Paid)
            {
                if (mail.MailType == "GemDrop")
                {
                    return "mail_gem_";
                }
                else if (mail.MailType == "AutomatedTrading" || mail.MailType == "MajorTrade")
                {
                    return "mail_videobonus_";
                }
            }
        }

        return "mail_other_";
    }

    public void TrackPremiumUniqueTraderEvent()
    {
        // Counts owned traders whose grade is Premium; the count includes duplicate entries if the
        // list holds any.
        var count = UserService.OwnedUserTraderList.Count(x => x.Trader.TraderGrade == "Premium");
        //For unqiue trader get track
        if (count >= 3)
        {
            // A missing key reads as 0, and the saved maximum never decreases, so losing traders
            // and regaining them does not resend a count. For example, count 4 with a saved 3
            // sends get_premium_unique_trader_004 and saves 4.
            var maxCount = PlayerPrefs.GetInt("tapjoy_unique_premium_trader_count");
            if (count > maxCount)
            {
                TrackEvent(String.Format(TapjoyEvent.get_premium_unique_trader_nnn, count.ToString("000")));
                PlayerPrefs.SetInt("tapjoy_unique_premium_trader_count", count);
                PlayerPrefs.Save();
            }
        }
    }

    public void LogUnlockWorldMapEvent(string location)
    {
        // Lowercases the location, so Tokyo and tokyo send the same reach_tokyo_unlock name.
        TrackEvent(String.Format("reach_{0}_unlock", location.ToLower()));
    }

    public void LogGetDecoration(Decoration decoration)
    {
        // Only gem-priced decorations are tracked.
        if (decoration != null && decoration.CurrencyType == "Gem")
        {
            TrackEvent(string.Format("get_decoration_{0}", decoration.DecorationId));
        }
    }

    public void LogGetPlayerCustom(PlayerCustom playerCustom)
    {
        // Only gem-unlocked customizations are tracked, and unlike LogGetDecoration there is no
        // null check.
        if (playerCustom.UnlockType == "Gem")
        {
            TrackEvent(string.Format("get_customization_{0}", playerCustom.PlayerCustomId));
        }
    }

    // 1M - 1B - 1T - 10T - 100T
    private readonly long[] ReachCoinValues = { 1000000, 1000000000, 1000000000000, 10000000000000, 100000000000000 };

    /// <summary>
    /// Built once on first read: each world map starts at 1M, then the thresholds are scanned from
    /// highest to lowest for a saved flag. The first hit sets the next threshold, or -1 after the
    /// last one. For example, saved flags for 1M and 1B hit 1B first, so the next threshold is 1T.
    /// Only world maps present at that first read get entries.
    /// </summary>
    public Dictionary<int, long> PlayerNextCoinReachDict
    {
        get
        {
            if (_playerReachCoinDict == null)
            {
                _playerReachCoinDict = new Dictionary<int, long>();
                foreach (var worldMap in UserService.UserWorldMapDictionary.Values)
                {
                    _playerReachCoinDict[worldMap.WorldMapId] = ReachCoinValues[0];
                    for (int i = ReachCoinValues.Length - 1; i >= 0; i--)
                    {
                        if (PlayerPrefs.GetInt(GetPlayerReachCoinPrefKey(ReachCoinValues[i], worldMap.WorldMapId)) > 0)
                        {
                            int nextIndex = i + 1;
                            if (nextIndex >= ReachCoinValues.Length)
                            {
                                _playerReachCoinDict[worldMap.WorldMapId] = -1;
                            }
                            else
                            {
                                _playerReachCoinDict[worldMap.WorldMapId] = ReachCoinValues[nextIndex];
                            }
                            break;
                        }
                    }
                }
            }
            return _playerReachCoinDict;
        }
    }

    /// <summary>
    /// Needs strictly more than the threshold: with a next threshold of 1,000,000, an amount of
    /// 1,000,000 returns false and 1,000,001 returns true. Unknown maps and fully reported maps
    /// return false.
    /// </summary>
    private bool HasReachedNextCoin(long amount, int worldMapId)
    {
        if (PlayerNextCoinReachDict.ContainsKey(worldMapId))
        {
            if (PlayerNextCoinReachDict[worldMapId] == -1)
            {
                return false;
            }

            if (amount > PlayerNextCoinReachDict[worldMapId])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For example, 1000000000 on world 2 gives reach_1000000000_2. The event name uses the same
    /// reach_ prefix but ends with the lowercased location instead of the id.
    /// </summary>
    private string GetPlayerReachCoinPrefKey(long value, int worldMapId)
    {
        return string.Format("reach_{0}_{1}", value, worldMapId);
    }

    /// <summary>
    /// Advances at most one threshold per call. An amount of 5T with a next threshold of 1M records
    /// and sends only the 1M event, then moves the threshold to 1B for later calls.
    /// </summary>
    public void LogPlayerReachCoin(long amount, int worldMapId)
    {
        if (HasReachedNextCoin(amount, worldMapId))
        {
            WorldMap world = UserService.GetWorldMap(worldMapId);
            if (world != null)
            {
                // The flag is written before the event is sent, so the threshold survives a
                // restart and the lazy scan in PlayerNextCoinReachDict resumes after it.
                PlayerPrefs.SetInt(GetPlayerReachCoinPrefKey(PlayerNextCoinReachDict[worldMapId], worldMapId), 1);
                Debug.Log("Set Key: " + Array.IndexOf(ReachCoinValues, PlayerNextCoinReachDict[worldMapId]));
                PlayerPrefs.Save();

                TrackEvent(string.Format("reach_{0}_{1}", PlayerNextCoinReachDict[worldMapId], world.Location.ToLower()));

                long value = PlayerNextCoinReachDict[worldMapId];
                int idx = Array.IndexOf(ReachCoinValues, value) + 1;
                // IndexOf returns -1 for a value not in the array, which makes idx 0; that case
                // and the last threshold both stop tracking with -1.
                if (idx >= ReachCoinValues.Length || idx == 0)
                {
                    PlayerNextCoinReachDict[worldMapId] = -1;
                }
                else
                {
                    PlayerNextCoinReachDict[worldMapId] = ReachCoinValues[idx];
                }
            }
        }
    }
}
