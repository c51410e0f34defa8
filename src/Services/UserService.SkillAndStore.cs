/*
 * Manages the player's skills and the in-game store inside the partial user service. Skill records
 * (UserSkill) are created per world map from the static Skill and SkillUpgrade tables and indexed
 * in WorldUserSkillDictionary and UserSkillDictionary. Their lock state is derived from a required
 * skill's level. Activation moves a skill from Idle to Active or Cooldown, and UpdatePlayerSkill,
 * holding _playerSkillLock, turns expiry into cooldown and then back to Idle. Store products,
 * their bundle contents and the per-user bundle records are loaded once on demand, then used to
 * grant purchases and to step the user through the starter and event bundle sequence.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IXNETEC.Models;
using IXNETEC.Business;
using DG.Tweening;
using UnityEngine.UI;

namespace IXNETEC.Services
{
  public partial class UserService
  {
    public List<Skill> GetSkillListByDisplayLocation(string displayLocation)
    {
      // The cache dictionary is created lazily on first use.
      if (_mapSkillToDisplayLocationDictionary == null)
      {
        _mapSkillToDisplayLocationDictionary = new Dictionary<string, List<Skill>>();
      }
      // The entry is rebuilt from SkillDictionary on every call, so the cache never serves a stale
      // list but also saves no work; a location with no skills stores and returns an empty list.
      _mapSkillToDisplayLocationDictionary[displayLocation] = SkillDictionary.Values.Where(x => x.DisplayLocation == displayLocation).ToList();
      return _mapSkillToDisplayLocationDictionary[displayLocation];
    }
    public void InitUpdatePlayerSkill()
    {
      // For every owned world map, each "Player_All" skill and each skill of that map's own type
      // gets a UserSkill if it lacks one; unowned maps are skipped entirely.
      var lstSkillPlayerAll = GetSkillListByWorldMapSkillType("Player_All");
      foreach (var kvp in UserWorldMapDictionary)
      {
        if (!kvp.Value.IsOwned)
        {
          continue;
        }
        var worldMapId = kvp.Key;
        for (int i = 0; i < lstSkillPlayerAll.Count; i++)
        {
          var userSkill = GetUserSkill(lstSkillPlayerAll[i].SkillId, worldMapId);
          if (userSkill == null)
          {
            CreateUserSkill(lstSkillPlayerAll[i], worldMapId);
          }
        }
        var worldMapType = GetWorldMapPlayerSkillType(worldMapId);
        var lstSkill = GetSkillListByWorldMapSkillType(worldMapType);
        for (int i = 0; i < lstSkill.Count; i++)
        {
          var userSkill = GetUserSkill(lstSkill[i].SkillId, worldMapId);
          if (userSkill == null)
          {
            CreateUserSkill(lstSkill[i], worldMapId);
          }
        }
      }
      // "Player_Unique" skills live once, under world map 0: a missing one is created there, and
      // one found under any other map is moved to 0 and saved.
      var lstSkillPlayerUnique = GetSkillListByWorldMapSkillType("Player_Unique");
      foreach (var skill in lstSkillPlayerUnique)
      {
        // Searches all user skills regardless of map, so a unique skill stored under a non-zero
        // map is found here and then moved.
        var userSkill = UserSkillDictionary.Values.Where(x => x.SkillId == skill.SkillId).FirstOrDefault();
        if (userSkill == null)
        {
          userSkill = CreateUserSkill(skill, 0);
        }
        if (userSkill.WorldMapId > 0)
        {
          userSkill.WorldMapId = 0;
          UserSkillDao.Save(userSkill);
        }
      }
      // These four cached references are read after the creation loops above, so they resolve even
      // when the skills were only just created.
      CoinTap = GetUserSkill(101, 0); //坐地自然財
      StockTradingLicense = GetUserSkill(102, 0);
      ArtifactTradingLicense = GetUserSkill(103, 0);
      BondTradingLicense = GetUserSkill(104, 0);

      // Skills shown at the "Index" location are kept under world map 3 and "Bank" skills under
      // world map 5, created when missing, just as the per-map loops do.
      var lstSkillIndex = GetSkillListByDisplayLocation("Index");
      for (int i = 0; i < lstSkillIndex.Count; i++)
      {
        var userSkill = GetUserSkill(lstSkillIndex[i].SkillId, 3);
        if (userSkill == null)
        {
          CreateUserSkill(lstSkillIndex[i], 3);
        }
      }

      var lstSkillBank = GetSkillListByDisplayLocation("Bank");
      for (int i = 0; i < lstSkillBank.Count; i++)
      {
        var userSkill = GetUserSkill(lstSkillBank[i].SkillId, 5);
        if (userSkill == null)
        {
          CreateUserSkill(lstSkillBank[i], 5);
        }
      }
    }
    public UserSkill CreateUserSkill(Skill skill, int worldMapId)
    {
      // Skills 101 and 126 start at level 1; every other skill starts at level 0, the level
      // UpgradeUserSkill treats as not yet unlocked.
      var userSkill = new UserSkill
      {
        SkillId = skill.SkillId,
        Level = skill.SkillId == 101 || skill.SkillId == 126 ? 1 : 0,
        ActionType = "Idle",
        ActionRemainTime = 0,
        WorldMapId = worldMapId,
      };
      // The record is persisted before it is indexed, because UserSkillDictionary is keyed by
      // UserSkillId, which is read only after Create.
      UserSkillDao.Create(userSkill);
      // Skill must be attached before the lock checks, which read Skill.SkillType, RequireSkillId
      // and RequireSkillLevel.
      userSkill.Skill = skill;

      // Lock state is computed against skills that already exist, so a required skill created
      // later is not yet seen; UpdateAllSkills recomputes every lock.
      UpdateSkillInfo(userSkill);
      if (userSkill.Skill.SkillType == "Player_Unique")
      {
        UpdateUniqueUserSkillLocked(userSkill);
      }
      else
      {
        UpdateUserSkillLocked(userSkill);
      }
      // The per-map inner dictionary is created the first time that map gets a skill.
      if (!WorldUserSkillDictionary.ContainsKey(userSkill.WorldMapId))
      {
        WorldUserSkillDictionary[userSkill.WorldMapId] = new Dictionary<int, UserSkill>();
      }
      WorldUserSkillDictionary[userSkill.WorldMapId][skill.SkillId] = userSkill;
      UserSkillDictionary[userSkill.UserSkillId] = userSkill;

      return userSkill;
    }
    public void UpgradeUserSkill(UserSkill userSkill, int step = 1)
    {
      // srcLevel keeps the pre-upgrade level so that a first upgrade from 0 can push the unlock
      // news further down.
      var srcLevel = userSkill.Level;
      var remainStep = step;

      // With step 1 the next level's cost must be affordable, and it is spent before any change;
      // if it can't be paid the method returns and nothing changes.
      if (remainStep == 1)
      {
        if (!CanSpendCurrency(userSkill.NextSkillUpgrade.CurrencyType, userSkill.NextSkillUpgrade.CurrencyCost))
        {
          return;
        }
        SpendCurrency(userSkill.NextSkillUpgrade.CurrencyType, userSkill.NextSkillUpgrade.CurrencyCost);
      }
      if (remainStep > 0)
      {
        // UpdateSkillInfo runs before Level is raised and gets the step as offset, so it already
        // points at the new level; e.g. level 2 with step 1 loads upgrades for levels 3 and 4,
        // then Level becomes 3.
        UpdateSkillInfo(userSkill, remainStep);
        userSkill.Level += remainStep;
        UserSkillDao.Save(userSkill);

        // Two kinds of dependents are rechecked: unique skills under map 0 that require this
        // skill, by the any-map rule, and skills in this skill's own map that require it, by the
        // same-map rule.
        var lstUserSkillDepend = UserSkillDictionary.Values.Where(x => x.WorldMapId == 0 && x.Skill.RequireSkillId == userSkill.SkillId);
        foreach (var userSkillDepend in lstUserSkillDepend)
        {
          UpdateUniqueUserSkillLocked(userSkillDepend);
        }
        var lstUserSkillDependOther = GetUserSkillDictionary(userSkill.WorldMapId).Values.Where(x => x.Skill.RequireSkillId == userSkill.SkillId);
        foreach (var userSkillDepend in lstUserSkillDependOther)
        {
          UpdateUserSkillLocked(userSkillDepend);
        }
        if (srcLevel == 0)
        {
          PushNews("UnlockPlayerSkill");
        }
        // Skills 102, 103 and 104 report to their own license tasks; all other skills report the
        // generic upgrade task keyed by skill id. Each report passes the new level.
        if (userSkill.SkillId == 102)
        {
          TaskFulfill(TaskId.UpgradeStockLicense, 0, userSkill.Level);
        }
        else if (userSkill.SkillId == 104)
        {
          TaskFulfill(TaskId.UpgradeBondLicense, 0, userSkill.Level);
        }
        else if (userSkill.SkillId == 103)
        {
          TaskFulfill(TaskId.UpgradeArtifactLicense, 0, userSkill.Level);
        }
        else
        {
          TaskFulfill(TaskId.UpgradePlayerSkill, userSkill.SkillId, userSkill.Level);
        }
      }
      // This runs even when step is 0 or less, so calling with step 0 on skill 101 only refreshes
      // the tap investor and the coin values.
      if (userSkill.SkillId == 101)
      {
        ResetUserInvestorTapId(0);
        UpdateCurrentEarnCoin();
      }
    }
    private long GetStepUpgradeUserSkillCost(UserSkill userSkill, int step, int levelOffset = 0)
    {
      // Sums costs of the levels after the current one (plus levelOffset) up to step levels ahead;
      // e.g. level 3, step 2 adds the costs of levels 4 and 5.
      var lstSkillUpgrade = SkillUpgradeList.Where(x => x.SkillId == userSkill.SkillId && x.Level > userSkill.Level + levelOffset && x.Level <= userSkill.Level + levelOffset + step);
      return lstSkillUpgrade.Sum(x => x.CurrencyCost);
    }
    private void UpdateSkillInfo(UserSkill userSkill, int levelOffset = 0)
    {
      // Current and next upgrade rows are looked up by level; levelOffset lets a caller read the
      // rows of a level not yet stored in Level.
      userSkill.CurrentSkillUpgrade = GetSkillUpgrade(userSkill.SkillId, userSkill.Level + levelOffset);
      userSkill.NextSkillUpgrade = GetSkillUpgrade(userSkill.SkillId, userSkill.Level + 1 + levelOffset);
    }
    private void UpdateUserSkillLocked(UserSkill userSkill)
    {
      var requireUserSkill = GetUserSkill(userSkill.Skill.RequireSkillId, userSkill.WorldMapId);
      // Same-map rule: the skill is locked only when its required skill exists in the same world
      // map and is below the required level; a missing requirement leaves it unlocked.
      userSkill.Locked = requireUserSkill != null && requireUserSkill.Level < userSkill.Skill.RequireSkillLevel;
      CheckUnlockUserSkillTask(userSkill);
    }
    private void UpdateUniqueUserSkillLocked(UserSkill userSkill)
    {
      // Any-map rule: one world map where the required skill has reached the required level is
      // enough to unlock.
      var locked = true;
      foreach (var worldMapId in WorldMapDictionary.Keys)
      {
        var requireUserSkill = GetUserSkill(userSkill.Skill.RequireSkillId, worldMapId);
        if (requireUserSkill != null && requireUserSkill.Level >= userSkill.Skill.RequireSkillLevel)
        {
          locked = false;
          break;
        }
      }
      // A skill with RequireSkillId 0 has no requirement and is never locked, whatever the loop
      // found.
      userSkill.Locked = locked && userSkill.Skill.RequireSkillId != 0;
      CheckUnlockUserSkillTask(userSkill);
    }
    /// <summary>
    /// This fires on every recheck of an unlocked skill, not only on the transition to unlocked.
    /// TaskFulfill therefore has to tolerate repeated calls.
    /// </summary>
    private void CheckUnlockUserSkillTask(UserSkill userSkill)
    {
      // Reports progress 1 for this skill's unlock task whenever the skill is found unlocked.
      if (!userSkill.Locked)
      {
        TaskFulfill(TaskId.UnlockPlayerSkill, userSkill.SkillId, 1);
      }
    }
    public void ActivePlayerSkill(UserSkill userSkill)
    {
      // 啟動技能
      if (userSkill == null)
      {
        return;
      }

      // Skill 101 is a tap, not a timed skill: it needs the player to be Idle, never changes the
      // skill's ActionType, and pops the coin value last computed by UpdateCurrentEarnCoin.
      if (userSkill.SkillId == 101) //坐地自然財
      {
        if (UserPlayer.ActionType != "Idle")
        {
          return;
        }
        UserPlayer.WalkUpFlag = true;
        UserPlayer.PopEarnCoin = _currentCoinTap;
        UpdateAchievementAmount("TapCount", 1);
        TaskFulfill(TaskId.GetBossTap, 0, 1);
        // The private counter counts every tap; the player's TapCountPerSecond is only raised from
        // 0 to 1 here.
        _tapCountPerSecond++;
        if (UserPlayer.TapCountPerSecond == 0)
        {
          UserPlayer.TapCountPerSecond = 1; //啟動 +1 CPS 特效
        }
      }
      else if (userSkill.SkillId == 113 || userSkill.SkillId == 114) //加快進度
      {
        // Skills 113 and 114 act at once: they grant progress and go straight to Cooldown without
        // any Active period.
        userSkill.LastUpdateTime = CurrentGameTime;
        userSkill.ActionType = "Active";

        // Amount is read as a percent of the reward threshold; e.g. Amount 25 with
        // RewardGemTapCount 200 adds 50.
        var pct = userSkill.CurrentSkillUpgrade.Amount / 100f;

        if (userSkill.SkillId == 114) //代幣進度
        {
          var addInt = (int)(UserData.RewardTokenTapCount * pct);
          UserData.CurrentTokenTapCount += addInt;
          // Progress is capped at the threshold; e.g. 180 plus 50 is stored as 200. The trigger
          // below still gets the uncapped 50.
          if (UserData.CurrentTokenTapCount > UserData.RewardTokenTapCount)
          {
            UserData.CurrentTokenTapCount = UserData.RewardTokenTapCount;
          }
          UserPlayer.TriggerTapTokenProgressGain = addInt;
        }
        else if (userSkill.SkillId == 113) //寶石進度
        {
          var addInt = (int)(UserData.RewardGemTapCount * pct);
          UserData.CurrentGemTapCount += addInt;
          if (UserData.CurrentGemTapCount > UserData.RewardGemTapCount)
          {
            UserData.CurrentGemTapCount = UserData.RewardGemTapCount;
          }
          UserPlayer.TriggerTapGemProgressGain = addInt;
        }

        userSkill.ActionRemainTime = userSkill.CurrentSkillUpgrade.CooldownTime;
        userSkill.ActionType = "Cooldown";
        UserSkillDao.Save(userSkill);

        SoundManager.Play("sfx_gem_explosion");
      }
      else
      {
        // Timed skills run for Duration; UpdatePlayerSkill turns them into Cooldown once
        // ActionRemainTime is no longer above 0.
        userSkill.LastUpdateTime = CurrentGameTime;
        userSkill.ActionRemainTime = userSkill.CurrentSkillUpgrade.Duration;
        userSkill.ActionType = "Active";
        UserSkillDao.Save(userSkill);

        if (userSkill.SkillId == 105) //卡晶時刻
        {
          CheckFinishTutorial("KatchingMomentButton");
          UpdateAchievementAmount("KatchingMomentCount", 1);
        }
        else if (userSkill.SkillId == KingArthurRewardTraderId)
        {
          UserPlayer.TriggerBuff = true;
        }
        else if (userSkill.SkillId == 108)
        {
          var lstUserTraderSpot = GetUserTraderSpotList();
          foreach (var userTraderSpot in lstUserTraderSpot)
          {
            userTraderSpot.TriggerBuff = true;
          }
        }
        else if (userSkill.SkillId == 109) //學習分享
        {
          var addCoin = (int)userSkill.CurrentSkillUpgrade.Amount;
          EarnCoin(addCoin, true);
          UserPlayer.TriggerMassiveCoin = addCoin;
          UpdateAchievementAmount("LearnAndShareCount", 1);
        }
        else if (userSkill.SkillId == 110) //領袖啟發
        {
          var lstUserTraderSpot = GetUserTraderSpotList();
          foreach (var userTraderSpot in lstUserTraderSpot)
          {
            userTraderSpot.TriggerBuff = true;
          }
          UpdateAchievementAmount("InspirationalLeadershipCount", 1);
        }
        else if (userSkill.SkillId == 111) //榮譽之手
        {
          // Amount above 10 pins the holding interval at 0.1; otherwise the interval is 1 divided
          // by Amount.
          if (userSkill.CurrentSkillUpgrade.Amount > 10)
          {
            userSkill.HoldingCoolDownTime = 0.1f;
          }
          else
          {
            userSkill.HoldingCoolDownTime = 1 / userSkill.CurrentSkillUpgrade.Amount;
          }

          userSkill.HoldingCoolDownRemainTime = 0;
          userSkill.HoldingLastUpdateTime = CurrentGameTime;
          UpdateAchievementAmount("HoldingHonorCount", 1);
        }
        // ActiveSkillId and the coin values are refreshed for every timed skill, whether or not a
        // branch above matched.
        UserPlayer.ActiveSkillId = userSkill.SkillId;
        UpdateCurrentEarnCoin();
      }
      // Every activation that gets this far reports usage; only a non-101 skill marks the active
      // investor as having used a skill.
      TaskFulfill(TaskId.UsePlayerSkill, userSkill.SkillId, 1);
      if (userSkill.SkillId != 101) {
        var userInvestor = GetActiveInvestor();
        if (userInvestor != null) {
          userInvestor.UsedSkill = true;
        }
      }
    }
    public void UpdatePlayerSkill(UserSkill userSkill)
    {
      // The shared lock keeps this tick and RefreshAllPlayerSkill from changing the same skills at
      // the same time.
      lock (_playerSkillLock)
      {
        if (userSkill.ActionRemainTime > 0)
        {
          // While skill 106 is Active in the map being shown, each tick sets the pop amount; the
          // same skill in another map pops nothing.
          if (userSkill.SkillId == 106 && userSkill.ActionType == "Active" && userSkill.WorldMapId == GetCurrentWorldMapId())
          {
            var addInt = (int)userSkill.CurrentSkillUpgrade.Amount;
            UserPlayer.PopEarnCoin = addInt;
          }
        }
        else
        {
          // No time remaining is read by ActionType: Active moves to Cooldown, Cooldown moves to
          // Idle, and Idle is only saved again.
          if (userSkill.ActionType == "Active")
          {
            if (userSkill.SkillId == 105) //卡晶時刻
            {
              // Skill 105 pays out when its active period ends, scaled by KatchingMomentBuff.
              var addCoin = (int)(userSkill.CurrentSkillUpgrade.Amount * KatchingMomentBuff);

              EarnCoin(addCoin, true);
              UserPlayer.TriggerMassiveCoin = addCoin;
            }
            userSkill.ActionRemainTime = userSkill.CurrentSkillUpgrade.CooldownTime;

            // lag is 1 plus the summed reductions, which are expected to be negative; e.g.
            // reductions totalling -0.5 give lag 0.5, and a cooldown of 30 becomes 15.
            var lag = PlayerSkillTimeReduceAmount;
            if (HasPlayerCustomSkill(304))
            {
              lag += GetPlayerCustomSkillAmount(304);
            }
            lag++;
            // A sum below 0 is floored at 1% of the cooldown; a lag of 1 or more leaves the
            // cooldown unchanged.
            if (lag < 0)
            {
              userSkill.ActionRemainTime = (int)Math.Ceiling(userSkill.ActionRemainTime * 0.01f);
            }
            else if (lag < 1)
            {
              userSkill.ActionRemainTime = (int)Math.Ceiling(userSkill.ActionRemainTime * lag);
            }

            userSkill.ActionType = "Cooldown";
            UpdateCurrentEarnCoin();
          }
          else if (userSkill.ActionType == "Cooldown")
          {
            userSkill.ActionType = "Idle";
          }
          UserSkillDao.Save(userSkill);
        }
      }
    }
    public void RefreshAllPlayerSkill()
    {
      lock (_playerSkillLock)
      {
        // Every map-0 skill is forced to Idle with no remaining time; the unique-skill pass below
        // does the same for each unique skill found under map 0.
        var dctUserSkill = GetUserSkillDictionary(0);
        foreach (var kvp in dctUserSkill)
        {
          kvp.Value.ActionType = "Idle";
          kvp.Value.ActionRemainTime = 0;
          UserSkillDao.Save(kvp.Value);
        }

        var lstSkillPlayerUnique = GetSkillListByWorldMapSkillType("Player_Unique");
        foreach (var skill in lstSkillPlayerUnique)
        {
          var userSkill = GetUserSkill(skill.SkillId, 0);
          if (userSkill != null)
          {
            userSkill.ActionType = "Idle";
            userSkill.ActionRemainTime = 0;
            UserSkillDao.Save(userSkill);
          }
        }
        UpdateCurrentEarnCoin();
      }
    }

    [Preload]
    public List<TraderSkill> TraderSkillList
    {
      get
      {
        // Loaded from the DAO on first access and kept for the life of the service.
        if (_TraderSkillList == null)
        {
          _TraderSkillList = TraderSkillDao.GetAll().ToList();
        }
        return _TraderSkillList;
      }
    }
    public void UpdateTraderSkill(UserTrader userTrader)
    {
      // A trader with no TraderSkill row gets null, and then no Skill lookup is made.
      userTrader.TraderSkill = TraderSkillList.FirstOrDefault(x => x.TraderId == userTrader.TraderId);
      if (userTrader.TraderSkill != null)
      {
        userTrader.TraderSkill.Skill = GetSkill(userTrader.TraderSkill.SkillId);
      }
    }
    public void UpdateCurrentEarnCoin()
    {
      // Nothing is computed before InitUpdatePlayerSkill has set CoinTap.
      if (CoinTap == null)
      {
        return;
      }
      var coinTapAddAmount = GetUserBuffAmount("MajorTrade");
      
      // Tap value = CoinTap amount × (CoinTapBuff + "MajorTrade" buff); e.g. 10 × (1 + 0.5) = 15.
      _currentCoinTap = (int)(CoinTap.CurrentSkillUpgrade.Amount * (CoinTapBuff + coinTapAddAmount));
      var coinHold = GetUserSkill(111, 0); //榮譽之手
      if (coinHold != null)
      {
        // Skill 111 while Active: Amount above 10 makes the hold value tap value × Amount / 10,
        // e.g. 15 × 20 / 10 = 30; otherwise hold equals tap.
        if (coinHold.ActionType == "Active" && coinHold.ActionRemainTime > 0)
        {
          if (coinHold.CurrentSkillUpgrade.Amount > 10)
          {
            _currentCoinHold = (int)((CoinTap.CurrentSkillUpgrade.Amount * (CoinTapBuff + coinTapAddAmount)) * coinHold.CurrentSkillUpgrade.Amount / 10);
          }
          else
          {
            _currentCoinHold = _currentCoinTap;
          }
        }
      }
      // An active "CoinHold" buff is checked last and overrides the skill 111 result. If neither
      // applies, _currentCoinHold keeps its previous value.
      var coinHoldBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "CoinHold" && x.RemainTime > 0);
      if (coinHoldBuff != null)
      {
        _currentCoinHold = (int)((CoinTap.CurrentSkillUpgrade.Amount * (CoinTapBuff + coinTapAddAmount)) * coinHoldBuff.Amount / 10);
      }
    }
    public float GetGroupFrenzyChanceAmount()
    {
      // Base group chance plus the amounts from custom skill 303 and decoration skill 401, each
      // added only when owned.
      var ret = GrpFrenzyChanceAddAmount;
      if (HasPlayerCustomSkill(303))
      {
        ret += GetPlayerCustomSkillAmount(303);
      }
      if (HasDecorationSkill(401))
      {
        ret += GetDecorationSkillAmount(401);
      }

      return ret;
    }
    public float GetGroupTraderJailTimeReduceSkillAmount()
    {
      // Same sum pattern: base jail reduction plus custom skill 307 and decoration skill 403.
      var ret = GrpTraderJailTimeReduce;
      if (HasPlayerCustomSkill(307))
      {
        ret += GetPlayerCustomSkillAmount(307);
      }
      if (HasDecorationSkill(403))
      {
        ret += GetDecorationSkillAmount(403);
      }
      return ret;
    }

    public string GetWorldMapPlayerSkillType(int worldMapId = 0)
    {
      // 0 stands for the current world map.
      if (worldMapId == 0)
      {
        worldMapId = GetCurrentWorldMapId();
      }
      var worldMap = GetWorldMap(worldMapId);
      if (worldMap != null)
      {
        return string.Format("Player_{0}", worldMap.Location);
      }
      // An unknown map gives an empty type, and a skill lookup by that type finds nothing.
      return String.Empty;
    }
    public bool IsUserSkillActive(int skillId)
    {
      var skill = GetUserSkill(skillId);
      // Active only while time remains, so a skill that has expired but hasn't been ticked into
      // Cooldown yet counts as inactive.
      return skill != null && skill.ActionType == "Active" && skill.ActionRemainTime > 0;
    }
    public int GetUserSkillActionRemainTime(int skillId)
    {
      var skill = GetUserSkill(skillId);
      return (skill != null && skill.ActionType == "Active") ? skill.ActionRemainTime : 0;
    }
    public bool IsKatchingReady()
    {
      var skill = GetUserSkill(105); //卡晶時刻
      // Ready means Idle with an upgrade row loaded for the current level.
      return skill != null && skill.CurrentSkillUpgrade != null && skill.ActionType == "Idle";
    }
    public void UpdateAllSkills()
    {
      foreach (var userSkill in UserSkillDictionary.Values)
      {
        // Re-derives every skill's lock with the rule that CreateUserSkill picked for its type.
        if (userSkill != null)
        {
          if (userSkill.Skill.SkillType == "Player_Unique")
          {
            UpdateUniqueUserSkillLocked(userSkill);
          }
          else
          {
            UpdateUserSkillLocked(userSkill);
          }
        }
      }
    }
    [Preload]
    public List<StoreProduct> StoreProductList
    {
      get
      {
        if (_StoreProductList == null)
        {
          // Sorted by Sequence, so the lookups below return the lowest-Sequence product when
          // several match.
          _StoreProductList = StoreProductDao.GetAll().OrderBy(x => x.Sequence).ToList();
        }
        return _StoreProductList;
      }
    }
    public StoreProduct GetStoreProduct(int storeProductId)
    {
      return StoreProductList.FirstOrDefault(x => x.StoreProductId == storeProductId);
    }
    public StoreProduct GetStoreProductByProductType(string productType)
    {
      return StoreProductList.FirstOrDefault(x => x.ProductType == productType);
    }
    public StoreProduct GetStoreProductByProductId(string productId)
    {
      // First, unlike the two lookups above, throws InvalidOperationException when no product has
      // this Sku.
      return StoreProductList.First(x => x.Sku == productId);
    }
    [Preload]
    public List<StoreProductBundle> StoreProductBundleList
    {
      get
      {
        if (_StoreProductBundleList == null)
        {
          _StoreProductBundleList = StoreProductBundleDao.GetAll().ToList();
        }
        return _StoreProductBundleList;
      }
    }
    public List<StoreProductBundle> GetStoreProductBundleList(int storeProductId)
    {
      return StoreProductBundleList.Where(x => x.StoreProductId == storeProductId).ToList();
    }

    [Preload]
    public List<UserStoreProductBundle> UserStoreProductBundleList
    {
      get
      {
        // On the first load each bundle record gets its StoreProduct attached by id.
        if (_UserStoreProductBundleList == null)
        {
          _UserStoreProductBundleList = UserStoreProductBundleDao.GetAll().ToList();
          foreach (var userStoreProductBundle in _UserStoreProductBundleList)
          {
            userStoreProductBundle.StoreProduct = GetStoreProduct(userStoreProductBundle.StoreProductId);
          }
        }
        return _UserStoreProductBundleList;
      }
    }
    public void InitAddAllUserStoreProductBundle()
    {
      // Each non-consumable product without a user record gets one, unpurchased, with its full
      // BundleDuration; existing records are left alone, so repeated calls add nothing.
      var nonConsumeStoreProductList = StoreProductList.Where(x => x.IsNonConsumable());
      foreach (var storeProduct in nonConsumeStoreProductList)
      {
        if (!UserStoreProductBundleList.Any(x => x.StoreProductId == storeProduct.StoreProductId))
        {
          var userStoreProductBundle = new UserStoreProductBundle
          {
            StoreProductId = storeProduct.StoreProductId,
            Purchased = false,
            RemainTime = storeProduct.BundleDuration
          };
          UserStoreProductBundleDao.Create(userStoreProductBundle);
          // Added to the cached list as well, so later lookups in this session see the new record.
          UserStoreProductBundleList.Add(userStoreProductBundle);
          userStoreProductBundle.StoreProduct = GetStoreProduct(userStoreProductBundle.StoreProductId);
        }
      }
    }
    public void InitStartBundleOrEventBundle(int eventId)
    {
      // The sequence starts at the configured first starter bundle, but only for a user who has
      // neither a current bundle nor a final type yet.
      if(UserData.CurrentBundleId == 0 && UserData.StartBundleFinalType == 0)
      {
        UserData.CurrentBundleId = GeneralConfig.FirstStarterBundle;
      } 
      else if(UserData.CurrentBundleId > 0)
      {
        var userStoreProductBundle = GetUserStoreProductBundle(UserData.CurrentBundleId);        
        if(userStoreProductBundle != null)
        {
          var startBundleSeq = StartBundleSeqDictionary.ContainsKey(UserData.CurrentBundleId) ? StartBundleSeqDictionary[UserData.CurrentBundleId] : null;
          if(startBundleSeq != null ){
            // Inside a start sequence, a purchase leads to NextBuyId and an expired, unbought
            // bundle leads to NextNotBuyId. When that id is 0 the sequence ends: its final type is
            // recorded and the matching event product becomes current, or 0 when the event has
            // none.
            if(userStoreProductBundle.Purchased){
              if(startBundleSeq.NextBuyId > 0){
                UserData.CurrentBundleId = startBundleSeq.NextBuyId;
              } else {
                UserData.StartBundleFinalType = startBundleSeq.BoughtType;
                UserData.CurrentBundleId = EventStoreProductDictionary.ContainsKey(eventId) ? EventStoreProductDictionary[eventId].GetStoreProductIdByType(UserData.StartBundleFinalType) : 0;
              }
            } else if(userStoreProductBundle.RemainTime <= 0){
              if(startBundleSeq.NextNotBuyId > 0){
                UserData.CurrentBundleId = startBundleSeq.NextNotBuyId;
              } else {
                UserData.StartBundleFinalType = startBundleSeq.NotBoughtType;
                UserData.CurrentBundleId = EventStoreProductDictionary.ContainsKey(eventId) ? EventStoreProductDictionary[eventId].GetStoreProductIdByType(UserData.StartBundleFinalType) : 0;
              }
            }
          } else if(UserData.StartBundleFinalType > 0){
            
            // A bundle outside the start sequence with a final type set: once it is bought or
            // expired, the final-type event bundle is offered with a fresh duration, or the
            // current id is cleared when that bundle is missing or already bought.
            var finalBundleId = EventStoreProductDictionary.ContainsKey(eventId) ? EventStoreProductDictionary[eventId].GetStoreProductIdByType(UserData.StartBundleFinalType) : 0;
            var finalUserStoreProductBundle = GetUserStoreProductBundle(finalBundleId);
            if (userStoreProductBundle.Purchased || userStoreProductBundle.RemainTime <= 0)
            {
              // Comparing against the final bundle itself stops a finished final bundle from being
              // reset and offered again.
              if(userStoreProductBundle != finalUserStoreProductBundle)
              {
                if(finalUserStoreProductBundle == null || finalUserStoreProductBundle.Purchased)
                  {
                    UserData.CurrentBundleId = 0;
                  } else
                  {
                    UserData.CurrentBundleId = finalUserStoreProductBundle.StoreProductId;
                    finalUserStoreProductBundle.RemainTime = finalUserStoreProductBundle.StoreProduct.BundleDuration;
                    UserStoreProductBundleDao.Save(finalUserStoreProductBundle);
                  }
              }
            }
          }
        }
      } else if(UserData.StartBundleFinalType > 0){
        // With no current bundle but a final type set, the event's final bundle is re-offered with
        // a full duration if it exists and isn't bought yet.
        var finalBundleId = EventStoreProductDictionary.ContainsKey(eventId) ? EventStoreProductDictionary[eventId].GetStoreProductIdByType(UserData.StartBundleFinalType) : 0;
        var finalUserStoreProductBundle = GetUserStoreProductBundle(finalBundleId);
        if(finalUserStoreProductBundle != null && !finalUserStoreProductBundle.Purchased){
          UserData.CurrentBundleId = finalUserStoreProductBundle.StoreProductId;
          finalUserStoreProductBundle.RemainTime = finalUserStoreProductBundle.StoreProduct.BundleDuration;
          UserStoreProductBundleDao.Save(finalUserStoreProductBundle);
        }

      } 
      // UserData is saved on every call, whichever branch ran.
      UserDataDao.Save(UserData);
    }

    public UserStoreProductBundle GetUserStoreProductBundle(int storeProductId)
    {
      return UserStoreProductBundleList.FirstOrDefault(x => x.StoreProductId == storeProductId);
    }
    public void EarnUserStoreProductBundle(int storeProductId, bool nonConsumerOnly = false)
    {
      var userStoreProductBundle = GetUserStoreProductBundle(storeProductId);
      // The Purchased flag makes this a one-time grant, and it is saved before the contents are
      // handed out.
      if (!userStoreProductBundle.Purchased)
      {
        userStoreProductBundle.Purchased = true;
        UserStoreProductBundleDao.Save(userStoreProductBundle);

        var lstStoreProductBundle = GetStoreProductBundleList(storeProductId);
        foreach (var storeProductBundle in lstStoreProductBundle)
        {
          // With nonConsumerOnly, currency entries fail their branch and fall through to the
          // TraderId and DecorationId checks, so only trader and decoration contents are granted.
          if (storeProductBundle.CurrencyType == "Coin" && !nonConsumerOnly)
          {
            EarnCoin(storeProductBundle.Amount);
          }
          else if (storeProductBundle.CurrencyType == "Learning" && !nonConsumerOnly)
          {
            EarnLearning(storeProductBundle.Amount);
          }
          else if (storeProductBundle.CurrencyType == "Gem" && !nonConsumerOnly)
          {
            EarnGem(storeProductBundle.Amount);
          }
          else if (storeProductBundle.CurrencyType == "Token" && !nonConsumerOnly)
          {
            EarnToken(storeProductBundle.Amount);
          }
          else if (storeProductBundle.CurrencyType == "Key" && !nonConsumerOnly)
          {
            EarnKey((int)storeProductBundle.Amount);
          }
          else if (storeProductBundle.TraderId > 0)
          {
            var userTrader = GetUserTraderByTraderId(storeProductBundle.TraderId);
            // The trader is created only when a user trader record exists and isn't owned yet.
            if (userTrader != null && !userTrader.IsOwned)
            {
              CreateUserTrader(GetTrader(storeProductBundle.TraderId));
            }
          }
          else if (storeProductBundle.DecorationId > 0)
          {
            var userDecoration = GetUserDecoration(storeProductBundle.DecorationId);
            // Assignment happens only when GainDecorationById returns false for an existing
            // decoration.
            if (userDecoration != null && !GainDecorationById(storeProductBundle.DecorationId))
            {
              var userDecorationType = GetUserDecorationType(userDecoration.Decoration.DecorationType);
              AssignUserDecoration(userDecoration, userDecorationType);
            }
          }
        }
      }
    }
    public void EarnUserStoreProductConsumableBundle(int storeProductId) {
      var userStoreProductBundle = GetUserStoreProductBundle(storeProductId);       
      var lstStoreProductBundle = GetStoreProductBundleList(storeProductId);
      // Consumable grants have no Purchased check, so each call pays out the currency contents
      // again; trader and decoration entries are ignored here.
      foreach (var storeProductBundle in lstStoreProductBundle)
      {
        if (storeProductBundle.CurrencyType == "Coin")
        {
          EarnCoin(storeProductBundle.Amount);
        }
        else if (storeProductBundle.CurrencyType == "Learning")
        {
          EarnLearning(storeProductBundle.Amount);
        }
        else if (storeProductBundle.CurrencyType == "Gem")
        {
          EarnGem(storeProductBundle.Amount);
        }
        else if (storeProductBundle.CurrencyType == "Token")
        {
          EarnToken(storeProductBundle.Amount);
        }
        else if (storeProductBundle.CurrencyType == "Key")
        {
          EarnKey((int)storeProductBundle.Amount);
        }
      }
    }
  }
}
