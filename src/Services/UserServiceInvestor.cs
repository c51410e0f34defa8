/*
 * Runs each investor through a cycle of tap events, with the state kept as a string ActionType.
 * "Active" sets a coin target drawn from the world map's tap sequence, and
 * UpdateUserInvestorAmount adds coins until the target is met and the investor moves to
 * "Complete". "Cooldown" moves the map's sequence forward after a success, draws a wait and sends
 * the investor to another owned map. Any other action type is stored as given. Investors are found
 * through AvailUserInvestorIdList and saved through UserInvestorDao. CurrentUserInvestor tracks
 * the investor on the map being viewed and gets each of its state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Models;
using IXNETEC.Business;
using UnityEngine;
using IXNETEC.Services;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Hooks set from outside; the calls in this file check for null, so leaving them unset
        /// only skips the tracking.
        /// </summary>
        public Action<string, long> TapjoyTrackEventCB { get; set; }
        public Action<string, int> TapjoyTrackEventOnceCB { get; set; }
        public Action<long, int> TapjoyLogPlayerReachCoinCB { get; set; }

        /// <summary>
        /// Moves ui into actionType and applies that state's side effects, saving through the DAOs.
        /// When ui is the investor shown on the current map, its new type is then copied into
        /// CurrentUserInvestor.
        /// </summary>
        public void UpdateUserInvestorAction(UserInvestor ui, string actionType)
        {
            // Used only to lengthen the active period when the investor is on the map the player
            // is viewing.
            bool itsCurrentWorldMap = ui.TargetWorldMapId == GetCurrentWorldMapId();

            switch (actionType)
            {
                case "Active":
                    ui.Amount = 0;
                    ui.LastUpdateTime = CurrentGameTime;
                    // TotalInvestTime keeps this full length so that the Cooldown branch can later
                    // work out how fast the target was met.
                    ui.ActionRemainTime = GeneralConfig.TapEventDuration + (itsCurrentWorldMap ? TapEventDurationAddAmount : 0);
                    ui.TotalInvestTime = ui.ActionRemainTime;
                    ui.ActionType = "Active";
                    ui.UsedSkill = false;
                    UserWorldMap uwm = GetUserWorldMap(ui.TargetWorldMapId);
                    // A TapSeqId of 0 is treated as unset; the sequence starts at 1 and is saved
                    // at once.
                    if (uwm.TapSeqId == 0)
                    {
                        uwm.TapSeqId = 1;
                        UserWorldMapDao.Save(uwm);
                    }
                    // The integer Random.Range excludes its upper bound, hence the +1 so that
                    // MaxTapEventJump can be drawn. The min/max swap below also handles a jump
                    // that lands below the current id.
                    int actTapSeqId = uwm.TapSeqId + UnityEngine.Random.Range(ui.Investor.MinTapEventJump, ui.Investor.MaxTapEventJump + 1);
                    int minTapId = (uwm.TapSeqId > actTapSeqId) ? actTapSeqId : uwm.TapSeqId;
                    int maxTapId = (uwm.TapSeqId <= actTapSeqId) ? actTapSeqId : uwm.TapSeqId;
                    // The id is drawn again, evenly between the current id and the jumped id, both
                    // included. For example, TapSeqId 5 and a jump of 3 give a final id from 5 to
                    // 8.
                    actTapSeqId = UnityEngine.Random.Range(minTapId, maxTapId + 1);
                    // Falls back to the map's current sequence when no tap event exists at the
                    // drawn id.
                    TapEventNew tapEvent = GetTapEventNew(actTapSeqId) ?? GetTapEventNew(uwm.TapSeqId);

                    // This is the coin target that UpdateUserInvestorAmount counts toward.
                    ui.RequireAmount = tapEvent.CoinTapRequirement;

                    UserInvestorDao.Save(ui);

                    CheckStartTutorial("TapEventDialog");

                    if (TapjoyTrackEventOnceCB != null)
                        TapjoyTrackEventOnceCB("tutorial_step_017_greatnowlets", 1);
                    break;
                case "Complete":
                    // A fixed short completion phase before the next state.
                    ui.ActionRemainTime = 3f;
                    ui.ActionType = "Complete";

                    UserInvestorDao.Save(ui);

                    // Task credit only comes when the target was met. GiveUpUserInvestor also
                    // passes through here, but below the target, so it earns no credit.
                    if (ui.Amount >= ui.RequireAmount)
                    {
                        TaskFulfill(TaskId.GetInvestor, ui.InvestorId);
                        if (ui.UsedSkill)
                            TaskFulfill(TaskId.GetInvestorPlayerSkill, ui.InvestorId);
                    }

                    // Cleared after the task check so that skill credit cannot count again in a
                    // later event.
                    ui.UsedSkill = false;
                    break;
                case "Cooldown":
                    UserWorldMap uwm2 = GetUserWorldMap(ui.TargetWorldMapId);
                    if (uwm2.TapSeqId == 0)
                        uwm2.TapSeqId = 1;

                    // Success path: the map's tap sequence moves forward, and the achievement
                    // counters go up.
                    if (ui.Amount >= ui.RequireAmount)
                    {
                        TapEventNew tapEvent2 = GetTapEventNew(uwm2.TapSeqId);
                        // Time spent reaching the target: the full duration minus
                        // InvestRemainTime, which was captured at the moment the target was met.
                        float actRate = (ui.TotalInvestTime - ui.InvestRemainTime);
                        // Guards the division below when no time passed.
                        if (actRate <= 0)
                            actRate = 1;
                        // Projects the coins the player could earn over a full duration at the
                        // observed rate. Total 30, remaining 20 and a target of 1000 give
                        // 30*1000/10 = 3000.
                        long nextReq = (long)(ui.TotalInvestTime * ui.RequireAmount / actRate);
                        int maxCheck = tapEvent2.TapEventNewId + tapEvent2.MaxJumpBound;
                        // Scans down from current id + MaxJumpBound and stops at the highest
                        // existing event whose target is below nextReq. With TapSeqId 5 and bound
                        // 3 it checks 8, 7 and 6; if none fits, the sequence stays at 5.
                        for (int i = maxCheck; i > uwm2.TapSeqId; --i)
                        {
                            tapEvent2 = GetTapEventNew(i);
                            if (tapEvent2 != null && tapEvent2.CoinTapRequirement < nextReq)
                            {
                                uwm2.TapSeqId = i;
                                break;
                            }
                        }
                        ui.NeedReset = false;
                        ui.Amount = 0;
                        UpdateAchievementAmount("InvestorSuccessCount", 1);
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                            UpdateAchievementAmount("InvestorSuccessCountJp", 1);
                    }
                    // The wait is drawn from the event at the sequence id just chosen and then
                    // shortened by TapEventCooldownReduceAmount.
                    TapEventNew tapEvent3 = GetTapEventNew(uwm2.TapSeqId);
                    ui.ActionRemainTime = (int)UnityEngine.Random.Range(tapEvent3.MinRandCooldownTime, tapEvent3.MaxRandCoolDownTime) - TapEventCooldownReduceAmount;
                    ui.Amount = 0;
                    ui.ActionType = "Cooldown";
                    // An investor in cooldown is no longer shown on the current map.
                    if (CurrentUserInvestor.UserInvestor == ui)
                        CurrentUserInvestor.UserInvestor = null;

                    AssignNextLocation(ui, (int)ui.ActionRemainTime);
                    // This one save stores both the default of 1 and any step forward in the
                    // sequence.
                    UserWorldMapDao.Save(uwm2);

                    CheckStartTutorial("TraderMenuDialog");
                    CheckStartTutorial("JapanTraderIntroDialog");

                    if (TapjoyTrackEventOnceCB != null)
                        TapjoyTrackEventOnceCB("tutorial_step_020_impressive", 1);
                    break;
                default:
                    // Covers transition types; leaving reports the outcome as news before the type
                    // is stored.
                    if (actionType == "LeaveTransition")
                    {
                        if (ui.Amount >= ui.RequireAmount)
                            PushNews("TapEventSuccess", true);
                        else
                            PushNews("TapEventFail", true);
                    }
                    ui.ActionType = actionType;
                    UserInvestorDao.Save(ui);
                    break;
            }
            if (CurrentUserInvestor.UserInvestor == ui)
                CurrentUserInvestor.InvestorActionTypeChange = ui.ActionType;
        }

        /// <summary>
        /// Picks a random owned map other than the investor's target map; with a single owned map,
        /// that map is kept. The cooldown is passed on with the chosen map.
        /// </summary>
        private void AssignNextLocation(UserInvestor ui, int coolDownTime)
        {
            List<int> ownedWorldMapIdList = GetOwnedWorldMapIdList();
            int targetWorldMapId = ui.TargetWorldMapId;

            if (ownedWorldMapIdList.Count == 1)
                targetWorldMapId = ownedWorldMapIdList[0];
            else
            {
                List<int> excludedCurrentMapList = ownedWorldMapIdList.Where(x => x != targetWorldMapId).ToList();
                int randIndex = UnityEngine.Random.Range(0, excludedCurrentMapList.Count);
                targetWorldMapId = excludedCurrentMapList[randIndex];
            }
            AssignInvestorTargetWorldMap(ui, targetWorldMapId, coolDownTime);
        }

        /// <summary>
        /// A worldMapId of 0 means the map being viewed, here and in the methods below.
        /// </summary>
        private bool HasActiveInvestor(int worldMapId = 0)
        {
            if (worldMapId == 0)
                worldMapId = GetCurrentWorldMapId();

            for (int i = 0; i < AvailUserInvestorIdList.Count; ++i)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);
                if (ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when no investor on the map is outside Cooldown, which includes a map with no
        /// investors at all.
        /// </summary>
        private bool HasCoolDownInvestor(int worldMapId = 0)
        {
            if (worldMapId == 0)
                worldMapId = GetCurrentWorldMapId();
            for (int i = 0; i < AvailUserInvestorIdList.Count; ++i)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);
                if (ui.ActionType != "Cooldown" && ui.TargetWorldMapId == worldMapId)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Adds coins only to the first active investor on the map. The test keeps the sum from
        /// passing the target: with target 1000 and Amount 900, adding 50 gives 950, while adding
        /// 100 fails the test, sets 1000 and completes.
        /// </summary>
        private void UpdateUserInvestorAmount(long amount, int worldMapId = 0)
        {
            if (worldMapId == 0)
                worldMapId = GetCurrentWorldMapId();

            for (int i = 0; i < AvailUserInvestorIdList.Count; ++i)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);
                if (ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
                {
                    if (ui.RequireAmount - amount > ui.Amount)
                        ui.Amount = ui.Amount + amount;
                    else
                    {
                        ui.Amount = ui.RequireAmount;
                        // Captures the time left when the target was met, for the rate used in the
                        // Cooldown branch.
                        ui.InvestRemainTime = ui.ActionRemainTime;
                        UpdateUserInvestorAction(ui, "Complete");
                    }
                    if (CurrentUserInvestor.UserInvestor == ui)
                        CurrentUserInvestor.InvestorAmount = ui.Amount;
                    break;
                }
            }
        }

        /// <summary>
        /// Forces Complete without meeting the target, so no task credit is given and the later
        /// Cooldown does not move the sequence forward.
        /// </summary>
        public void GiveUpUserInvestor(int worldMapId = 0)
        {
            if (worldMapId == 0)
                worldMapId = GetCurrentWorldMapId();

            for (int i = 0; i < AvailUserInvestorIdList.Count; ++i)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);
                if (ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
                {
                    UpdateUserInvestorAction(ui, "Complete");
                    break;
                }
            }
        }

        /// <summary>
        /// The flag set here is cleared again in a successful Cooldown.
        /// </summary>
        public void ResetUserInvestorTapId(int worldMapId = 0)
        {
            if (worldMapId == 0)
                worldMapId = GetCurrentWorldMapId();
            for (int i = 0; i < AvailUserInvestorIdList.Count; ++i)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);
                if (ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
                {
                    ui.NeedReset = true;
                    UserInvestorDao.Save(ui);
                    break;
                }
            }
        }

        public void UserInvestorEarnLearning(int worldMapId = 0)
        {
            if (worldMapId == 0)
                worldMapId = GetCurrentWorldMapId();
            for (int i = 0; i < AvailUserInvestorIdList.Count; ++i)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);
                if (ui.ActionType == "LeaveTransition" && ui.TargetWorldMapId == worldMapId)
                {
                    // The fill ratio is capped at 1, then scaled by the multiplier and by 100 and
                    // cut to an int. With Amount 500, target 1000 and multiplier 2, the result is
                    // 2*0.5*100 = 100.
                    UserPlayer.TriggerPopLearning = (int)(GeneralConfig.TapEventLearningMultiplier * Mathf.Min((float)ui.Amount / (float)ui.RequireAmount, 1f) * 100);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns two animation frame names, 2 and 3. The "0" is put in literally, so id 3 gives
        /// "investor_03_..." and id 12 gives "investor_012_...".
        /// </summary>
        public string[] GetInvestorAnimationSpriteName(int investorId, bool isHead)
        {
            if (isHead)
            {
                string[] nameArray = new string[] { string.Format("investor_0{0}_head_front_2", investorId),
                                                    string.Format("investor_0{0}_head_front_3", investorId)};
                return nameArray;
            }
            else
            {
                string[] nameArray = new string[] { string.Format("investor_0{0}_stand_body_front_2", investorId),
                                                    string.Format("investor_0{0}_stand_body_front_3", investorId)};
                return nameArray;
            }

        }

        /// <summary>
        /// Acts only on the first available investor. It sends that investor to a new map with a
        /// fresh wait but leaves its ActionType unchanged.
        /// </summary>
        public void SkipTutorialInvestorRemainTimeReset()
        {
            if (AvailUserInvestorIdList.Count > 0)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[0]);
                // The wait is an investor cooldown drawn as after a tap event, from its map's
                // current sequence (0 counts as 1).
                TapEventNew tapEvent = GetTapEventNew(Math.Max(GetUserWorldMap(ui.TargetWorldMapId).TapSeqId, 1));
                this.AssignNextLocation(ui, (int)UnityEngine.Random.Range(tapEvent.MinRandCooldownTime, tapEvent.MaxRandCoolDownTime) - TapEventCooldownReduceAmount);
            }
        }

        private void UpdateUserInvestorOnChangeWorld()
        {
            // Captured before the refresh so that leaving a map with an investor on it can be
            // detected.
            bool hadInvestor = CurrentUserInvestor.UserInvestor != null;
            this.UpdateCurrentUserInvestor();

            if(hadInvestor && CurrentUserInvestor.UserInvestor == null)
                SoundManager.PlayMusic("background_music");
        }

        /// <summary>
        /// The first investor on the current map that is active or in a transition becomes current;
        /// otherwise none is.
        /// </summary>
        private void UpdateCurrentUserInvestor()
        {
            int worldMapId = GetCurrentWorldMapId();
            for (int i = 0; i < AvailUserInvestorIdList.Count; ++i)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);
                if (ui.ActionType == "LeaveTransition" || ui.ActionType == "ComeTransition" || ui.ActionType == "Active")
                {
                    if (ui.TargetWorldMapId == worldMapId)
                    {
                        CurrentUserInvestor.UserInvestor = ui;
                        return;
                    }
                }
            }
            CurrentUserInvestor.UserInvestor = null;
        }
    }
}
