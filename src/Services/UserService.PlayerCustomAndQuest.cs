/*
 * Keeps the player's cosmetic items and quests in memory, loading them from the DAO layer and
 * keeping those records in step with the catalog. The PlayerCustomDictionary getter loads the
 * catalog and, as a side effect, fills the per-type, per-gender id lists and the default-item
 * lists. InitAddAllUserPlayerCustom then creates any missing user records, builds the coin and
 * achievement unlock tables and equips default items. Claim, buy, gain and equip paths all change
 * the same UserPlayerCustom records, and they keep WearedDictionary and the per-skill totals in
 * line. InitAndAddQuest matches stored quests and tasks against the configured quests, sorts each
 * quest by its state and ends by unlocking any locked quest whose conditions are met.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Models;

namespace IXNETEC.Services
{
    public partial class UserService
	{
       
        #region PlayerCustom

        public PlayerCustom GetPlayerCustom(int playerCustomId)
        {
            // Returns null for an id the catalog does not know. Reading this also builds the
            // catalog the first time.
            return !PlayerCustomDictionary.ContainsKey(playerCustomId) ? null : PlayerCustomDictionary[playerCustomId];
        }

        [Preload]
        private Dictionary<int, PlayerCustom> PlayerCustomDictionary
        {
            get
            {
                // Builds once, on first read. Besides filling this dictionary, it fills
                // PlayerCustomTypeToGenderDictionary and DefaultPlayerCustom, so code that reads
                // those two directly relies on this getter having run first.
                if (_playerCustomDictionary == null)
                {
                    _playerCustomDictionary = new Dictionary<int, PlayerCustom>();
                    var playerCustoms = PlayerCustomDao.GetAll();
                    foreach (var pc in playerCustoms)
                    {
                        // If two records share an id, the later one replaces the earlier in this
                        // dictionary.
                        _playerCustomDictionary[pc.PlayerCustomId] = pc;
                        if (!PlayerCustomTypeToGenderDictionary.ContainsKey(pc.Type))
                        {
                            PlayerCustomTypeToGenderDictionary[pc.Type] = new Dictionary<string, List<int>>();
                        }
                        if (!DefaultPlayerCustom.ContainsKey(pc.Type))
                        {
                            DefaultPlayerCustom[pc.Type] = new Dictionary<string, List<int>>();
                        }
                        // Pass 0 handles "Male" and pass 1 handles "Female". An item that suits
                        // both genders is added to both lists.
                        for (var i = 0; i < 2; i++)
                        {
                            var gender = i == 0 ? "Male" : "Female";
                            if ((i == 0 && pc.ForMale()) || (i == 1 && pc.ForFemale()))
                            {
                                if (!PlayerCustomTypeToGenderDictionary[pc.Type].ContainsKey(gender))
                                {
                                    PlayerCustomTypeToGenderDictionary[pc.Type][gender] = new List<int>();
                                }
                                PlayerCustomTypeToGenderDictionary[pc.Type][gender].Add(pc.PlayerCustomId);
                                // Ids below DefaultPlayerCustomIdBelow are defaults. For example,
                                // with a threshold of 10, id 3 is a default and id 12 is not.
                                // InitAddAllUserPlayerCustom marks defaults as owned, and
                                // InitDefaultWear equips the first default per type and gender.
                                if (pc.PlayerCustomId < DefaultPlayerCustomIdBelow)
                                {
                                    if (!DefaultPlayerCustom[pc.Type].ContainsKey(gender))
                                    {
                                        DefaultPlayerCustom[pc.Type][gender] = new List<int>();
                                    }
                                    DefaultPlayerCustom[pc.Type][gender].Add(pc.PlayerCustomId);
                                }
                            }
                        }
                        // The skill is looked up once here and stored on the item. A SkillId of
                        // zero or less means the item has no skill.
                        pc.PlayerCustomSkill = pc.SkillId > 0 ? GetSkill(pc.SkillId) : null;
                    }
                }
                return _playerCustomDictionary;
            }
        }

        /// <summary>
        /// Maps type to gender to a list of default ids. It is created empty here and only the
        /// PlayerCustomDictionary getter fills it.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<int>>> DefaultPlayerCustom =>
            _defaultPlayerCustom != null
                ? _defaultPlayerCustom
                : (_defaultPlayerCustom = new Dictionary<string, Dictionary<string, List<int>>>());
        #endregion

        #region UserPlayerCustomDictionary
          
        [Preload]
        private Dictionary<int, UserPlayerCustom> UserPlayerCustomDictionary
        {
            get
            {
                // Keyed by PlayerCustomId, so each catalog item has at most one user record.
                if (_userPlayerCustomDictionary == null)
                {
                    _userPlayerCustomDictionary = new Dictionary<int, UserPlayerCustom>();
                    var userPlayerCustoms = UserPlayerCustomDao.GetAll();
                    foreach (var upc in userPlayerCustoms)
                    {
                        _userPlayerCustomDictionary[upc.PlayerCustomId] = upc;
                        // Calling GetPlayerCustom here also builds the catalog if it has not been
                        // built yet.
                        upc.PlayerCustom = GetPlayerCustom(upc.PlayerCustomId);
                        // Rebuilds the worn slots and the skill totals from the stored Wear flags.
                        // Only owned items are counted, so a stored Wear flag on an unowned item
                        // is ignored.
                        if (upc.IsOwned() && upc.Wear)
                        {
                            SetWearDictionary(upc.PlayerCustom.Type, upc.PlayerCustomId);
                        }
                    }
                }
                return _userPlayerCustomDictionary;
            }
        }

        public UserPlayerCustom GetUserPlayerCustom(int playerCustomId)
        {
            return !UserPlayerCustomDictionary.ContainsKey(playerCustomId)
                ? null
                : UserPlayerCustomDictionary[playerCustomId];
        }

        /// <summary>
        /// The order of steps matters. First the id lists are sorted, then records are created for
        /// every catalog item, then the unlock tables are built from those records, and last the
        /// defaults are equipped. Each step reads what the one before it produced.
        /// </summary>
        public void InitAddAllUserPlayerCustom()
        {
            // The keys are copied with ToList because assigning entries while enumerating the live
            // key collection would break that enumeration.
            var typeKeys = PlayerCustomTypeToGenderDictionary.Keys.ToList();
            foreach (var key in typeKeys)
            {
                var genderKeys = PlayerCustomTypeToGenderDictionary[key].Keys.ToList();
                foreach (var genderKey in genderKeys)
                {
                    // Sorts each type and gender list by the item's Sequence. That order is what
                    // GetPlayerCustomIdListByType returns and what the random pick draws from.
                    var list = PlayerCustomTypeToGenderDictionary[key][genderKey].OrderBy(x => GetPlayerCustom(x).Sequence).ToList();
                    PlayerCustomTypeToGenderDictionary[key][genderKey] = list;
                }
            }
          	
            foreach (var pair in PlayerCustomDictionary)
            {
                var upc = GetUserPlayerCustom(pair.Key);
                // An existing record is left as it is, so running this again only adds records for
                // catalog items that are new.
                if (upc != null)
                {
                    continue;
                }
                upc = new UserPlayerCustom()
                {
                    PlayerCustomId = pair.Key,
                    Owned = 0,
                    Wear = false,
                };
                // Default items start owned. All other items start with Owned set to 0 and Wear
                // set to false.
                if (upc.PlayerCustomId < DefaultPlayerCustomIdBelow)
                {
                    upc.SetOwned();
                }
                // The record is written to storage first and then cached, so the dictionary holds
                // the same object that was created.
                UserPlayerCustomDao.Create(upc);
                UserPlayerCustomDictionary[pair.Key] = upc;
                upc.PlayerCustom = pair.Value;
            }
            InitUnlockPlayerCustomQueue();
            InitDefaultWear();
        }

        /// <summary>
        /// Maps gender to a queue of ids unlocked by "Max Coin", ordered from the lowest threshold
        /// up. CheckMaxCoinUnlock takes ids from the front.
        /// </summary>
        private Dictionary<string, Queue<int>> UnlockMaxCoinPlayerCustom =>
            _unlockMaxCoinPlayerCustom != null
                ? _unlockMaxCoinPlayerCustom
                : (
                    _unlockMaxCoinPlayerCustom =
                        new Dictionary<string, Queue<int>>());

        /// <summary>
        /// Maps gender to a key of the form achievementName_rating, then to an item id. The key
        /// format must match the string that CheckAchievementUnlock builds.
        /// </summary>
        private Dictionary<string, Dictionary<string, int>> UnlockAchievementPlayerCustomDictionary =>
            _unlockAchievementPlayerCustomDictionary != null
                ? _unlockAchievementPlayerCustomDictionary
                : (
                    _unlockAchievementPlayerCustomDictionary =
                        new Dictionary<string, Dictionary<string, int>>());

        private void InitUnlockPlayerCustomQueue()
        {
            // Selects claim-type items that are neither owned nor claimable yet. The query is
            // lazy, so it is evaluated again for each gender pass.
            var cannotClaimUpcQuery = UserPlayerCustomDictionary.Values.Where(x =>
                !x.IsOwned() && !x.CanClaim() && x.PlayerCustom.IsClaimCustom());
            var maleUpcQuery = cannotClaimUpcQuery.Where(x => x.PlayerCustom.ForMale());
            var femaleUpcQuery = cannotClaimUpcQuery.Where(x => x.PlayerCustom.ForFemale());
            for (var i = 0; i < 2; i++)
            {
                var gender = i == 0 ? "Male" : "Female";
                // Both tables are replaced for each gender on every call, so a rerun rebuilds them
                // from the current ownership state.
                UnlockMaxCoinPlayerCustom[gender] = new Queue<int>();
                UnlockAchievementPlayerCustomDictionary[gender] = new Dictionary<string, int>();
                var upcQuery = i == 0 ? maleUpcQuery : femaleUpcQuery;
                var maxCoinUpcList = new List<UserPlayerCustom>();
                foreach (var upc in upcQuery)
                {
                    // Items whose UnlockType is neither "Max Coin" nor "Achievement" are left out
                    // of both tables.
                    if (upc.PlayerCustom.UnlockType == "Max Coin")
                    {
                        maxCoinUpcList.Add(upc);
                    }
                    else if (upc.PlayerCustom.UnlockType == "Achievement")
                    {
                        // If two items for the same gender share an UnlockValue, the later one
                        // replaces the earlier.
                        UnlockAchievementPlayerCustomDictionary[gender][upc.PlayerCustom.UnlockValue] = upc.PlayerCustomId;
                    }
                }
                // Sorts by coin threshold so the queue is ascending. For example, thresholds 500,
                // 100 and 1000 are queued as 100, 500, 1000. This lets CheckMaxCoinUnlock stop at
                // the first threshold that is not yet reached.
                maxCoinUpcList = maxCoinUpcList.OrderBy(x => x.PlayerCustom.GetIntUnlockValue()).ToList();
                for (var j = 0; j < maxCoinUpcList.Count; j++)
                {
                    UnlockMaxCoinPlayerCustom[gender].Enqueue(maxCoinUpcList[j].PlayerCustomId);
                }
            }
        }

        public void InitDefaultWear(bool force = false)
        {
            // Runs only when no slot is tracked, or when forced. Slots are filled from stored Wear
            // flags, so this mainly equips defaults for a player with no saved outfit. A slot that
            // was emptied still holds 0 and still counts toward Count.
            if (WearedDictionary.Count == 0 || force)
            {
                // The gender is worked out fresh here rather than taken from the cached
                // PlayerGender.
                var genderStr = UserPlayer.IsMale() ? "Male" : "Female";
                foreach (var type in PlayerCustomType.PlayerCustomTypeArr)
                {
                    if (!DefaultPlayerCustom.ContainsKey(type)) continue;
                    if (!DefaultPlayerCustom[type].ContainsKey(genderStr)) continue;
                    if (DefaultPlayerCustom[type][genderStr].Count <= 0) continue;
                    // Equips the first default id for this type and gender. EquipPlayerCustom does
                    // nothing if that item is already worn.
                    EquipPlayerCustom(DefaultPlayerCustom[type][genderStr][0]);
                }
            }
        }
             	
        #endregion

        #region GetPlayerCustomItemTypeCount

        public int GetPlayerCustomItemTypeCount(string type, string gender)
        {
            // Returns 0 when the type or gender has no list.
            return (!PlayerCustomTypeToGenderDictionary.ContainsKey(type) ||
                    !PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender))
                ? 0
                : PlayerCustomTypeToGenderDictionary[type][gender].Count;
        }

        public List<int> GetPlayerCustomIdListByType(string type, string gender)
        {
            // Returns the cached list itself, in Sequence order, so any change a caller makes to
            // it alters the shared state. Returns null when the type or gender is unknown.
            return (!PlayerCustomTypeToGenderDictionary.ContainsKey(type) ||
                    !PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender))
                ? null
                : PlayerCustomTypeToGenderDictionary[type][gender];
        }
        #endregion

        public int GetOwnedPlayerCustom()
        {
            // Counts owned items with ids at or above DefaultPlayerCustomIdBelow, so default items
            // are not counted.
            return UserPlayerCustomDictionary.Values.Where(x => x.IsOwned() && x.PlayerCustomId >= DefaultPlayerCustomIdBelow).Count();
        }

        #region Unlock

        /// <summary>
        /// Worked out once and then kept for later calls.
        /// </summary>
        private string PlayerGender =>
            _playerGender ?? (_playerGender = UserPlayer.IsMale()
                ? "Male"
                : "Female");

        private void CheckMaxCoinUnlock()
        {
            // Relies on InitUnlockPlayerCustomQueue having filled this gender's queue; without it
            // the indexer throws KeyNotFoundException.
            while (UnlockMaxCoinPlayerCustom[PlayerGender].Count > 0)
            {
                var upc = GetUserPlayerCustom(UnlockMaxCoinPlayerCustom[PlayerGender].Peek());
                // Ids with no user record are dropped from the queue so they cannot block the
                // loop.
                if (upc == null)
                {
                    UnlockMaxCoinPlayerCustom[PlayerGender].Dequeue();
                    continue;
                }
                // Compares against the US map's max coin. For example, with a queue of 100, 500,
                // 1000 and a max coin of 600, the first two items become claimable and are
                // dequeued, and 1000 stays at the front.
                if (GetPlayerMaxCoin(WorldMap.US) < upc.PlayerCustom.GetIntUnlockValue())
                    break;
                upc.SetCanClaim();
                UnlockMaxCoinPlayerCustom[PlayerGender].Dequeue();
            }
            // The "MaxCoin" achievement always gets the US value. A per-map achievement follows
            // only for the four maps named below; on any other map none is updated.
            UpdateAchievementAmount("MaxCoin", GetPlayerMaxCoin(WorldMap.US));
            string achName = null;
            if (GetCurrentWorldMapId() == WorldMap.US)
            {
                achName = "MaxCoinUS";
            }
            else if (GetCurrentWorldMapId() == WorldMap.Japan)
            {
                achName = "MaxCoinJapan";
            }
            else if (GetCurrentWorldMapId() == WorldMap.Spooky)
            {
                achName = "MaxCoinSpooky";
            }
            else if (GetCurrentWorldMapId() == WorldMap.England)
            {
                achName = "MaxCoinEngland";
            }

            if (achName != null)
            {
                UpdateAchievementAmount(achName, GetPlayerMaxCoin(0));
            }
        }

        private void CheckAchievementUnlock(string achievementName, int rating)
        {
            // For example, achievementName "Collector" with rating 3 gives the key "Collector_3".
            string key = string.Format("{0}_{1}", achievementName, rating);
            if (UnlockAchievementPlayerCustomDictionary[PlayerGender].ContainsKey(key))
            {
                var upc = GetUserPlayerCustom(UnlockAchievementPlayerCustomDictionary[PlayerGender][key]);
                if (upc != null)
                {
                    upc.SetCanClaim();
                    UserPlayerCustomDao.Save(upc);
                    // The entry is removed after it is saved, so each item is unlocked by its
                    // achievement only once.
                    UnlockAchievementPlayerCustomDictionary[PlayerGender].Remove(key);
                }
            }
        }
        #endregion

        #region Claim/Owned

        public void ClaimPlayerCustom(int playerCustomId, bool wear = true)
        {
            var upc = GetUserPlayerCustom(playerCustomId);
            // Only items already marked claimable can be claimed. Anything else returns with no
            // change.
            if (upc == null || !upc.CanClaim())
            {
                return;
            }
            SetPlayerCustomOwned(upc);
            if (wear)
            {
                EquipPlayerCustom(playerCustomId);
            }
        }

        private void SetOwned(int playerCustomId)
        {
            var upc = GetUserPlayerCustom(playerCustomId);
            // An unknown id has no effect, because SetPlayerCustomOwned ignores null.
            SetPlayerCustomOwned(upc);
        }

        private void SetPlayerCustomOwned(UserPlayerCustom upc)
        {
            // The early return for owned items stops the collection achievement and the task from
            // being counted twice.
            if (upc == null || upc.IsOwned()) return;
            upc.SetOwned();
            UserPlayerCustomDao.Save(upc);
            UpdateAchievementAmount("CollectPlayerCustomization", 1);
            TaskFulfill(TaskId.HavePlayerCustom, upc.PlayerCustomId, 1);
        }

        public void BuyPlayerCustom(int playerCustomId, bool wear = true)
        {
            var upc = GetUserPlayerCustom(playerCustomId);
            // Claim-type items cannot be bought. UnlockType serves as the currency name and
            // GetIntUnlockValue as the price, and the balance is checked before anything is spent.
            if (upc != null && !upc.PlayerCustom.IsClaimCustom() && CanSpendCurrency(upc.PlayerCustom.UnlockType, upc.PlayerCustom.GetIntUnlockValue()))
            {
                SpendCurrency(upc.PlayerCustom.UnlockType, upc.PlayerCustom.GetIntUnlockValue());
                SetPlayerCustomOwned(upc);
                if (wear)
                {
                    EquipPlayerCustom(playerCustomId);
                }
            }
        }
        #endregion

        #region Gain (Random gacha)

        private bool GainPlayerCustomById(int playerCustomId)
        {
            // Returns true when the item was already owned, in which case TokenGachaDuplicateGem
            // gems are paid instead. An unknown id returns false and changes nothing.
            var dup = false;
            var upc = GetUserPlayerCustom(playerCustomId);
            if (upc != null)
            {
                if (!upc.IsOwned())
                {
                    SetPlayerCustomOwned(upc);
                }
                else
                {
                    dup = true;
                    EarnGem(GeneralConfig.TokenGachaDuplicateGem);
                }
            }
            return dup;
        }

        #endregion

        #region Equip/UnEquip

        /// <summary>
        /// Maps slot type to the worn item id. Unequipping stores 0 rather than removing the key.
        /// </summary>
        public Dictionary<string, int> WearedDictionary =>
            _wearedDictionary ?? (_wearedDictionary = new Dictionary<string, int>());
        
        public void EquipPlayerCustom(int playerCustomId)
        {
            var upc = GetUserPlayerCustom(playerCustomId);
            // An item already worn is skipped. Ownership is not checked here; the callers that
            // claim or buy set ownership before they equip.
            if (upc != null && !upc.Wear)
            {
                // Clears the slot's current item first with triggerEq set to false, so
                // TriggerEquip is set only once, at the end.
                UnequipPlayerCustom(upc.PlayerCustom.Type, false);
                // Must run before upc.Wear is set. SetWearDictionary moves the skill totals from
                // the old item to this one.
                SetWearDictionary(upc.PlayerCustom.Type, playerCustomId);
                upc.Wear = true;
                UserPlayerCustomDao.Save(upc);
                if (upc.PlayerCustom.SkillId == 308)
                {
                    UpdateCurrentEarnCoin();   
                }
                UserPlayer.TriggerEquip = true;
            }
        }

        public void UnequipPlayerCustom(string playerCustomType, bool triggerEq = true)
        {
            if (WearedDictionary.ContainsKey(playerCustomType))
            {
                var upc = GetUserPlayerCustom(WearedDictionary[playerCustomType]);
                // Only an owned item that is currently worn is taken off. The slot is then set to
                // 0, which also subtracts its skill.
                if (upc != null && upc.IsOwned() && upc.Wear)
                {
                    SetWearDictionary(upc.PlayerCustom.Type, 0);
                    upc.Wear = false;
                    UserPlayerCustomDao.Save(upc);
                    if (upc.PlayerCustom.SkillId == 308)
                    {
                        UpdateCurrentEarnCoin();   
                    }
                    if (triggerEq)
                    {
                        UserPlayer.TriggerEquip = true;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a skill id to a SkillData that sums the skill amounts of all worn items carrying
        /// that skill.
        /// </summary>
        private Dictionary<int, SkillData> WearContainSkillIdSet
        {
            get { return _wearContainSkillIdSet ?? (_wearContainSkillIdSet = new Dictionary<int, SkillData>()); }
        }

        private void SetWearDictionary(string type, int playerCustomId)
        {
            // Before the slot is overwritten, the old item's skill is subtracted. For example, if
            // the slot holds an item with skill 5 and amount 10 and an item with skill 5 and
            // amount 20 is equipped, the total is reduced by 10 and then raised by 20.
            if (WearedDictionary.ContainsKey(type) && WearedDictionary[type] > 0)
            {
                var upc = GetUserPlayerCustom(WearedDictionary[type]);
                if (upc != null && upc.PlayerCustom != null && upc.PlayerCustom.SkillId > 0 &&
                    WearContainSkillIdSet.ContainsKey(upc.PlayerCustom.SkillId) && WearContainSkillIdSet[upc.PlayerCustom.SkillId].Count > 0)
                {
                    WearContainSkillIdSet[upc.PlayerCustom.SkillId].ReduceAmount(upc.PlayerCustom.SkillAmount, upc.PlayerCustom.SkillRank);
                }
            }
            WearedDictionary[type] = playerCustomId;
            // Passing 0 only empties the slot and removes its skill; nothing is added.
            if (playerCustomId > 0)
            {
                var upc = GetUserPlayerCustom(playerCustomId);
                if (upc != null && upc.PlayerCustom != null && upc.PlayerCustom.SkillId > 0)
                {
                    if (!WearContainSkillIdSet.ContainsKey(upc.PlayerCustom.SkillId))
                    {
                        WearContainSkillIdSet[upc.PlayerCustom.SkillId] =
                            new SkillData();
                    }
                    WearContainSkillIdSet[upc.PlayerCustom.SkillId].AddAmount(upc.PlayerCustom.SkillAmount, upc.PlayerCustom.SkillRank);
                }
            }
        }
        #endregion

        public int GetWearedPlayerCustomIdByType(string type)
        {
            // Returns 0 when nothing is tracked for the type.
            return WearedDictionary.ContainsKey(type) ? WearedDictionary[type] : 0;
        }

        public bool HasPlayerCustomSkill(int skillId)
        {
            // A skill counts as present only while its SkillData Count is above 0, so fully
            // removed skills read as absent.
            return WearContainSkillIdSet.ContainsKey(skillId) && WearContainSkillIdSet[skillId].Count > 0;
        }

        public float GetPlayerCustomSkillAmount(int skillId, int rank = 0)
        {
            if (HasPlayerCustomSkill(skillId))
            {
                var amount = WearContainSkillIdSet[skillId].GetAmount(rank);
                // Stored amounts are in hundredths. For example, 25 becomes 0.25f.
                return ((float) amount) / 100f;
            }

            return 0f;
        }

        /// <summary>
        /// Builds the sprite frame names for an item's type, animation and facing. It returns null
        /// for an unknown id, an unknown type, an accessory with no ImageName, or an accessory
        /// during "kneefail". For example, an accessory with ImageName "cap", idle, front gives
        /// "cap_accessory_front_2" and "cap_accessory_front_3".
        /// </summary>
        public string[] GetPlayerCustomAnimationSpriteName(int playerCustomId, string animType = "idle", bool front = true)
        {
            var pc = GetPlayerCustom(playerCustomId);
            if (pc != null)
            {
                if (pc.Type == "Accessory")
                {
                    if (string.IsNullOrEmpty(pc.ImageName))
                    {
                        return null;
                    }
                    if (animType == "kneefail")
                    {
                        return null;
                    }
                    if (animType == "sit")
                    {
                        return new[]
                        {
                            string.Format("{0}_accessory_{1}_3", pc.ImageName, front ? "front" : "back"),
                        };
                    }
                    return new[]
                    {
                        string.Format("{0}_accessory_{1}_2", pc.ImageName, front ? "front" : "back"),
                        string.Format("{0}_accessory_{1}_3", pc.ImageName, front ? "front" : "back"),
                    };
                }

                if (pc.Type == "Head")
                {
                    if (animType == "kneefail")
                    {
                        return new[]
                        {
                            string.Format("{0}_fail_head", pc.ImageName),
                        };
                    }
                    if (animType == "sit")
                    {
                        return new[]
                        {
                            string.Format("{0}_head_{1}_3", pc.ImageName, front ? "front" : "back"),
                        };
                    }
                    return new[]
                    {
                        string.Format("{0}_head_{1}_2", pc.ImageName, front ? "front" : "back"),
                        string.Format("{0}_head_{1}_3", pc.ImageName, front ? "front" : "back"),
                    };
                }

                if (pc.Type == "Body")
                {
                    if (animType == "kneefail")
                    {
                        return new[]
                        {
                            string.Format("{0}_fail", pc.ImageName), 
                        };
                    }
                    if (animType == "sit")
                    {
                        return new[]
                        {
                            string.Format("{0}_sit_body_{1}_1", pc.ImageName, front ? "front" : "back"),
                            string.Format("{0}_sit_body_{1}_2", pc.ImageName, front ? "front" : "back"),
                        };
                    }
                    if (animType == "idle")
                    {
                        return new[]
                        {
                            string.Format("{0}_stand_body_{1}_2", pc.ImageName, front ? "front" : "back"),
                            string.Format("{0}_stand_body_{1}_3", pc.ImageName, front ? "front" : "back"),
                        };
                    }

                    // Any body animation other than "kneefail", "sit" or "idle" gets a four-frame
                    // loop that plays frame 4 again between 5 and 6.
                    return new[]
                    {
                        string.Format("{0}_stand_body_{1}_4", pc.ImageName, front ? "front" : "back"),
                        string.Format("{0}_stand_body_{1}_5", pc.ImageName, front ? "front" : "back"),
                        string.Format("{0}_stand_body_{1}_4", pc.ImageName, front ? "front" : "back"),
                        string.Format("{0}_stand_body_{1}_6", pc.ImageName, front ? "front" : "back"),
                    };
                }

                if (pc.Type == "Fire")
                {
                    // Fire items ignore both animType and front.
                    return new[]
                    {
                        string.Format("{0}_1", pc.ImageName), 
                        string.Format("{0}_2", pc.ImageName), 
                        string.Format("{0}_3", pc.ImageName), 
                        string.Format("{0}_4", pc.ImageName), 
                    };
                }
            }
            return null;
        }

        public string GetRandomPlayerCustomDisplayImageName(string gender, string type)
        {
            if (PlayerCustomTypeToGenderDictionary.ContainsKey(type) &&
                PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender))
            {
                var count = PlayerCustomTypeToGenderDictionary[type][gender].Count;
                if (count > 0)
                {
                    // The int overload of Range excludes the maximum, so the index falls between 0
                    // and count minus 1.
                    var randomIndex = UnityEngine.Random.Range(0, count);
                    var pc = GetPlayerCustom(PlayerCustomTypeToGenderDictionary[type][gender][randomIndex]);
                    if (pc != null)
                    {
                        return pc.GetDisplaySpriteName();
                    }
                }
            }
            return null;
        }

        #region Quest

        /// <summary>
        /// Maps quest type to the ids of quests that are available to start.
        /// </summary>
        private Dictionary<QuestType, List<int>> AvailQuestDictionary =>
            _availQuestDictionary ?? (_availQuestDictionary = new Dictionary<QuestType, List<int>>());

        /// <summary>
        /// Ids of locked quests that CheckUnlockQuest tests again.
        /// </summary>
        private List<int> LockedQuestList => _lockedQuestList ?? (_lockedQuestList = new List<int>());

        private Dictionary<int, UserQuest> UserQuestDictionary =>
            _userQuestDictionary ?? (_userQuestDictionary = new Dictionary<int, UserQuest>());

        private UserQuest GetUserQuest(int questId)
        {
            return !UserQuestDictionary.ContainsKey(questId) ? null : UserQuestDictionary[questId];
        }
        
        /// <summary>
        /// Loads the stored quests and tasks, matches them to the configured quests and task
        /// groups, sorts each quest by its state, deletes tasks that are no longer used and finally
        /// unlocks quests whose conditions are met.
        /// </summary>
        public void InitAndAddQuest()
        { 
            var userQuestQuery = UserQuestDao.GetAll();
            foreach (var userQuest in userQuestQuery)
            {
                UserQuestDictionary[userQuest.QuestId] = userQuest;
            }
            var removeUserTasks = new List<UserTask>(); 
            var userTaskQuery  = UserTaskDao.GetAll();
            foreach (var userTask in userTaskQuery)
            {
                var userQuest = GetUserQuest(userTask.QuestId);
                if (userQuest == null)
                {
                    // Tasks whose quest has no stored record are collected and deleted at the end.
                    removeUserTasks.Add(userTask);
                }
                else
                {
                    userQuest.AddUserTask(userTask);
                }
            }
            var taskGroups = TaskGroupDao.GetAll();
            var quests = QuestDao.GetAll();
            var taskGroupKeepSet = new HashSet<int>();
            foreach (var quest in quests) //update quests data
            {
                var userQuest = GetUserQuest(quest.QuestId);
                if (userQuest == null) //if new quest add to db
                {
                    userQuest = new UserQuest();
                    userQuest.QuestId = quest.QuestId;
                    userQuest.QuestType = quest.QuestType;
                    userQuest.QuestState = QuestState.Locked;
                    UserQuestDao.Create(userQuest);
                    UserQuestDictionary[userQuest.QuestId] = userQuest;
                }
                userQuest.Quest = quest;
                // A quest's TaskGroupId selects task group rows by GroupId. Each row's own
                // TaskGroupId identifies the user task created for it.
                var groups = taskGroups.Where(x => x.GroupId == quest.TaskGroupId);
                    //for each taskgroup matching this quest
                foreach (var taskGroup in groups)
                {
                    // This set keeps growing across every quest processed so far, and the removal
                    // check below reads it.
                    taskGroupKeepSet.Add(taskGroup.TaskGroupId); //must keep this taskgroup
                    var userTask = userQuest.GetUserTaskByTaskGroupId(taskGroup.TaskGroupId);
                    if (userTask == null) //userTask not found, add to db
                    {
                        userTask = new UserTask();
                        userTask.TaskId = taskGroup.TaskId;
                        userTask.QuestType = quest.QuestType;
                        userTask.QuestId = quest.QuestId;
                        userTask.TaskState = TaskState.Started;
                        userTask.TotalAmount = 0;
                        userTask.TypeId1 = taskGroup.TypeId1;
                        userTask.TypeId2 = taskGroup.TypeId2;
                        userTask.TaskAmount = taskGroup.TaskAmount;
                        userTask.TargetAmount = 1;
                        userTask.RefTaskGroupId = taskGroup.TaskGroupId;
                        UserTaskDao.Create(userTask);
                        userQuest.AddUserTask(userTask);
                    }
                    else //Check valid userTask
                    {
                        // Brings a stored task back in line with its config. A new TaskId resets
                        // all progress, new type ids reset TotalAmount, and a negative total is
                        // clamped to 0.
                        var changed = false;
                        if (userTask.TaskAmount != taskGroup.TaskAmount)
                        {
                            userTask.TaskAmount = taskGroup.TaskAmount;
                            changed = true;
                        }
                        if (userTask.TaskId != taskGroup.TaskId)
                        {
                            //reset to init state
                            userTask.TaskId = taskGroup.TaskId;
                            userTask.TotalAmount = 0;
                            userTask.TargetAmount = 1;
                            changed = true;
                        }
                        if (userTask.TypeId1 != taskGroup.TypeId1 || userTask.TypeId2 != taskGroup.TypeId2)
                        {
                            userTask.TypeId1 = taskGroup.TypeId1;
                            userTask.TypeId2 = taskGroup.TypeId2;
                            userTask.TotalAmount = 0;
                            changed = true;
                        }
                        if (userTask.TotalAmount < 0)
                        {
                            userTask.TotalAmount = 0;
                            changed = true;
                        }
                        // Only tasks of started quests are checked for completion and saved here.
                        if (changed && userQuest.QuestState == QuestState.Started)
                        {
                            CheckTaskFinish(userTask);
                            UserTaskDao.Save(userTask);
                        }
                    }
                }
                // Task groups that are no longer configured are detached from the quest, and their
                // tasks are deleted after the loop.
                var taskGroupIdList = userQuest.GetTaskGroupIdList();
                foreach (var taskGroupId in taskGroupIdList)
                {
                    if (!taskGroupKeepSet.Contains(taskGroupId))
                    {
                        var userTask = userQuest.GetUserTaskByTaskGroupId(taskGroupId);
                        userQuest.RemoveTaskRef(taskGroupId);
                        removeUserTasks.Add(userTask);
                    }
                }
                //Process quest state
                if (userQuest.QuestState == QuestState.Locked) //quest is not unlock, check whether it can be unlock
                {
                    // Locked quests wait here until CheckUnlockQuest tests their prerequisite and
                    // location.
                    LockedQuestList.Add(userQuest.QuestId);
                }
                else if (userQuest.QuestState == QuestState.Ready) //AvailQuest
                {
                    if (!AvailQuestDictionary.ContainsKey(userQuest.QuestType))
                    {
                       AvailQuestDictionary[userQuest.QuestType] = new List<int>();
                    }
                    AvailQuestDictionary[userQuest.QuestType].Add(userQuest.QuestId);
                }
                else if (userQuest.QuestState == QuestState.Started || userQuest.QuestState == QuestState.Finished)
                {
                    if (userQuest.QuestState == QuestState.Started)
                    {
                        userQuest.CheckChangeToFinishState();  
                        // Once the dynamic cooldown has ended, a started dynamic quest is offered
                        // again in the available list.
                        if (UserData.DynamicQuestCooldown <= 0 && userQuest.QuestType == QuestType.Dynamic &&
                            userQuest.QuestState == QuestState.Started)
                        {
                            AddToAvailQuestList(userQuest);
                        }
                    }
                    //check current quest is dynamic or challenge
                    if ((UserData.DynamicQuestCooldown > 0 && userQuest.QuestType == QuestType.Dynamic) ||
                        (UserData.DynamicQuestCooldown <= 0 && userQuest.QuestType == QuestType.Challenge))
                    {
                        // While the cooldown runs, the current quest is the dynamic one; otherwise
                        // it is the challenge. If more than one quest matches, the last one
                        // processed wins.
                        _currentQuest = userQuest;
                        CheckCurrentQuestFinish();
                    }
                }
                else if (userQuest.QuestState == QuestState.CoolDown)
                {
                    // A quest in cooldown stays current while the cooldown is above 0, and is
                    // offered again once it is not.
                    if (UserData.DynamicQuestCooldown > 0)
                    {
                        _currentQuest = userQuest;
                    }
                    else
                    {
                        AddToAvailQuestList(userQuest);

                    }
                }
            }
            //Remove Unused User Task
            foreach (var userTask in removeUserTasks)
            {
                // Deletion waits until all quests are processed, so detached tasks from every
                // quest are gathered first.
                UserTaskDao.Remove(userTask);
            }
            removeUserTasks.Clear();
            // Runs last so that every prerequisite quest's state is already loaded.
            CheckUnlockQuest();
        }

        private void CheckUnlockQuest()
        {
            // Matches are collected first and removed in a second pass, because removing items
            // from LockedQuestList while indexing through it would skip entries.
            var removeList = new List<int>();
            for (var i = 0; i < LockedQuestList.Count; i++)
            {
                if (IsQuestCanUnlock(LockedQuestList[i]))
                {
                    removeList.Add(LockedQuestList[i]);
                }
            }
            for (var i = 0; i < removeList.Count; i++)
            {
                LockedQuestList.Remove(removeList[i]);
                var quest = GetUserQuest(removeList[i]);
                AddToAvailQuestList(quest);
            }
        }

        private bool IsQuestCanUnlock(int questId)
        {
            var quest = GetUserQuest(questId);
            if (quest == null || quest.Quest == null)
            {
                return false;
            }
            var prerequisiteQuest = GetUserQuest(quest.Quest.PrerequisiteQuestId);
            // A prerequisite with no stored record counts as met. One that exists must be Finished
            // or Rewarded.
            if (prerequisiteQuest != null && prerequisiteQuest.QuestState != QuestState.Finished &&
                prerequisiteQuest.QuestState != QuestState.Rewarded)
            {
                return false;
            }
            // A Location of 0 means no map requirement. Otherwise the map must be unlocked and its
            // office value must be at least CoinUnlock.
            if (quest.Quest.Location != 0)
            {
                if (!IsUnlockedWorldMap(quest.Quest.Location) || GetOfficeValue(quest.Quest.Location) < quest.Quest.CoinUnlock)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
