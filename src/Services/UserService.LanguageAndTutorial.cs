/*
 * Holds the player's language choice and the persisted progress of each tutorial step, and drives
 * the periodic game-state tick. InitLanguage picks a language from the saved setting or the device
 * language. InitUserTutorial creates any missing tutorial records and rolls back steps left
 * half-done. CheckStartTutorial and CheckFinishTutorial then move steps between "None", "Started"
 * and "Finished" under _tutorialLock, and UpdateEnableFlags turns those states into the _enable*
 * switches that gate features. UpdateGameProgress runs the timed updates and raises the Should*
 * flags that callers poll to decide when to commit, collect or send stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using IXNETEC.Business;
using IXNETEC.Models;
using UnityEngine;
using Melsatra;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region Language

        /// <summary>
        /// A saved "language_setting" always wins over the device language. Without one, the device
        /// language is mapped to a supported language, falling back to English.
        /// </summary>
        public void InitLanguage()
        {
            var lang = Translation.Language.en;
            var detect = true;
            // detect stays true only on this branch, and SetLang uses it as its save flag, so a
            // language detected from the device is written to PlayerPrefs. If _currentLang already
            // equals the detected value, SetLang stores nothing and detection runs again on the
            // next launch.
            if (!PlayerPrefs.HasKey("language_setting"))
            {
                if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    lang = Translation.Language.zhtw;
                }
                else if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    lang = Translation.Language.zhcn;
                }
                else if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    lang = Translation.Language.jp;
                }
                else if (Application.systemLanguage == SystemLanguage.French)
                {
                    lang = Translation.Language.fr;
                }
                else if (Application.systemLanguage == SystemLanguage.Portuguese)
                {
                    lang = Translation.Language.ptbr;
                }
                else if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    lang = Translation.Language.kr;
                }
            }
            else
            {
                detect = false;
                // The stored int is cast straight back to the enum, so it depends on the enum's
                // numeric values staying stable between builds.
                var storedLanguage = PlayerPrefs.GetInt("language_setting");
                lang = (Translation.Language)storedLanguage;
            }

            // Passing detect as save keeps an already stored value from being written again.
            SetLang(lang, detect);
        }

        /// <summary>
        /// Returns an empty string, not null, when the key is missing, so callers can show the
        /// result without a null check.
        /// </summary>
        public string GetTranslatedNewMessage(string key)
        {
            if (TranslationNewDictionary.ContainsKey(key))
            {
                return TranslationNewDictionary[key].GetTranslatedMessage(_currentLang);
            }

            return string.Empty;
        }

        /// <summary>
        /// Hard-coded text that does not depend on any translation data, for use before
        /// translations are loaded; unknown languages get the English text.
        /// </summary>
        public string GetInitLoadingMessage()
        {
            switch (_currentLang)
            {
                case Translation.Language.en:
                    return "Loading...";
                case Translation.Language.zhcn:
                    return "载入中...";
                case Translation.Language.zhtw:
                    return "載入中...";
                case Translation.Language.jp:
                    return "ロード中...";
                case Translation.Language.fr:
                    return "Chargement...";
                case Translation.Language.ptbr:
                    return "Carregando...";
                case Translation.Language.kr:
                    return "로드 중...";
                default:
                    return "Loading...";
            }
        }

        /// <summary>
        /// Nothing happens, including no write, when the language is unchanged. With save set, the
        /// enum's int value is stored and flushed right away through PlayerPrefs.Save.
        /// </summary>
        public void SetLang(Translation.Language lang, bool save = true)
        {
            if (_currentLang != lang)
            {
                _currentLang = lang;
                if (save)
                {
                    PlayerPrefs.SetInt("language_setting", (int)_currentLang);
                    PlayerPrefs.Save();
                }
            }
        }

        public Translation.Language GetLang()
        {
            return _currentLang;
        }

        /// <summary>
        /// English returns 1.0 and every other language returns 0.9, which shrinks translated text
        /// to 90 percent of its English size.
        /// </summary>
        public float GetTranslationFontSizeRatio()
        {
            switch (_currentLang)
            {
                case Translation.Language.en:
                    return 1.0f;
            }

            return 0.9f;
        }

        public bool IsEnglish()
        {
            return _currentLang == Translation.Language.en;
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// Loaded lazily on first access and cached in _UserTutorialDictionary. ToDictionary throws
        /// if two stored records share a TutorialName.
        /// </summary>
        [IXNETEC.Models.Preload]
        public Dictionary<string, UserTutorial> UserTutorialDictionary
        {
            get
            {
                if (_UserTutorialDictionary == null)
                {
                    _UserTutorialDictionary = UserTutorialDao.GetAll().ToDictionary(x => x.TutorialName);
                }
                return _UserTutorialDictionary;
            }
        }

        /// <summary>
        /// Returns null for an unknown name. Callers in this file that read ActionType directly
        /// assume the name was created by InitUserTutorial.
        /// </summary>
        public UserTutorial GetUserTutorial(string tutorialName)
        {
            if (UserTutorialDictionary.ContainsKey(tutorialName))
            {
                return UserTutorialDictionary[tutorialName];
            }

            return null;
        }

        /// <summary>
        /// Must run after the tutorial, skill, achievement, trader and police data are loadable,
        /// because it reads all of them. It first creates any missing records. It then rolls back
        /// steps a previous session left "Started" partway through a flow, so each flow resumes
        /// from its first step. It ends by refreshing the enable flags.
        /// </summary>
        public void InitUserTutorial()
        {
            // Each public static field of Tutorial names one step. Each new step's requirement is
            // the name of the field returned just before it, so the order of this array defines
            // the default chain.
            var fieldInfos = typeof(Tutorial).GetFields(BindingFlags.Public | BindingFlags.Static);
            var requireTutorialName = string.Empty;
            foreach (var item in fieldInfos)
            {
                // Static fields ignore the instance argument, so passing this has no effect on the
                // value read.
                var tutorialName = item.GetValue(this).ToString();
                var tutorial = GetUserTutorial(tutorialName);
                // Only newly created records get the adjustments below; existing records keep
                // their stored state.
                if (tutorial == null)
                {
                    tutorial = new UserTutorial
                    {
                        TutorialName = tutorialName,
                        RequireTutorialName = requireTutorialName,
                        ActionType = "None",
                    };
                    UserTutorialDao.Create(tutorial);
                    UserTutorialDictionary.Add(tutorialName, tutorial);

                    // Players who already have skill 105 unlocked or a KatchingMomentCount above
                    // zero skip this step.
                    if (tutorialName == Tutorial.KatchingMomentButton)
                    {
                        if (GetUserSkill(105).Locked == false || GetUserAchievement(IXNETEC.Business.Achievement.Type.KatchingMomentCount).Amount > 0)
                        {
                            tutorial.ActionType = "Finished";
                            UserTutorialDao.Save(tutorial);
                        }
                    }
                    // Players who already own 9 or more traders skip the ninth-trader steps.
                    if (tutorialName == Tutorial.NinethTraderDialog
                        || tutorialName == Tutorial.TraderDetailButton
                        || tutorialName == Tutorial.SwitchTraderButton
                        )
                    {
                        if (OwnedTraderCount >= 9)
                        {
                            tutorial.ActionType = "Finished";
                            UserTutorialDao.Save(tutorial);
                        }
                    }
                    // The world map and region start dialogs lose their inherited requirement, so
                    // they can start no matter where they fall in the field order.
                    if(tutorialName == Tutorial.WorldMapDialog
                        || tutorialName == Tutorial.JapanStartDialog
                        || tutorialName == Tutorial.SpookyStartDialog
                        || tutorialName == Tutorial.EnglandStartDialog
                        )
                    {
                        if(!string.IsNullOrEmpty(tutorial.RequireTutorialName))
                        {
                            tutorial.RequireTutorialName = string.Empty;
                            UserTutorialDao.Save(tutorial);
                        }
                    }
                    // QuestButton also starts without a predecessor; unlike the block above, it
                    // saves even when the requirement was already empty.
                    if(tutorialName == Tutorial.QuestButton)
                    {
                        tutorial.RequireTutorialName = string.Empty;
                        UserTutorialDao.Save(tutorial);
                    }
                }
                // Set for every field, including ones that already had a record, so the next new
                // step always chains to its immediate predecessor.
                requireTutorialName = tutorialName;
            }

            // If the name was asked for but the intro never began, the name dialog is reopened.
            // This function relies on every named step existing after the loop above.
            var AskForNameDialog = GetUserTutorial(Tutorial.AskForNameDialog);
            var IntroDialog = GetUserTutorial(Tutorial.IntroDialog);
            if (AskForNameDialog.ActionType == "Finished" && IntroDialog.ActionType == "None")
            {
                AskForNameDialog.ActionType = "Started";
                UserTutorialDao.Save(AskForNameDialog);
            }

            // An interrupted skill flow restarts at the menu button, and the upgrade step goes
            // back to None.
            var PlayerSkillMenuButton = GetUserTutorial(Tutorial.PlayerSkillMenuButton);
            var PlayerSkillUpgrade = GetUserTutorial(Tutorial.PlayerSkillUpgrade);
            if (PlayerSkillMenuButton.ActionType == "Started" || PlayerSkillUpgrade.ActionType == "Started")
            {
                PlayerSkillMenuButton.ActionType = "Started";
                UserTutorialDao.Save(PlayerSkillMenuButton);
                PlayerSkillUpgrade.ActionType = "None";
                UserTutorialDao.Save(PlayerSkillUpgrade);
            }

            var TapEventDialog = GetUserTutorial(Tutorial.TapEventDialog);
            var TapEventHint = GetUserTutorial(Tutorial.TapEventHint);
            var TraderMenuDialog = GetUserTutorial(Tutorial.TraderMenuDialog);
            var TraderMenuButton = GetUserTutorial(Tutorial.TraderMenuButton);
            var HireTraderButton = GetUserTutorial(Tutorial.HireTraderButton);
            var GetchaCoinButton = GetUserTutorial(Tutorial.GetchaCoinButton);
            var CloseTraderCollectionPanel = GetUserTutorial(Tutorial.CloseTraderCollectionPanel);
            var BuyRecommendButton = GetUserTutorial(Tutorial.BuyRecommendButton);
            var TraderInvestmentDialog = GetUserTutorial(Tutorial.TraderInvestmentDialog);
            var TraderInvestmentBuyButton = GetUserTutorial(Tutorial.TraderInvestmentBuyButton);
            var PlayerInvestmentMenuButton = GetUserTutorial(Tutorial.PlayerInvestmentMenuButton);
            var BuyPlayerInvestmentButton = GetUserTutorial(Tutorial.BuyPlayerInvestmentButton);
            var PlayerInvestmentDetail = GetUserTutorial(Tutorial.PlayerInvestmentDetail);

            // An interrupted tap event, or one finished before the trader menu dialog ever
            // started, is reset together with its hint so it can replay.
            if (TapEventDialog.ActionType == "Started" 
                || 
                (TapEventDialog.ActionType == "Finished" && TraderMenuDialog.ActionType == "None")
                )
            {
                TapEventDialog.ActionType = "None";
                UserTutorialDao.Save(TapEventDialog);
                TapEventHint.ActionType = "None";
                UserTutorialDao.Save(TapEventHint);
            }

            // If hiring or the coin button was interrupted, the flow restarts at the trader menu
            // button.
            if (HireTraderButton.ActionType == "Started" || GetchaCoinButton.ActionType =="Started")
            {
                TraderMenuButton.ActionType = "Started";
                UserTutorialDao.Save(TraderMenuButton);
                HireTraderButton.ActionType = "None";
                UserTutorialDao.Save(HireTraderButton);
                GetchaCoinButton.ActionType = "None";
                UserTutorialDao.Save(GetchaCoinButton);
            }

            // This step is force-finished through CheckFinishTutorial, which also logs progression
            // and refreshes the flags.
            if(CloseTraderCollectionPanel.ActionType == "Started"
                ||
               (GetchaCoinButton.ActionType == "Finished" &&  CloseTraderCollectionPanel.ActionType == "None")
                )
            {
                CheckFinishTutorial(Tutorial.CloseTraderCollectionPanel);
            }

            // The investment flow is rolled back to BuyRecommendButton only when some trader is
            // currently in "BuyRecommend"; otherwise the started state is kept.
            if(TraderInvestmentDialog.ActionType == "Started" 
                || TraderInvestmentBuyButton.ActionType == "Started" )
            {
                if (UserTraderList.Any(x => x.ActionType == "BuyRecommend"))
                {
                    BuyRecommendButton.ActionType = "Started";
                    UserTutorialDao.Save(BuyRecommendButton);
                    TraderInvestmentDialog.ActionType = "None";
                    UserTutorialDao.Save(TraderInvestmentDialog);
                    TraderInvestmentBuyButton.ActionType = "None";
                    UserTutorialDao.Save(TraderInvestmentBuyButton);
                }
            }

            // An interrupted player investment flow restarts at its menu button.
            if (BuyPlayerInvestmentButton.ActionType == "Started" 
                || PlayerInvestmentDetail.ActionType == "Started")
            {
                PlayerInvestmentMenuButton.ActionType = "Started";
                UserTutorialDao.Save(PlayerInvestmentMenuButton);
                BuyPlayerInvestmentButton.ActionType = "None";
                UserTutorialDao.Save(BuyPlayerInvestmentButton);
                PlayerInvestmentDetail.ActionType = "None";
                UserTutorialDao.Save(PlayerInvestmentDetail);
            }

            //Start 9th trader dialog tutorial
            var NinethTraderDialog = GetUserTutorial(Tutorial.NinethTraderDialog);
            var TraderDetailButton = GetUserTutorial(Tutorial.TraderDetailButton);
            var SwitchTraderButton = GetUserTutorial(Tutorial.SwitchTraderButton);
            // An interrupted trader detail or switch step sends the player back to the
            // ninth-trader dialog.
            if (TraderDetailButton.ActionType == "Started"
                || SwitchTraderButton.ActionType == "Started")
            {
                NinethTraderDialog.ActionType = "Started";
                UserTutorialDao.Save(NinethTraderDialog);
                TraderDetailButton.ActionType = "None";
                UserTutorialDao.Save(TraderDetailButton);
                SwitchTraderButton.ActionType = "None";
                UserTutorialDao.Save(SwitchTraderButton);
            }

            //Check WorldMap Show
            var WorldMapButton = GetUserTutorial(Tutorial.WorldMapButton);
            var WorldMapDialog = GetUserTutorial(Tutorial.WorldMapDialog);
            // A started world map step is cleared only while the police is not cooling down. In
            // that case the map button is also hidden, and UserData is saved.
            if (WorldMapButton.ActionType == "Started"
                || WorldMapDialog.ActionType == "Started")
            {
                // When the police is in cooldown, both world map steps keep their "Started" state.
                if(GetUserPolice().ActionType != UserPolice.ActionTypeCooldown)
                {
                    UserData.WorldMapButtonActive = false;
                    WorldMapButton.ActionType = "None";
                    WorldMapDialog.ActionType = "None";
                    UserTutorialDao.Save(WorldMapButton);
                    UserTutorialDao.Save(WorldMapDialog);
                    UserDataDao.Save(UserData);
                }
            }

            //Tutorial For Japan WorldMap
            var JapanStartDialog = GetUserTutorial(Tutorial.JapanStartDialog);
            var JapanTraderIntroDialog = GetUserTutorial(Tutorial.JapanTraderIntroDialog);
            var JapanMargineTradeFinishDialog = GetUserTutorial(Tutorial.JapanMargineTradeFinishDialog);
            var JapanMargineTradeDialog = GetUserTutorial(Tutorial.JapanMargineTradeDialog);
            var JapanMargineBuyButton = GetUserTutorial(Tutorial.JapanMargineBuyButton);
            var JapanMargineTradeAcceptButton = GetUserTutorial(Tutorial.JapanMargineTradeAcceptButton);
            var JapanMargineTradeAreYouSureButton = GetUserTutorial(Tutorial.JapanMargineTradeAreYouSureButton);
            var JapanTapEvent = GetUserTutorial(Tutorial.JapanTapEvent);

            // Once the Japan start dialog is done but the trader intro is not, the intro is reset
            // and restarted, and JapanTapEvent is marked finished so it is not replayed. The
            // restart succeeds only if the intro's requirement is empty or finished.
            if (JapanStartDialog.ActionType == "Finished" && JapanTraderIntroDialog.ActionType != "Finished")
            {
                JapanTraderIntroDialog.ActionType = "None";
                UserTutorialDao.Save(JapanTraderIntroDialog);
                JapanTapEvent.ActionType = "Finished";
                UserTutorialDao.Save(JapanTapEvent);
                CheckStartTutorial(Tutorial.JapanTraderIntroDialog);
            }

            // If either margin confirmation button is unfinished, all four margin steps go back to
            // None so that part of the flow replays.
            if (JapanStartDialog.ActionType == "Finished" && JapanMargineTradeFinishDialog.ActionType != "Finished")
            {
                if(JapanMargineTradeAcceptButton.ActionType != "Finished"
                    || JapanMargineTradeAreYouSureButton.ActionType != "Finished")
                {
                    JapanMargineBuyButton.ActionType = "None";
                    UserTutorialDao.Save(JapanMargineBuyButton);
                    JapanMargineTradeDialog.ActionType = "None";
                    UserTutorialDao.Save(JapanMargineTradeDialog);
                    JapanMargineTradeAcceptButton.ActionType = "None";
                    UserTutorialDao.Save(JapanMargineTradeAcceptButton);
                    JapanMargineTradeAreYouSureButton.ActionType = "None";
                    UserTutorialDao.Save(JapanMargineTradeAreYouSureButton);
                }
            }

            //Tutorial for Spooky WorldMap
            var SpookyStartDialog = GetUserTutorial(Tutorial.SpookyStartDialog);
            var SpookyIndexMenuDialog = GetUserTutorial(Tutorial.SpookyIndexMenuDialog);
            var SpookyIndexMenuButton = GetUserTutorial(Tutorial.SpookyIndexMenuButton);
            var SpookyIndexTradeButton = GetUserTutorial(Tutorial.SpookyIndexTradeButton);
            var SpookyIndexBuyHighLowDialog = GetUserTutorial(Tutorial.SpookyIndexBuyHighLowDialog);
            var SpookyIndexBuyHighLowButton = GetUserTutorial(Tutorial.SpookyIndexBuyHighLowButton);
            var SpookyIndexResultDialog = GetUserTutorial(Tutorial.SpookyIndexResultDialog);
            var SpookyIndexResultReadyDialog = GetUserTutorial(Tutorial.SpookyIndexResultReadyDialog);
            var SpookyIndexResultReadyButton = GetUserTutorial(Tutorial.SpookyIndexResultReadyButton);

            // A Spooky flow that ended before the high/low buy button finished is reset to its
            // start dialog and restarted.
            if (SpookyStartDialog.ActionType == "Finished" && SpookyIndexBuyHighLowButton.ActionType != "Finished")
            {
                SpookyStartDialog.ActionType = "None";
                UserTutorialDao.Save(SpookyStartDialog);
                SpookyIndexMenuDialog.ActionType = "None";
                UserTutorialDao.Save(SpookyIndexMenuDialog);
                SpookyIndexMenuButton.ActionType = "None";
                UserTutorialDao.Save(SpookyIndexMenuButton);
                SpookyIndexTradeButton.ActionType = "None";
                UserTutorialDao.Save(SpookyIndexTradeButton);
                SpookyIndexBuyHighLowDialog.ActionType = "None";
                UserTutorialDao.Save(SpookyIndexBuyHighLowDialog);
                SpookyIndexBuyHighLowButton.ActionType = "None";
                UserTutorialDao.Save(SpookyIndexBuyHighLowButton);
                CheckStartTutorial(Tutorial.SpookyStartDialog);
            }

            // An unfinished result-ready step pair is reset, and the dialog is restarted so the
            // button follows it again.
            if(SpookyIndexResultReadyDialog.ActionType == "Finished" && SpookyIndexResultReadyButton.ActionType != "Finished")
            {
                SpookyIndexResultReadyDialog.ActionType = "None";
                UserTutorialDao.Save(SpookyIndexResultReadyDialog);
                SpookyIndexResultReadyButton.ActionType = "None";
                UserTutorialDao.Save(SpookyIndexResultReadyButton);
                CheckStartTutorial(Tutorial.SpookyIndexResultReadyDialog);
            }

            //Tutorial for England WorldMap
            var EnglandStartDialog = GetUserTutorial(Tutorial.EnglandStartDialog);
            var EnglandMenuButton = GetUserTutorial(Tutorial.EnglandMenuButton);
            var EnglandLendButton = GetUserTutorial(Tutorial.EnglandLendButton);
            var EnglandLendDialog = GetUserTutorial(Tutorial.EnglandLendDialog);

            // Every England step is marked finished here, which closes the England window that
            // UpdateEnableFlags and IsAnyTutorialActive check.
            if(EnglandStartDialog.ActionType == "Finished" && EnglandLendDialog.ActionType != "Finished")
            {
                EnglandStartDialog.ActionType = "Finished";
                EnglandMenuButton.ActionType = "Finished";
                EnglandLendButton.ActionType = "Finished";
                EnglandLendDialog.ActionType = "Finished";
                UserTutorialDao.Save(EnglandStartDialog);
                UserTutorialDao.Save(EnglandMenuButton);
                UserTutorialDao.Save(EnglandLendButton);
                UserTutorialDao.Save(EnglandLendDialog);
                CheckStartTutorial(Tutorial.EnglandStartDialog);
            }

            //check quest button tutorial
            var QuestButton = GetUserTutorial(Tutorial.QuestButton);
            // A quest button step left started is finished once the police is active.
            if (QuestButton.ActionType == "Started" && IsUserPoliceActive())
            {
                QuestButton.ActionType = "Finished";
                UserTutorialDao.Save(QuestButton);
            }
            // Called last, so the flags reflect every change made above.
            UpdateEnableFlags();
        }

        /// <summary>
        /// Moves a step from "None" to "Started" only when it has no requirement or its requirement
        /// is finished. It returns true only in that case. Steps already started or finished return
        /// false and are left unchanged.
        /// </summary>
        public bool CheckStartTutorial(string tutorialName)
        {
            // The lock is re-entrant for the same thread, so CheckFinishTutorial can call this
            // while it already holds _tutorialLock.
            lock(_tutorialLock)
            {
                var tutorial = GetUserTutorial(tutorialName);
                if (tutorial.ActionType == "None")
                {
                    // An empty requirement means the step can start at any time; see the steps
                    // cleared in InitUserTutorial.
                    if (string.IsNullOrEmpty(tutorial.RequireTutorialName) || IsTutorialFinished(tutorial.RequireTutorialName))
                    {
                        tutorial.ActionType = "Started";
                        UserTutorialDao.Save(tutorial);
                        UpdateEnableFlags();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Marks a step finished once, records it in UserStats, logs progression, and may start the
        /// next step in its chain. Repeat calls on an already finished step do nothing.
        /// </summary>
        public void CheckFinishTutorial(string tutorialName)
        {
            lock(_tutorialLock)
            {
                var tutorial = GetUserTutorial(tutorialName);
                // CoinTapHint refuses to finish while the coin-tap level is above 1 or the player
                // holds fewer than 100 coins. For example, at level 1 with 80 coins it returns
                // early and stays in its current state.
                if (tutorial.TutorialName == Tutorial.CoinTapHint)
                {
                    if (CoinTap.Level > 1 || GetCurrentCoin() < 100)
                    {
                        return;
                    }
                }
                // This guard makes the bookkeeping and chained start below run only on the first
                // finish.
                if (tutorial.ActionType != "Finished")
                {
                    tutorial.ActionType = "Finished";
                    UserTutorialDao.Save(tutorial);

                    // UserStats.Tutorial always holds the most recently finished step.
                    UserStats.Tutorial = tutorial.TutorialName;
                    UserStatsDao.Save(UserStats);
                    StatisticsService.LogProgression();

                    // Steps that need a different follow-up have an explicit case. The rest rely
                    // on being started elsewhere through their requirement.
                    switch (tutorialName)
                    {
                        case Tutorial.IntroDialog:
                            CheckStartTutorial(Tutorial.CoinTapDialog);
                            break;
                        case Tutorial.CoinTapDialog:
                            CheckStartTutorial(Tutorial.CoinTapHint);
                            break;
                        case Tutorial.CoinTapHint:
                            CheckStartTutorial(Tutorial.PlayerSkillMenuDialog);

                            // The tracking callback is invoked only when one has been assigned.
                            TapjoyTrackEventOnceCB?.Invoke("tutorial_step_011_nowyouhave", 1);
                            break;
                        case Tutorial.PlayerSkillMenuDialog:
                            CheckStartTutorial(Tutorial.PlayerSkillMenuButton);
                            break;
                        case Tutorial.TapEventDialog:
                            CheckStartTutorial(Tutorial.TapEventHint);
                            break;
                        case Tutorial.TraderMenuDialog:
                            CheckStartTutorial(Tutorial.TraderMenuButton);
                            break;
                        case Tutorial.TraderInvestmentDialog:
                            CheckStartTutorial(Tutorial.TraderInvestmentBuyButton);
                            break;
                        case Tutorial.PlayerInvestmentMenuDialog:
                            CheckStartTutorial(Tutorial.PlayerInvestmentMenuButton);
                            break;
                        case Tutorial.BuyPlayerInvestmentButton:
                            // Finishing the buy step resets investment 201 to its minimum price
                            // and a full refresh interval, then saves it.
                            var userPlayerInvestment = GetUserPlayerInvestment(201);
                            userPlayerInvestment.CurrentPrice = userPlayerInvestment.PlayerInvestment.MinPrice;
                            userPlayerInvestment.RemainRefreshTime = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
                            UserPlayerInvestmentDao.Save(userPlayerInvestment);
                            break;
                        case Tutorial.NinethTraderDialog:
                            CheckStartTutorial(Tutorial.TraderDetailButton);
                            break;
                        case Tutorial.WorldMapDialog:
                            CheckStartTutorial(Tutorial.WorldMapButton);
                            break;
                        case Tutorial.JapanStartDialog:
                            CheckStartTutorial(Tutorial.JapanTapEvent);
                            break;
                        case Tutorial.JapanTraderIntroDialog:
                            // These fields are set here without a save in this method, so they
                            // persist only with a later UserData save.
                            UserData.BuyRecommendRemainTime = 0;
                            UserData.SellRecommendRemainTime = 5;
                            break;
                        case Tutorial.SpookyStartDialog:
                            CheckStartTutorial(Tutorial.SpookyIndexMenuDialog);
                            break;
                        case Tutorial.SpookyIndexMenuDialog:
                            CheckStartTutorial(Tutorial.SpookyIndexMenuButton);
                            break;
                        case Tutorial.SpookyIndexBuyHighLowDialog:
                            CheckStartTutorial(Tutorial.SpookyIndexBuyHighLowButton);
                            break;
                        case Tutorial.SpookyIndexResultReadyDialog:
                            CheckStartTutorial(Tutorial.SpookyIndexResultReadyButton);
                            break;
                        case Tutorial.EnglandStartDialog:
                            CheckStartTutorial(Tutorial.EnglandMenuButton);
                            break;
                        default:
                            break;
                    }
                    UpdateEnableFlags();
                }
            }
        }

        /// <summary>
        /// Assumes the step exists, since ActionType is read without a null check.
        /// </summary>
        public bool IsTutorialStarted(string tutorialName)
        {
            return GetUserTutorial(tutorialName).ActionType == "Started";
        }

        /// <summary>
        /// Unknown names return false. With no argument it asks whether FinishDialog is done, i.e.
        /// whether the main tutorial is complete.
        /// </summary>
        public bool IsTutorialFinished(string tutorialName = Tutorial.FinishDialog)
        {
            var item = GetUserTutorial(tutorialName);
            return item != null && item.ActionType == "Finished";
        }

        /// <summary>
        /// Recomputes every feature switch from tutorial states. News opens after CoinTapDialog.
        /// Before TraderMenuDialog finishes, tap events run only once PlayerSkillUpgrade is done
        /// and neither TraderMenuDialog nor TapEventDialog is started; afterwards they follow
        /// FinishDialog. Trader recommendations need CloseTraderCollectionPanel finished and no
        /// ninth-trader step running. Mail and NPCs wait for FinishDialog. The region checks below
        /// override these results, so their order matters.
        /// </summary>
        public void UpdateEnableFlags()
        {
            //news
            _enableNews = IsTutorialFinished(Tutorial.CoinTapDialog);

            //event
            _enableTapEvent = !IsTutorialFinished(Tutorial.TraderMenuDialog)
                ? !IsTutorialStarted(Tutorial.TraderMenuDialog) && !IsTutorialStarted(Tutorial.TapEventDialog) && IsTutorialFinished(Tutorial.PlayerSkillUpgrade)
                : IsTutorialFinished(Tutorial.FinishDialog);

            //trader recommend
            _enableTraderRecommend = IsTutorialFinished(Tutorial.CloseTraderCollectionPanel)
                && !IsTutorialStarted(Tutorial.NinethTraderDialog)
                && !IsTutorialStarted(Tutorial.TraderDetailButton)
                && !IsTutorialStarted(Tutorial.SwitchTraderButton);

            _enableMail = IsTutorialFinished(Tutorial.FinishDialog);
            _enableNpc = IsTutorialFinished(Tutorial.FinishDialog);

            //Japan World Map Tutorial
            if (IsTutorialStarted(Tutorial.JapanStartDialog)
                || (IsTutorialFinished(Tutorial.JapanStartDialog) && !IsTutorialFinished(Tutorial.JapanTraderIntroDialog))
                )
            {
                // Recommendations are paused from the Japan start dialog until the trader intro
                // finishes.
                _enableTraderRecommend = false;
            }
            if (IsTutorialStarted(Tutorial.JapanStartDialog))
            {
                // Tap events are paused only while the Japan start dialog itself is started.
                _enableTapEvent = false;
            }

            //Spooky World Map Tutorial
            if (IsTutorialStarted(Tutorial.SpookyStartDialog)
                || (IsTutorialFinished(Tutorial.SpookyStartDialog) && !IsTutorialFinished(Tutorial.SpookyIndexResultDialog))
                )
            {
                // During the Spooky window, from its start dialog until the index result dialog
                // finishes, recommendations and tap events are both off.
                _enableTraderRecommend = false;
                _enableTapEvent = false;
            }

            //England World Map Tutorial
            //in EnglandStartDialog to Lend Finish Tutorial
            if (IsTutorialStarted(Tutorial.EnglandStartDialog)
                || (IsTutorialFinished(Tutorial.EnglandStartDialog) && !IsTutorialFinished(Tutorial.EnglandLendDialog))
                )
            {
                // The England window runs from its start dialog until the lend dialog finishes.
                _enableTraderRecommend = false;
                _enableTapEvent = false;
            }
        }

        //check any tutorial active
        public bool IsAnyTutorialActive()
        {
            //Japan World Map Tutorial
            //in JapanStartDialog to JapanMargineTradeFinishDialog
            if (IsTutorialFinished(Tutorial.JapanStartDialog) && !IsTutorialFinished(Tutorial.JapanMargineTradeFinishDialog))
            {
                return true;
            }

            //Spooky World Map Tutorial
            //in SpookyStartDialog to SpookyIndexResultDialog
            if (IsTutorialFinished(Tutorial.SpookyStartDialog) && !IsTutorialFinished(Tutorial.SpookyIndexResultDialog))
            {
                return true;
            }
            //England World Map Tutorial
            //in EnglandStartDialog to EnglandLendDialog
            if (IsTutorialFinished(Tutorial.EnglandStartDialog) && !IsTutorialFinished(Tutorial.EnglandLendDialog))
            {
                return true;
            }

            // After the three region windows, which count as active even when no step is currently
            // started, any step in "Started" makes a tutorial active.
            return UserTutorialDictionary.Values.Count(x => x.ActionType == "Started") > 0;
        }

        #endregion

        /// <summary>
        /// Set from GameTime at the start of each UpdateGameProgress pass, so every timed update in
        /// one pass sees the same time.
        /// </summary>
        public float CurrentGameTime { get; private set; }

        /// <summary>
        /// This and the flags below are only raised inside this file, in UpdateGameProgress. They
        /// stay true until something clears the backing field.
        /// </summary>
        public bool ShouldCommitUnitOfWork
        {
            get { return _ShouldCommitUnitOfWork; }
        }

        public bool ShouldCommitDatabase
        {
            get { return _ShouldCommitDatabase; }
        }

        public bool ShouldGCCollect
        {
            get { return _ShouldGCCollect; }
        }

        public bool ShouldSendStats
        {
            get { return _ShouldSendStats; }
        }

        public void UpdateShouldSendStats(bool shouldSend)
        {
            _ShouldSendStats = shouldSend;
        }

        public bool ShouldTopoSort
        {
            get { return _ShouldTopoSort; }
        }

        /// <summary>
        /// Raises _ShouldTopoSort while any visiting character is in a come, leave or standby
        /// transition, or any active trader is in a buy or sell transition or return. Those are the
        /// states in which characters move.
        /// </summary>
        public void UpdateShouldTopoSort()
        {
            var userPolice = GetUserPolice();

            var userDecorationTrader = GetUserDecorationTrader();

            var userRecommendTrader = GetUserRecommendTrader();

            // The null check binds only to the investor clause, because && groups before ||. The
            // police, decoration and recommend trader values are used directly.
            if (CurrentUserInvestor.UserInvestor != null && 
                (CurrentUserInvestor.UserInvestor.ActionType == UserInvestor.ActionTypeComeTransition || CurrentUserInvestor.UserInvestor.ActionType == UserInvestor.ActionTypeLeaveTransition) ||
                userPolice.ActionType == UserPolice.ActionTypeComeTransition || userPolice.ActionType == UserPolice.ActionTypeLeaveTransition ||
                userPolice.ActionType == UserPolice.ActionTypeStandbyComeTransition || userPolice.ActionType == UserPolice.ActionTypeStandbyLeaveTransition ||
                userDecorationTrader.ActionType == UserDecorationTrader.ActionTypeComeTransition || userDecorationTrader.ActionType == UserDecorationTrader.ActionTypeLeaveTransition ||
                userRecommendTrader.ActionType == UserRecommendTrader.ActionTypeComeTransition || userRecommendTrader.ActionType == UserRecommendTrader.ActionTypeLeaveTransition
                )
            {
                _ShouldTopoSort = true;
                return;
            }

            // Trader states are checked only when no NPC transition has already raised the flag.
            if (GetActiveUserTraderList().Any(x =>
                x.ActionType == UserTrader.ActionTypeSellTransition || x.ActionType == UserTrader.ActionTypeBuyTransition ||
                x.ActionType == UserTrader.ActionTypeSellReturn || x.ActionType == UserTrader.ActionTypeSellReturnFail ||
                x.ActionType == UserTrader.ActionTypeBuyReturn || x.ActionType == UserTrader.ActionTypeBuyReturnFail
                ))
            {
                _ShouldTopoSort = true;
                return;
            }

            _ShouldTopoSort = false;
        }

        /// <summary>
        /// Runs every timed update once per call. Time is taken once from GameTime, and the Should*
        /// flags are raised when their intervals pass.
        /// </summary>
        public void UpdateGameProgress()
        {
            // Returns until UserData is initialized, since the updates below read and write it.
            if (!UserData.Inited) return; //create data first
            // TryEnter makes an overlapping call skip this pass instead of waiting for the running
            // one.
            if (!Monitor.TryEnter(gameProgressLock)) return;

            try
            {
                CurrentGameTime = GameTime.CurrentGameTime;

                UpdatePlayerRemainTime();
                UpdateUserInvestorRemainTime();
                UpdateUserPolice();
                UpdateUserTraderRemainTime();
                UpdatePlayerSkillActionRemainTime();
                UpdateUserData();
                UpdatePlayerInvestmentPrice();
                UpdateTraderInvestmentRemainTime();
                UpdateMailRemainTime();
                UpdateBuffRemainTime();
                UpdateUserDecorationTraderRemainTime();
                UpdateUserRecommendTraderRemainTime();
                UpdateUserDecorationTypeRemainTime();
                UpdateUserStoreProductBundleRemainTime();
                UpdateUserStoreProductCooldownRemainTime();

                // Coins collected since the last pass are added to the achievement in one update,
                // and the counter is then cleared.
                if (_achievementCollectCoin > 0)
                {
                    UpdateAchievementAmount(Achievement.Type.CollectCoin, _achievementCollectCoin);
                    _achievementCollectCoin = 0;
                }

                // Commit intervals in game seconds: the database after more than 113, the unit of
                // work after more than 30.
                if ((CurrentGameTime - LastCommitDatabaseTime) > 113f)
                {
                    LastCommitDatabaseTime = CurrentGameTime;
                    _ShouldCommitDatabase = true;
                }

                if ((CurrentGameTime - LastCommitUnitOfWorkTime) > 30f)
                {
                    LastCommitUnitOfWorkTime = CurrentGameTime;
                    _ShouldCommitUnitOfWork = true;
                }

                // Stats are due every 30 seconds for retained users and every 10 for others.
                if ((CurrentGameTime - LastSendStatsTime) > (UserStats.Retained ? 30 : 10))
                {
                    LastSendStatsTime = CurrentGameTime;
                    _ShouldSendStats = true;
                }

                // The leaderboard is attempted every 30 seconds. SubmitToLeaderboard itself skips
                // when the score has not grown.
                if ((CurrentGameTime - LastCommitToLeaderboard) > 30.0f)
                {
                    SubmitToLeaderboard();
                    LastCommitToLeaderboard = CurrentGameTime;
                }

                // The max-coin unlock check runs only after a pass in which the max coin changed,
                // then the flag is cleared.
                if (_playerMaxCoinUpdated)
                {
                    CheckMaxCoinUnlock();
                    _playerMaxCoinUpdated = false;
                }

                //index-chart
                if (UserWorldMapDictionary.ContainsKey(WorldMap.Spooky)
                    && UserWorldMapDictionary[WorldMap.Spooky].IsOwned)
                {
                    // Each chart updates only while its world map is owned; a missing map entry
                    // skips it.
                    UpdateIndexChart();
                }

                //lend-chart
                if (UserWorldMapDictionary.ContainsKey(WorldMap.England)
                    && UserWorldMapDictionary[WorldMap.England].IsOwned)
                {
                    UpdateLendChart();
                }
            }
            finally
            {
                Monitor.Exit(gameProgressLock);
            }
        }

        /// <summary>
        /// Reports the player's max coin only when it has grown since the last report and the
        /// social service is ready. The leaderboard is chosen by the current world map, and nothing
        /// is sent if that map has none.
        /// </summary>
        public void SubmitToLeaderboard()
        {
            if (LastLeaderboardCoin < GetPlayerMaxCoin() && SocialService.Inited)
            {
                // The new value is recorded before the cheat check, so a score from a cheating
                // session is marked as reported and not retried later.
                LastLeaderboardCoin = GetPlayerMaxCoin();
                if (!IXNETECApplicationDetails.CurrentDetails.EnableCheat && !HasCheated())
                {
                    var leaderboardId = ApplicationDetails.CurrentDetails.LeaderboardInfo.GetLeaderboardId(GetCurrentWorldMapId());
                    if (leaderboardId != null)
                    {
                        SocialService.ReportLeaderBoardScore(leaderboardId, GetPlayerMaxCoin());
                    }
                }
            }
        }

        /// <summary>
        /// Drains the pending coin stack in chunks of _massiveEarnCoinDivision, at a pace set by
        /// the stack's size. _massiveCount cycles 1, 2, 0. Above ten chunks, every call pays. Above
        /// five, calls with count 1 or 2 pay, which is two of every three. Otherwise only count 2
        /// pays. For example, with a division of 100 and a stack of 700, calls pay 100, 100, then
        /// skip.
        /// </summary>
        public void UpdateMassiveEarnCoin()
        {
            if (_massiveEarnCoinStack > 0)
            {
                // The counter wraps after 2, so it only takes the values 0, 1 and 2.
                _massiveCount++;
                if (_massiveCount > 2)
                {
                    _massiveCount = 0;
                }
                if (_massiveEarnCoinStack > _massiveEarnCoinDivision * 10)
                {
                    lock (_massiveEarnCoinLock)
                    {
                        var add = Math.Min(_massiveEarnCoinStack, _massiveEarnCoinDivision); ;
                        _massiveEarnCoinStack -= add;
                        EarnCoin(add, false);
                    }
                }
                else if (_massiveEarnCoinStack > _massiveEarnCoinDivision * 5 && (_massiveCount % 2) == 1)
                {
                    // Math.Min keeps the last chunk from taking more than what remains, so the
                    // stack never goes below zero.
                    lock (_massiveEarnCoinLock)
                    {
                        var add = Math.Min(_massiveEarnCoinStack, _massiveEarnCoinDivision); ;
                        _massiveEarnCoinStack -= add;
                        EarnCoin(add, false);
                    }
                }
                else if (_massiveCount == 2)
                {
                    // The slowest rate applies when the stack holds five chunks or fewer, and it
                    // also empties any remainder smaller than one chunk.
                    lock (_massiveEarnCoinLock)
                    {
                        var add = Math.Min(_massiveEarnCoinStack, _massiveEarnCoinDivision);
                        _massiveEarnCoinStack -= add;
                        EarnCoin(add, false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs at most once per game second. It computes the coin-per-second figure for
        /// achievements, folds hold-tap bonuses into the tap count, stores the count on UserPlayer
        /// and resets it, and counts down the player action timer.
        /// </summary>
        private void UpdatePlayerRemainTime()
        {
            // A null UserPlayer skips the whole update.
            if (UserPlayer != null && CurrentGameTime - UserPlayer.LastUpdateTime >= 1.0f)
            {
                UserPlayer.LastUpdateTime = CurrentGameTime;

                //apply CoinHold Boost
                var coinHoldAmount = GetUserBuffAmount(UserBuff.CoinHold);
                var userBuffMajorTradeAmount = GetUserBuffAmount(UserBuff.MajorTrade);
                // Coins per second equal (taps + CoinHold buff) × (tap upgrade amount ×
                // (CoinTapBuff + MajorTrade buff)) + trader income. For example, with 4 taps, a
                // buff of 2, an amount of 3, a CoinTapBuff of 1, a MajorTrade of 0.5 and a trader
                // income of 10: 6 × 4.5 + 10 = 37. The value is truncated to int for the
                // achievements.
                var tapCountPerSecond = (_tapCountPerSecond + coinHoldAmount) * (CoinTap.CurrentSkillUpgrade.Amount * (CoinTapBuff + userBuffMajorTradeAmount)) + GetTotalTraderEarnCoinPerSecond();
                UpdateAchievementAmount(Achievement.Type.CoinPerSecond, (int)tapCountPerSecond);
                UpdateAchievementAmount(Achievement.Type.CoinPerSecond2, (int)tapCountPerSecond);

                // The held-finger bonus is added after the achievement figure is computed, so it
                // counts toward the stored tap count but not toward this tick's coin-per-second
                // value.
                if (_fingerDown && UserPlayer.ActionType == UserPlayer.ActionTypeIdle)
                {
                    var userSkill = GetUserSkill(111);
                    if (userSkill != null && userSkill.ActionType == UserSkill.ActionTypeActive && userSkill.ActionRemainTime > 0)
                    {
                        _tapCountPerSecond += (int)userSkill.CurrentSkillUpgrade.Amount;
                    }
                    _tapCountPerSecond += (int)coinHoldAmount;
                }

                // The per-second counter is reset after it is copied, so every tick starts
                // counting taps from zero.
                UserPlayer.TapCountPerSecond = _tapCountPerSecond;
                _tapCountPerSecond = 0;

                // ActionRemainTime is counted in whole seconds, one per tick, and stops at zero.
                if (UserPlayer.ActionRemainTime > 0)
                {
                    UserPlayer.ActionRemainTime--;
                }

                lock (_playerLock)
                {
                    // Only a disabled player reacts when the timer reaches zero, by returning to
                    // play; other action types are left as they are.
                    if (UserPlayer.ActionRemainTime == 0)
                    {
                        switch (UserPlayer.ActionType)
                        {
                            case UserPlayer.ActionTypeDisabled:
                                UpdatePlayerAction(UserPlayer.ActionTypeDisableReturn);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skipped entirely until NPCs are enabled, which UpdateEnableFlags ties to FinishDialog.
        /// Each police entry is checked at most about once per game second, and null entries are
        /// skipped.
        /// </summary>
        private void UpdateUserPolice()
        {
            if (!_enableNpc)
            {
                return;
            }
            foreach (var kv in UserPoliceDictionary)
            {
                var userPolice = kv.Value;
                if (userPolice == null)
                {
                    continue;
                }
                if (CurrentGameTime - userPolice.LastUpdateTime > 1.0f)
                {
                    userPolice.LastUpdateTime = CurrentGameTime;
                    // A standby police with an assigned trader starts coming in when
                    // HasCoolDownInvestor reports a cooled-down investor for this entry's key.
                    if (userPolice.TraderId > 0 && userPolice.ActionType == UserPolice.ActionTypeStandby && HasCoolDownInvestor(kv.Key))
                    {
                        UpdatePoliceAction(UserPolice.ActionTypeComeTransition, userPolice.UserPoliceId);
                    }
                }
            }
        }
    }
}
