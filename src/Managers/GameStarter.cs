/*
 * Boots the game and then drives it each frame. Awake fills the SC service container and opens the
 * database last. Start runs Load as a coroutine, which waits for the user data preload, builds the
 * in-memory state step by step, starts the outside services and initialises the views before
 * setting _loaded. Update and OnApplicationPause do nothing until that flag is set. After it,
 * Update ticks progress and commits whatever the user service flags as due, and pausing stamps the
 * sign-out time and writes everything so the time away can be resumed later.
 */
using System;
using System.Collections;
using Melsatra;
using Melsatra.AdsService;
using Melsatra.Data;
using IXNETEC.Business;
using IXNETEC.Services;
using UnityEngine;

namespace IXNETEC.Managers
{
    /// <summary>
    /// Root of the first scene: registers the services, opens the save, preloads the user data and
    /// hands over to the ViewManager; each frame it ticks the game and commits what is due.
    /// </summary>
    public class GameStarter : MonoBehaviour
    {
        /// <summary>
        /// These are registered in Awake as set in the scene; one left unset is registered as null,
        /// and Resolve then returns null rather than throwing.
        /// </summary>
        public ViewManager ViewManager;
        public SoundManager SoundManager;
        public EffectManager EffectManager;
        public IsoSortingManager IsoSortingManager;
        public TapjoyManager TapjoyManager;

        private UserService _userService;
        private StatisticsService _statisticsService;
        /// <summary>
        /// Set only as Load ends; until then Update and OnApplicationPause return at once, so
        /// nothing ticks or commits half-built state.
        /// </summary>
        private bool _loaded;

        void Awake()
        {
            var database = new TTBSQLiteDatabaseService();
            SC.Register(database);
            // Registered under the interface, as IAdsService is below, so these must be resolved
            // by interface type, not by their classes.
            SC.Register<IUnitOfWork>(new UnitOfWork());
            _userService = new UserService();
            SC.Register(_userService);
            _statisticsService = new StatisticsService();
            SC.Register(_statisticsService);
            SC.Register(new SocialService());
            SC.Register(new IAPService());
            SC.Register<IAdsService>(new AdsService());
            SC.Register(new IXNETECFacebookService());
            SC.Register(this.ViewManager);
            SC.Register(this.SoundManager);
            SC.Register(this.EffectManager);
            SC.Register(this.IsoSortingManager);
            SC.Register(this.TapjoyManager);
            database.Open();
        }

        void Start()
        {
            StartCoroutine(Load());
        }

        private IEnumerator Load()
        {
            _userService.InitLanguage();
            this.ViewManager.LoadingMessage.text = _userService.GetInitLoadingMessage();
            yield return StartCoroutine(_userService.PreloadAsync());
            // Set once UserData is loaded, so CurrentGameTime carries on from the saved game time
            // instead of starting again at zero.
            GameTime.StartTime = _userService.UserData.GameTime;
            _userService.InitUserPlayer();
            _userService.InitAddUserWorldMap();
            _userService.InitAddAllUserAchievement();
            _userService.InitAddAllUserBuff();
            _userService.InitAddAllUserPlayerCustom();
            _userService.InitAddAllPlayerInvestment();
            _userService.InitAddAllUserStoreProductBundle();
            _userService.InitAddAllNewsRecord();
            // The current world map, as TravelToNewMap sets up a new one.
            _userService.InitAddAllUserTrader();
            _userService.InitUserTraderSpot(true);
            _userService.InitUserDecorationType();
            _userService.InitAddAllTraderInvestment();
            _userService.InitUserData();
            _userService.UpdateTraderSkillAmount();
            _userService.InitDecorationSkill();
            _userService.InitUpdatePlayerSkill();
            _userService.InitUserDecorationTrader();
            _userService.InitUserRecommendTrader();
            _userService.InitAddUserInvestor();
            _userService.InitAddUserPolice();
            _userService.InitUserMail();
            _userService.InitAddAllLend();
            _userService.UpdateCurrentEarnCoin();
            _userService.UpdateTraderNeverSleep();
            _userService.InitUserTutorial();
            _userService.InitAndAddQuest();
            _userService.InitCheckingAchievement();
            // Only a returning player has a sign-out time whose gap up to now is resumed here; a
            // first launch has none.
            bool firstLaunch = _userService.CheckFirstLaunch();
            if (!firstLaunch)
            {
                _userService.ResumeUpdateGameTime(_userService.UserData.SignOutTime, DateTime.Now, false);
            }
            _statisticsService.Init();
            var socialService = SC.Resolve<SocialService>();
            if (socialService.CanInitAtBegin())
            {
                socialService.Init(_userService.GetSocialAchievementProgress());
            }
            SC.Resolve<IAPService>().Init(_userService);
            this.TapjoyManager.Init(_userService);
            new AppsFlyerService().Init();
            _userService.AssignGameStartNews();
            if (firstLaunch)
            {
                // The tutorial's first step runs while the name is asked; InitGamePanelView finishes it.
                _userService.CheckStartTutorial(Tutorial.AskForNameDialog);
            }
            // The views start only after every service and all the user data above are ready.
            this.ViewManager.Init();
            if (firstLaunch)
            {
                this.ViewManager.InitGamePanelView.Show();
            }
            _loaded = true;
        }

        void Update()
        {
            if (!_loaded) return;
            // Each frame ticks progress and buff timers, then commits only what the user service
            // flags as due.
            _userService.UpdateGameProgress();
            _userService.UpdateCoinHoldBuffRemainTime();
            if (_userService.ShouldCommitUnitOfWork) _userService.CommitUnitOfWork();
            if (_userService.ShouldCommitDatabase) _userService.CommitDatabase();
            if (_userService.ShouldSendStats)
            {
                _statisticsService.LogProgression();
                // Clearing the flag keeps it to one progression log per request instead of one per
                // frame.
                _userService.UpdateShouldSendStats(false);
            }
        }

        void OnApplicationPause(bool paused)
        {
            if (!_loaded) return;
            if (paused)
            {
                // Pausing may end the session, so the sign-out time is stamped and both commits
                // run whatever their flags say.
                _userService.UpdateSignOutTime();
                _userService.CommitUnitOfWork();
                _userService.CommitDatabase();
            }
            else
            {
                // On return, game time is resumed from that stamp to now, passing true where the
                // launch path passes false.
                _userService.ResumeUpdateGameTime(_userService.UserData.SignOutTime, DateTime.Now, true);
            }
        }
    }
}
