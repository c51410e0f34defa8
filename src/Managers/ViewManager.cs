/*
 * Acts as the hub for the game's Unity UI: it holds scene references to the world views and
 * panels, runs the two-step startup, and routes opening, closing and the back button. Init asks
 * for active server events, seeds the daily bonus timestamp and the start or event bundle, then
 * schedules LoadOthers half a second later. LoadOthers initializes the remaining views, removes
 * the loading screen and start-up panels, and may begin the Facebook, What's New and daily bonus
 * chain. One bottom-menu panel at a time is kept in _currentTogglePanel, while panels passed to
 * AddShowPanelToStack form a show-ordered stack that BackButtonClick unwinds from the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.EventService;
using IXNETEC.Business;
using IXNETEC.Services;
using IXNETEC.Views;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace IXNETEC.Managers
{
    public class ViewManager : MonoBehaviour
    {
        /// <summary>
        /// Last safe area applied to SafeRegion; it starts as an empty rect so the first
        /// UpdateToSafeRegion call differs from it and writes the anchors.
        /// </summary>
        private Rect _lastSafeArea = new Rect(0, 0, 0, 0);
        private UserService _UserService;
        private IXNETECFacebookService _facebookService;

        /// <summary>
        /// Resolved on first read and cached in _UserService; a later read repeats the lookup only
        /// while the field is still null.
        /// </summary>
        public UserService UserService
        {
            get
            {
                if (this._UserService == null)
                {
                    this._UserService = SC.Resolve<UserService>();
                }
                return _UserService;
            }
        }
        /// <summary>
        /// Unlike the other service properties this uses TryResolve, which writes the field through
        /// its out parameter; whatever was written is returned, and a null result is looked up
        /// again on the next read.
        /// </summary>
        private IXNETECFacebookService FacebookService {
            get {
                if (this._facebookService == null)
                {
                    SC.TryResolve<IXNETECFacebookService>(out this._facebookService);
                }
                return _facebookService;
            }
        }
        private IsoSortingManager _IsoSortingManager;

        public IsoSortingManager IsoSortingManager
        {
            get
            {
                if (this._IsoSortingManager == null)
                {
                    this._IsoSortingManager = SC.Resolve<IsoSortingManager>();
                }
                return _IsoSortingManager;
            }
        }

        private IAPService _iapService;
        /// <summary>
        /// Protected so subclasses can reach the IAP service; cached the same way as UserService.
        /// </summary>
        protected IAPService IapService
        {
            get
            {
                if (this._iapService == null)
                {
                    this._iapService = SC.Resolve<IAPService>();
                }
                return _iapService;
            }
        }
    
        /// <summary>
        /// Each public field below is a serialized scene reference assigned in the Inspector; the
        /// Header attributes only group them there.
        /// </summary>
        [Header("Atlas")]
    
        public Atlas UIAtlas;
        public Atlas IconAtlas;
        /// <summary>
        /// Every sprite getter in this class reads from this atlas, looking a sprite up by a name
        /// built from model fields.
        /// </summary>
        public SpriteAtlas MapAtlas;
        public Atlas OverlayAtlas;
    
        [Header("World Views")]
    
        public DecorationListView DecorationListView;
        public CharacterListView CharacterListView;
    
        [Header("UI Views")]
    
        public HUDView HUDView;
        public PlayerSkillMenuPanelView PlayerSkillMenuPanelView;
        public TraderMenuPanelView TraderMenuPanelView;
        public PlayerInvestmentMenuPanelView PlayerInvestmentMenuPanelView;
        public DecorationMenuPanelView DecorationMenuPanelView;
        public NewStorePanelView StorePanelView;
        public MenuButtonView MenuButtonView;
        public NewsMenuPanelView NewsMenuPanelView;
        public SettingPanelView SettingPanelView;
        public AchievementMenuPanelView AchievementMenuPanelView;
        public BuyPlayerInvestmentPanelView BuyPlayerInvestmentPanelView;
        public PlayerInvestmentPanelView PlayerInvestmentPanelView;
        public TraderCollectionPanelView TraderCollectionPanelView;
        public TraderDetailPanelView TraderDetailPanelView;
        public TraderInvestmentPanelView TraderInvestmentPanelView;
        public TraderInvestmentMarginalPanelView TraderInvestmentMarginalPanelView;
        public SwitchTraderMenuPanelView SwitchTraderMenuPanelView;
        public EarnTraderPanelView EarnTraderPanelView;
        public StoreProductBundlePanelView StoreProductBundlePanelView;
        public NewStoreProductBundleView NewStoreProductBundleView;
        public BuyDecorationPanelView BuyDecorationPanelView;
        public PolicePanelView PolicePanelView;
        public RecommendTraderPanelView RecommendTraderPanelView;
        public SwitchDecorationMenuPanelView SwitchDecorationMenuPanelView;
        public CurrencyStorePanelView CurrencyStorePanelView;
        public MailRewardPanelView MailRewardPanelView;
        public EarnCurrencyPanelView EarnCurrencyPanelView;
        public InitGamePanelView InitGamePanelView;
        public TrillionairePanelView TrillionairePanelView;
        public EarnKeyPanelView EarnKeyPanelView;
        public AlertPanelView AlertPanelView;
        public EarnTraderOverlayView EarnTraderOverlayView;
        public PoliceOverlayView PoliceOverlayView;
        public QuitGamePanelView QuitGamePanelView;
        public WhatsNewPanelView WhatsNewPanelView;
        public PlayerCustomPanelView PlayerCustomPanelView;
        public WorldMapView WorldMapView;
        public ServerMailPanelView ServerMailPanelView;
        public EventStorePanelView EventStorePanelView;
        public DecorationDetailPanelView DecorationDetailPanelView;
        public PlayerCustomDetailPanelView PlayerCustomDetailPanelView;
        public DailyBonusPanelView DailyBonusPanelView;
        public AnimatedLoadingScreen AnimatedLoadingScreen;
        public SkillRewardPanelView SkillRewardPanelView;
        public iCloudBackupRestorePanelView iCloudBackupRestorePanelView;
        public IndexChartMenuPanelView IndexChartMenuPanelView;
        public IndexChartPanelView IndexChartPanelView;
        public IndexForcastPanelView IndexForcastPanelView;
        public LoanMenuPanelView LoanMenuPanelView;
        public LoanPanelView LoanPanelView;
        public WorldInfoPanelView WorldInfoPanelView;
        public ConfirmLendPanelView ConfirmLendPanelView;
        public LendResultPanelView LendResultPanelView;
        public ConfirmDebtPanelView ConfirmDebtPanelView;
        public EventMenuPanelView EventMenuPanelView;
        public QuestPanelView QuestPanelView;
        public iCloudAskToBackupPanelView iCloudAskToBackupPanelView;
        public ThankForRatingPanelView ThankForRatingPanelView;
        public RateUsPanelView RateUsPanelView;
        public FBLoginPanelView FBLoginPanelView;
        public FBLoginSuccessPanelView FBLoginSuccessPanelView;
        public FBSaveFoundPanelView FBSaveFoundPanelView;
        public FBRestoreSavePanelView FBRestoreSavePanelView;
        public YesNoAlertPanelView YesNoAlertPanelView;
        public FBInviteFriendPanelView FBInviteFriendPanelView;

        [Header("Loading")]

        public GameObject LoadingScreen;
        public Text LoadingMessage;
    
        [Header("Font")]
    
        public Font DefaultFont;
        public Font OtherLanguageFont;
    
        [Header("Tutorial")]
    
        public TutorialListView TutorialListView;
    
        [Header("Canvas")]
    
        public Canvas CanvasUI;

        [Header("Safe Region")] 
        public RectTransform SafeRegion;
        public GameObject ImageIphoneXTopBlock;
        public GameObject ImageIphoneXBottomBlock;
        
        /// <summary>
        /// 存打開了的面板
        /// </summary>
        private BaseBottomPanelView _currentTogglePanel;

        /// <summary>
        /// Show-ordered record of open panels whose top is the last element; it is read only
        /// through StackDisplayPanel, which creates it on first use.
        /// </summary>
        private List<BasePanelView> _stackDisplayPanel;

        /// <summary>
        /// The server event callback picks the smallest EventId among events with Iap set, or 0
        /// when the list is null or holds none: Iap events 5 and 3 plus a non-Iap event 1 give 3.
        /// That id seeds the start or event bundle, and LoadOthers is scheduled only inside the
        /// callback, so the rest of the UI setup waits for the server reply.
        /// </summary>
        public void Init(bool showWhatsNew = false)
        {
            this.DecorationListView.Init();

            this.ImageIphoneXTopBlock.SetActive(false);
            this.ImageIphoneXBottomBlock.SetActive(false);
            
            EventService.Instance.GetActiveEventInfo(
                (List<ServerEventInfo> eventList) =>
                {
                    this.UserService.InitDailyBonusTimestamp(EventService.Instance.GetNowServerTime());
                    int eventId = 0;
                    if (eventList != null)
                    {
                        foreach (var evt in eventList)
                        {
                            if (evt.Iap)
                            {
                                // An eventId of 0 means none picked yet, so the first Iap event is
                                // taken and later ones replace it only with a smaller id.
                                if (eventId == 0 || eventId > evt.EventId)
                                {
                                    eventId = evt.EventId;
                                }
                            }
                        }
                    }
                    this.UserService.InitStartBundleOrEventBundle(eventId);
                    // MonoBehaviour.Invoke finds the method by its name string, so renaming
                    // LoadOthers would stop it from running without any compile error; the 0.5
                    // second delay runs it on a later frame.
                    base.Invoke("LoadOthers", 0.5f);
                }, true);
        }

        /// <summary>
        /// Returns the whole screen, so for any non-zero screen size UpdateToSafeRegion produces
        /// anchors from (0,0) to (1,1).
        /// </summary>
        private Rect GetSafeArea()
        {
            float x = 0;
            float y = 0;
            float width = Screen.width;
            float height = Screen.height;
            
            return new Rect(x, y, width, height);
        }
        
        public void UpdateToSafeRegion()
        {
            var currentSafeArea = GetSafeArea();

            // Rect equality compares position and size, so the anchors are rewritten only when the
            // screen size changes, for example on rotation from 1080x1920 to 1920x1080.
            if (this._lastSafeArea != currentSafeArea)
            {
                var anchorMin = currentSafeArea.position;
                var anchorMax = currentSafeArea.position + currentSafeArea.size;

                // Dividing by the screen size turns pixels into the 0 to 1 anchor space: a rect at
                // (0,0) of size 1080x1920 on a 1080x1920 screen gives anchorMin (0,0) and
                // anchorMax (1,1).
                anchorMin.x /= Screen.width;
                anchorMin.y /= Screen.height;
                anchorMax.x /= Screen.width;
                anchorMax.y /= Screen.height;

                this.SafeRegion.anchorMin = anchorMin;
                this.SafeRegion.anchorMax = anchorMax;

                this._lastSafeArea = currentSafeArea;
            }
        }

        /// <summary>
        /// Each view that depends on the world refreshes for the new map first, then every panel is
        /// closed and the stack cleared, so nothing from the previous map stays open.
        /// </summary>
        public void ChangeWorldMap()
        {
            this.DecorationListView.OnWorldMapChanged();
            this.CharacterListView.OnWorldMapChanged();
            this.HUDView.OnWorldMapChanged();
            this.BuyPlayerInvestmentPanelView.OnWorldMapChanged();
            this.DecorationMenuPanelView.OnWorldMapChanged();
            this.PlayerSkillMenuPanelView.OnWorldMapChanged();
            this.CloseAllPanel();
        }

        /// <summary>
        /// Second half of startup, run through Invoke from Init. It initializes the views not set
        /// up in Init, destroys the loading screen and any start-up panels the saved user data says
        /// are no longer needed. The Facebook, What's New and daily bonus chain runs and the
        /// background overlay refreshes only when no tutorial is active. LoadUIFinish is set last,
        /// after that chain has been started.
        /// </summary>
        public void LoadOthers()
        {
            this.CharacterListView.Init();
            this.HUDView.Init();
            this.MenuButtonView.Init();
            this.StorePanelView.Init();
            this.TutorialListView.Init();
            
            // Coroutines on the loading animation are stopped before its object is destroyed;
            // Unity destroys at the end of the frame, after which LoadingScreen compares equal to
            // null, which is what BackButtonClick's null check sees.
            this.LoadingScreen.GetComponentInChildren<ImageAnimator>().GetComponent<MonoBehaviour>().StopAllCoroutines();
            GameObject.Destroy(this.LoadingScreen.gameObject);
            
            // A user already past the initial setup no longer needs InitGamePanelView, so its
            // object is destroyed.
            if (this.UserService.UserData.Inited)
            {
                GameObject.Destroy(this.InitGamePanelView.gameObject);
            }
            
            if (this.UserService.UserData.BecomeTrillionaire)
            {
                GameObject.Destroy(this.TrillionairePanelView.gameObject);
            }

            if (!this.UserService.IsAnyTutorialActive())
            {
                // With a logged-in Facebook account that has a save found, the login flow runs
                // first and What's New opens from its callback; otherwise the current data is
                // saved to Facebook and What's New opens at once. In both paths What's New is
                // handed TryShowDailyBonus as its continuation.
                if (this.FacebookService.IsLoggedIn && this.FacebookService.IsFoundSave)
                {
                    FBLoginShortcut(() =>
                    {
                        this.WhatsNewPanelView.Show();
                        this.WhatsNewPanelView.Init(this.TryShowDailyBonus);
                    });
                }
                else
                {
                    this.FacebookService.SaveData((bool success) =>
                    {
                        Debug.Log("save facebook in start game success:" + success);
                    });
                    this.WhatsNewPanelView.Show();
                    this.WhatsNewPanelView.Init(this.TryShowDailyBonus);
                }
                this.UpdateBgOverlay();
            }

            // The iCloud restore panel is destroyed whether or not a tutorial is active.
            GameObject.Destroy(this.iCloudBackupRestorePanelView.gameObject);
            this.UserService.UserData.LoadUIFinish = true;
            
        }
    
        /// <summary>
        /// Shows the next claimable daily bonus, doing nothing while any tutorial runs or when
        /// GetNextClaimableDailyBonus returns null.
        /// </summary>
        public void TryShowDailyBonus()
        {
            if (!this.UserService.IsAnyTutorialActive()) {
                var bonus = this.UserService.GetNextClaimableDailyBonus();
                if (bonus != null) {
                    this.DailyBonusPanelView.Show();
                    this.DailyBonusPanelView.Init(bonus);
                }
            }
        }

        /// <summary>
        /// 點左下角按鈕叫次介面顯示
        /// </summary>
        /// <param name="targetPanel"></param>
        /// <returns></returns>
        public bool ToggleShow(BaseBottomPanelView targetPanel)
        {
            // 如果當前打開的介面就是跟點擊按鈕的相同介面的話不做任何事
            if (_currentTogglePanel == targetPanel) {
                // Clicking the button of the panel that is already open returns false and leaves
                // that panel open.
                return false;
            }

            // 有已經打開的介面 關掉他
            if (this._currentTogglePanel != null) {
                this._currentTogglePanel.Close();
            }

            // 保存點擊按鈕打開的介面
            targetPanel.Show();
            // Only one bottom panel is open at a time: the previous one was closed above, so
            // clicking A then B leaves just B recorded. Returning true tells the caller that the
            // open panel changed.
            this._currentTogglePanel = targetPanel;

            return true;
        }

        /// <summary>
        /// 關閉左下角按鈕的介面
        /// </summary>
        public void ToggleClose(BaseBottomPanelView targetPanel)
        {
            // A null targetPanel closes whichever bottom panel is open; a non-null one closes only
            // if it is the recorded panel, so a close request from a panel already replaced does
            // nothing.
            if (this._currentTogglePanel != null)
            {
                if (this._currentTogglePanel == targetPanel || targetPanel == null)
                {
                    this._currentTogglePanel.Close();
                    this._currentTogglePanel = null;
                    // Closing a bottom panel is where the KatchingMomentButton tutorial may begin:
                    // only if it is neither finished nor started and IsKatchingReady returns true.
                    if (!this.UserService.IsTutorialFinished("KatchingMomentButton")
                        && !this.UserService.IsTutorialStarted("KatchingMomentButton") && this.UserService.IsKatchingReady())
                    {
                        this.UserService.CheckStartTutorial("KatchingMomentButton");
                    }
                }
            }
        }

        /// <summary>
        /// 關閉所有提示介面
        /// </summary>
        public void CloseNoticeButtonPanel()
        {
            // GetComponentsInChildren without includeInactive returns only panels on active
            // objects, so only notice panels of these five types that are currently shown get
            // closed; the bottom panel and the stack are left as they are.
            var list = CanvasUI.GetComponentsInChildren<BasePanelView>();
            foreach(var basePanelView in list)
            {
                if (basePanelView is TraderInvestmentPanelView ||
                    basePanelView is BuyDecorationPanelView ||
                    basePanelView is RecommendTraderPanelView || 
                    basePanelView is PolicePanelView ||
                    basePanelView is MailRewardPanelView) 
                {
                    basePanelView.Close();
                }
            }
        }

        /// <summary>
        /// 關閉當前所有介面
        /// </summary>
        public void CloseAllPanel()
        {
            // 左下的介面
            if (this._currentTogglePanel != null)
            {
                // Clearing the menu highlight keeps the bottom buttons matching the fact that no
                // panel is open.
                this._currentTogglePanel.Close();
                this._currentTogglePanel = null;
                this.MenuButtonView.ToggleHighlight(null);
            }

            // 其他的全關閉
            var list = CanvasUI.GetComponentsInChildren<BasePanelView>();
            // Only active panels are returned, so this closes every panel currently shown under
            // CanvasUI.
            foreach(var basePanelView in list)
            {
                basePanelView.Close();
            }
            
            // The stack is cleared outright so BackButtonClick finds no open panel afterwards,
            // whatever each Close did to it.
            StackDisplayPanel.Clear();
        }

        /// <summary>
        /// The HUD and menu button dim their background whenever any panel under CanvasUI is shown;
        /// after that, pending promotional purchases may resume.
        /// </summary>
        public void UpdateBgOverlay()
        {
            bool anyPanelActive = this.CanvasUI.GetComponentsInChildren<BasePanelView>()
                .Any(x => x.gameObject.activeSelf);
            this.HUDView.ToggleBgOverlay(anyPanelActive);
            this.MenuButtonView.ToggleBgOverlay(anyPanelActive);

            ContinuePromotionIap();
        }

        /// <summary>
        /// Promotional purchases resume only when no panel is shown and the QuestButton tutorial is
        /// finished, so the purchase flow is held back while a panel is open or before that
        /// tutorial is done.
        /// </summary>
        public void ContinuePromotionIap()
        {
            bool anyPanelActive = this.CanvasUI.GetComponentsInChildren<BasePanelView>()
                .Any(x => x.gameObject.activeSelf);
            if (!anyPanelActive)
            {
                if (UserService != null && UserService.IsTutorialFinished("QuestButton"))
                {
                    IapService.ContinuePromotionalPurchases();
                }
            }
        }

        /// <summary>
        /// The head sprite name comes from the trader id alone: TraderId 12 gives
        /// "trader_12_head_front_3". Head sprites ignore Body, unlike the body getters.
        /// </summary>
        public Sprite GetHeadSprite(Trader trader)
        {
            return this.MapAtlas.GetSprite(string.Concat("trader_", trader.TraderId.ToString(), "_head_front_3"));
        }

        /// <summary>
        /// A non-empty Body names another sprite set to borrow: Body "7" gives
        /// "trader_7_stand_body_front_3"; otherwise the trader's own id is used.
        /// </summary>
        public Sprite GetBodySprite(Trader trader)
        {
            //特殊处理：复用其他人的身体
            if(!string.IsNullOrEmpty(trader.Body))
                return this.MapAtlas.GetSprite(string.Concat("trader_", trader.Body, "_stand_body_front_3"));
            return this.MapAtlas.GetSprite(string.Concat("trader_", trader.TraderId.ToString(), "_stand_body_front_3"));
        }

        /// <summary>
        /// 取得交易员失败的立绘
        /// </summary>
        /// <param name="trader"></param>
        public Sprite GetFailHeadSprite(Trader trader)
        {
            // Fail sprites use frame _1 where the normal head and body use _3: TraderId 12 gives
            // "trader_12_fail_head_front_1".
            return this.MapAtlas.GetSprite(string.Concat("trader_", trader.TraderId.ToString(), "_fail_head_front_1"));
        }

        /// <summary>
        /// Falls back the same way as GetBodySprite: a non-empty Body takes the place of the trader
        /// id in the name.
        /// </summary>
        public Sprite GetFailBodySprite(Trader trader)
        {
            //特殊处理：复用其他人的身体
            if(!string.IsNullOrEmpty(trader.Body))
                return this.MapAtlas.GetSprite(string.Concat("trader_", trader.Body, "_fail_body_front_1"));
            return this.MapAtlas.GetSprite(string.Concat("trader_", trader.TraderId.ToString(), "_fail_body_front_1"));
        }
        
        /// <summary>
        /// 取得貸款人的頭頂sprite
        /// </summary>
        /// <param name="lender"></param>
        /// <returns></returns>
        public Sprite GetLenderHeadSprite(Lender lender)
        {
            // Lender sprites follow the trader naming with a lend_character_ prefix: LenderId 2
            // gives "lend_character_2_head_front_3".
            return this.MapAtlas.GetSprite(string.Concat("lend_character_", lender.LenderId.ToString(), "_head_front_3"));
        }
        
        /// <summary>
        /// 取得貸款人的身體sprite
        /// </summary>
        /// <param name="lender"></param>
        /// <returns></returns>
        public Sprite GetLenderBodySprite(Lender lender)
        {
            return this.MapAtlas.GetSprite(string.Concat("lend_character_", lender.LenderId.ToString(), "_stand_body_front_3"));
        }

        /// <summary>
        /// 取得跟歐警員立繪
        /// </summary>
        /// <param name="worldMapId"></param>
        /// <returns></returns>
        public Sprite GetPoliceHeadSprite(int worldMapId = 0)
        {
            // A worldMapId of 0 stands for the current world map. The literal "police_0" prefix
            // pads single-digit ids only: map 3 gives "police_03_head_front_3", while map 12 gives
            // "police_012_head_front_3".
            if (worldMapId == 0)
                worldMapId = this.UserService.GetCurrentWorldMapId();
            return this.MapAtlas.GetSprite(string.Concat("police_0", worldMapId, "_head_front_3"));
        }

        public Sprite GetPoliceBodySprite(int worldMapId = 0)
        {
            // Same default and naming rule as GetPoliceHeadSprite.
            if (worldMapId == 0)
                worldMapId = this.UserService.GetCurrentWorldMapId();
            return this.MapAtlas.GetSprite(string.Concat("police_0", worldMapId, "_stand_body_front_3"));
        }

        public Sprite GetInvestorHeadSprite(Investor investor)
        {
            // Uses the same literal zero padding as the police names: InvestorId 4 gives
            // "investor_04_head_front_3".
            return this.MapAtlas.GetSprite(String.Format("investor_0{0}_head_front_3", investor.InvestorId));
        }

        public Sprite GetInvestorBodySprite(Investor investor)
        {
            return this.MapAtlas.GetSprite(String.Format("investor_0{0}_stand_body_front_3", investor.InvestorId));
        }
        
        /// <summary>
        /// Turning the raycaster off stops the canvas UI from receiving pointer events while
        /// leaving it visible; CanvasUI must carry a GraphicRaycaster component.
        /// </summary>
        public void EnableGraphicRaycaster(bool flag)
        {
            this.CanvasUI.GetComponent<GraphicRaycaster>().enabled = flag;
        }

        /// <summary>
        /// Refreshes translated text on each listed view; a view missing from this list keeps its
        /// old text. MenuButtonView refreshes through UpdateTapMessage instead.
        /// </summary>
        public void UpdateTranslation()
        {
            this.HUDView.UpdateTranslateText();
            this.PlayerSkillMenuPanelView.UpdateTranslateText();
            this.TraderMenuPanelView.UpdateTranslateText();
            this.PlayerInvestmentMenuPanelView.UpdateTranslateText();
            this.DecorationMenuPanelView.UpdateTranslateText();
            this.StorePanelView.UpdateTranslateText();
            this.EventMenuPanelView.UpdateTranslateText();
            this.NewsMenuPanelView.UpdateTranslateText();
            this.SettingPanelView.UpdateTranslateText();
            this.AchievementMenuPanelView.UpdateTranslateText();
            this.BuyPlayerInvestmentPanelView.UpdateTranslateText();
            this.PlayerInvestmentPanelView.UpdateTranslateText();
            this.TraderCollectionPanelView.UpdateTranslateText();
            this.TraderInvestmentPanelView.UpdateTranslateText();
            this.TraderInvestmentMarginalPanelView.UpdateTranslateText();
            this.SwitchTraderMenuPanelView.UpdateTranslateText();
            this.EarnTraderPanelView.UpdateTranslateText();
            this.RecommendTraderPanelView.UpdateTranslateText();
            this.SwitchDecorationMenuPanelView.UpdateTranslateText();
            this.MailRewardPanelView.UpdateTranslateText();
            this.EarnCurrencyPanelView.UpdateTranslateText();
            this.InitGamePanelView.UpdateTranslateText();
            this.TrillionairePanelView.UpdateTranslateText();
            this.AlertPanelView.UpdateTranslateText();
            this.EarnTraderOverlayView.UpdateTranslateText();
            this.QuitGamePanelView.UpdateTranslateText();
            this.WhatsNewPanelView.UpdateTranslateText();
            this.PlayerCustomPanelView.UpdateTranslateText();
            this.DecorationDetailPanelView.UpdateTranslateText();
            this.PlayerCustomDetailPanelView.UpdateTranslateText();
            this.IndexChartMenuPanelView.UpdateTranslateText();
            this.LoanMenuPanelView.UpdateTranslateText();
            this.WorldInfoPanelView.UpdateTranslateText();
            this.EarnKeyPanelView.UpdateTranslateText();
            this.LoanPanelView.UpdateTranslateText();
            this.ConfirmDebtPanelView.UpdateTranslateText();
            this.QuestPanelView.UpdateTranslateText();
            this.MenuButtonView.UpdateTapMessage();
        }

        /// <summary>
        /// Creates the list on first access so every stack method can use it without a null check.
        /// </summary>
        private List<BasePanelView> StackDisplayPanel
        {
            get
            {
                if (this._stackDisplayPanel == null) {
                    this._stackDisplayPanel = new List<BasePanelView>();
                }
                return _stackDisplayPanel;
            }
        }

        /// <summary>
        /// 記錄Stack的Panel是哪些
        /// </summary>
        /// <param name="bpv"></param>
        public void AddShowPanelToStack(BasePanelView bpv) {
            // Appends to the end, which BackButtonClick treats as the top; adding the same panel
            // twice leaves two entries.
            StackDisplayPanel.Add(bpv);
        }

        public void RemoveShowPanelInStack(BasePanelView bpv) {
            // List.Remove drops only the first match, so a panel added twice still keeps one
            // entry.
            StackDisplayPanel.Remove(bpv);
        }

        /// <summary>
        /// Handles the back key in priority order: ignored while loading; during a tutorial it
        /// toggles the quit panel; otherwise it acts on the top of the stack, then on the open
        /// bottom panel, and finally shows the quit panel when nothing is open.
        /// </summary>
        public void BackButtonClick() {

            // loading 期間不關閉
            if (LoadingScreen != null && LoadingScreen.gameObject.activeSelf){
                return;
            }
            
            // 沒有面板但教學還在的
            if (TutorialListView.transform.childCount > 0) {
                
                // 教學階段點back會出現結束遊戲
                if (StackDisplayPanel.Count > 0 && StackDisplayPanel[StackDisplayPanel.Count - 1] == QuitGamePanelView) {
                    // Back with the quit panel on top closes it, so repeated presses during a
                    // tutorial toggle it.
                    StackDisplayPanel[StackDisplayPanel.Count - 1].Close();
                }
                else {
                    QuitGamePanelView.UpdateTranslateText();
                    QuitGamePanelView.Show();
                }

                return;
            }

            // 關掉打開的面板
            if (StackDisplayPanel.Count > 0) {
                // count is the index of the top panel, the one shown last.
                var count = StackDisplayPanel.Count - 1;
                
                // Login Facebook
                if (StackDisplayPanel[count] == this.FBLoginPanelView)
                {
                    // Facebook panels are dismissed through their own button handlers rather than
                    // Close, so the same code runs as for the on-screen button.
                    this.FBLoginPanelView.OnCloseButtonClick();
                }
                
                // Login Facebook Success
                else if (StackDisplayPanel[count] == this.FBLoginSuccessPanelView)
                {
                    this.FBLoginSuccessPanelView.OnBtnOKClick();
                }
                
                // FB Save Found
                else if (StackDisplayPanel[count] == this.FBSaveFoundPanelView)
                {
                }
                
                // FB Restore Save
                else if (StackDisplayPanel[count] == this.FBRestoreSavePanelView)
                {
                    // The save-found panel above stays open on back, while back on the restore
                    // panel counts as choosing No.
                    this.FBRestoreSavePanelView.OnBtnNoClick();
                }

                // 初始化的面板打開退出介面
                else if (StackDisplayPanel[count] == InitGamePanelView)
                {
                    // The initial setup panel cannot be dismissed; back offers to quit instead.
                    QuitGamePanelView.UpdateTranslateText();
                    QuitGamePanelView.Show();
                }

                // 理財介面不能直接關，要點X或理財按鈕
                else if (StackDisplayPanel[count] != InitGamePanelView && StackDisplayPanel[count] != EarnTraderOverlayView)
                {
                    // Every other top panel is closed, except EarnTraderOverlayView, which stays
                    // open on back.
                    StackDisplayPanel[count].Close();
                }
            }
            // 右下角
            else if (_currentTogglePanel != null) {
                // With no stacked panel, back closes the open bottom panel and clears the menu
                // highlight.
                this._currentTogglePanel.Close();
                _currentTogglePanel = null;
                this.MenuButtonView.ToggleHighlight(null);
            }
            // 标题界面。显示退出界面
            else
            {
                // Nothing is open at all, so back offers to quit.
                QuitGamePanelView.UpdateTranslateText();
                QuitGamePanelView.Show();
            }
        }

        public Sprite GetDecorationSprite(Decoration decoration)
        {
            // Desk, Computer and Chair use the front-facing variant of Image. Boss Spot tries
            // Image first and falls back to Image plus "_chair" because SpriteAtlas.GetSprite
            // returns null for a missing name; every other type uses Image unchanged.
            switch (decoration.DecorationType)
            {
                case "Desk":
                case "Computer":
                case "Chair":
                    return this.MapAtlas.GetSprite(decoration.Image + "_front");
                case "Boss Spot":
                    Sprite boss = this.MapAtlas.GetSprite(decoration.Image);
                    return boss != null ? boss : this.MapAtlas.GetSprite(decoration.Image + "_chair");
                default:
                    return this.MapAtlas.GetSprite(decoration.Image);
            }
        }

        public void ShowAskiCloudPanel(Action<bool> cb) {
            // Init receives the callback before the panel is shown.
            this.iCloudAskToBackupPanelView.Init(cb);
            this.iCloudAskToBackupPanelView.Show();
        }

        public void ShowUploadiCloudDataInSetting() {
            // Opens settings through the HUD's settings button handler, then triggers its cloud
            // save button, running the same paths as two taps.
            this.HUDView.OnSettingButtonClick();
            this.SettingPanelView.OnCloudSaveButtonClick();
        }

        /// <summary>
        /// Shows the rate-us popup only when UserService reports it has not been shown, recording
        /// ShowRateUsPopup first. cb runs directly if the user goes to rate, is handed to the
        /// thank-you panel if not, and runs at once when the popup is skipped.
        /// </summary>
        public void ShowRateUs(Action cb = null)
        {
            if (!UserService.HasShowRateUsPopup())
            {
                UserService.UpdateStatsAction("ShowRateUsPopup", 1);
                RateUsPanelView.Show();
                RateUsPanelView.Init(delegate(bool goToRateUs)
                {
                    if (goToRateUs)
                    {
                        if (cb != null)
                        {
                            cb();
                        }
                    }
                    else
                    {
                        ThankForRatingPanelView.Show();
                        ThankForRatingPanelView.Init(cb);
                    }
                });
            }
            else if (cb != null)
            {
                cb.Invoke();
            }
        }

        /// <summary>
        /// Opens the login panel with the success panel skipped and presses its connect button at
        /// once, so login starts without waiting for a tap.
        /// </summary>
        public void FBLoginShortcut(Action cb = null)
        {
            this.ShowFBLogin(true, cb);
            FBLoginPanelView.OnBtnConnectNowClick();
        }

        /// <summary>
        /// cb is the single continuation of every path: a failed login calls it directly; a
        /// successful login with no save data calls it too, after the success panel unless
        /// skipSuccessPanel is set; when save data exists, FBSaveFoundPanelView opens with it and
        /// calls cb from its own callback.
        /// </summary>
        public void ShowFBLogin(bool skipSuccessPanel = false, Action cb = null)
        {
            this.FBLoginPanelView.Show();
            this.FBLoginPanelView.Init(delegate(bool logined, FBSaveDataInfo data)
            {
                if (!logined)
                {
                    if (cb != null)
                    {
                        cb.Invoke();
                    }
                }
                else if (skipSuccessPanel)
                {
                    if (data == null)
                    {
                        if (cb != null)
                        {
                            cb.Invoke();
                        }
                    }
                    else
                    {
                        this.FBSaveFoundPanelView.Show();
                        this.FBSaveFoundPanelView.Init(data, delegate()
                        {
                            if (cb != null)
                            {
                                cb.Invoke();
                            }
                        });
                    }
                }
                else
                {
                    this.FBLoginSuccessPanelView.Show();
                    this.FBLoginSuccessPanelView.Init(delegate()
                    {
                        if (data == null)
                        {
                            if (cb != null)
                            {
                                cb.Invoke();
                            }
                        }
                        else
                        {
                            this.FBSaveFoundPanelView.Show();
                            this.FBSaveFoundPanelView.Init(data, delegate()
                            {
                                if (cb != null)
                                {
                                    cb.Invoke();
                                }
                            });
                        }
                    });
                }
            });
        }
    }
}
