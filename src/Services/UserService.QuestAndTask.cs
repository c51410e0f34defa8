/*
 * Tracks a user's quest and task progress and loads skill data on demand. Game actions report
 * progress through TaskFulfill, which advances only the tasks of the current quest and sets
 * CompleteQuestTrigger once the quest becomes Finished. NextQuest takes the next quest from the
 * available pool, Basic before Dynamic. CheckCurrentQuestFinish then checks each task against the
 * user's present state, so goals that are already met finish at once. GetQuestReward pays the
 * finished quest, then either retires a Basic quest or sends a Dynamic one back to the pool or
 * into cooldown. The skill collections are filled lazily on first read, and the per-world skill
 * map is built inside the UserSkillDictionary getter.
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
		/// <summary>
		/// Built once on first read from SkillDao.GetAll and keyed by SkillId. The indexer assigns
		/// rather than adds, so a later record with the same SkillId replaces an earlier one
		/// instead of throwing.
		/// </summary>
		[Preload]
		public Dictionary<int, Skill> SkillDictionary
		{
			get
			{
				if (_skillDictionary == null)
				{
					_skillDictionary = new Dictionary<int, Skill>();

					IEnumerable<Skill> skills = SkillDao.GetAll();
					foreach (Skill item in skills)
					{
						_skillDictionary[item.SkillId] = item;
					}
				}
				return _skillDictionary;
			}
		}

		/// <summary>
		/// 升級表
		/// </summary>
		[Preload]
		public List<SkillUpgrade> SkillUpgradeList
		{
			get
			{
				if (_SkillUpgradeList == null)
				{
					// Turned into a List once, so GetSkillUpgrade can scan it repeatedly without
					// calling the DAO again.
					_SkillUpgradeList = SkillUpgradeDao.GetAll().ToList();
				}
				return _SkillUpgradeList;
			}
		}

		/// <summary>
		/// Reports one game action. typeId names the item the action concerns, and amount is either
		/// an increment or a current value, depending on the task kind. Only tasks of the current
		/// quest that are not yet Finished are touched. nextQuest is false, so no new quest is
		/// started here.
		/// </summary>
		public void TaskFulfill(TaskId task, int typeId = 0, double amount = 1)
		{
			UserQuest currQuest = GetCurrentQuest(nextQuest: false);
			if (currQuest != null && currQuest.TaskIdExist.Contains((int)task))
			{
				List<int> userTaskIdList = currQuest.GetUserTaskIdByTaskId((int)task);
				foreach (var userTaskId in userTaskIdList)
				{
					UserTask userTask = currQuest.GetUserTask(userTaskId);

					if (userTask != null && userTask.TaskState != TaskState.Finished)
					{
						switch (task)
						{
							// Counting tasks add amount to the running total. For example, a total
							// of 3 plus an amount of 2 against a goal of 5 gives 5 and finishes
							// the task; below the goal, the new total is saved.
							case TaskId.GetBossTap:
							case TaskId.HireNewTrader:
							case TaskId.HirePremiumTrader:
							case TaskId.ProfitAllTraderInvestment:
							case TaskId.RecoverTraderInvestment:
							case TaskId.ProfitIndexTrading:
							case TaskId.MakeCoinsPercentage:
								userTask.TotalAmount += amount;
								if (userTask.TotalAmount >= userTask.FinalReachAmount)
									userTask.ChangeToFinishState();
								else
									UserTaskDao.Save(userTask);
								break;
							// Same counting, but only the task whose TypeId1 names the reported
							// item advances.
							case TaskId.GetInvestor:
							case TaskId.GetInvestorPlayerSkill:
							case TaskId.UsePlayerSkill:
							case TaskId.HaveCoins:
								if (userTask.TypeId1 == typeId)
								{
									userTask.TotalAmount += amount;
									if (userTask.TotalAmount >= userTask.FinalReachAmount)
										userTask.ChangeToFinishState();
									else
										UserTaskDao.Save(userTask);
								}
								break;
							case TaskId.InvestTraderInvestment:
							case TaskId.ProfitTraderInvestmentByRank:
								// A TypeId1 of 0 lets any reported type count toward this task.
								if (userTask.TypeId1 == typeId || userTask.TypeId1 == 0)
								{
									userTask.TotalAmount += amount;
									if (userTask.TotalAmount >= userTask.FinalReachAmount)
										userTask.ChangeToFinishState();
									else
										UserTaskDao.Save(userTask);
								}
								break;
							// Here amount is a current value, such as a level, not an increment.
							// The task finishes once amount reaches the goal; otherwise the stored
							// total only rises. For example, with 5 already saved, a report of 3
							// leaves 5.
							case TaskId.SellPlayerInvestment:
							case TaskId.UpgradeTrader:
							case TaskId.UpgradePlayerSkill:
								if (userTask.TypeId1 == typeId)
								{
									if (userTask.FinalReachAmount <= amount)
										userTask.ChangeToFinishState();
									else if (userTask.TotalAmount < amount)
									{
										userTask.TotalAmount = amount;
										UserTaskDao.Save(userTask);
									}
								}
								break;
							case TaskId.BuyPlayerInvestment:
								if (userTask.TypeId1 == typeId && userTask.FinalReachAmount >= amount)
									userTask.ChangeToFinishState();
								break;
							// Same high-water rule as above, without matching a type.
							case TaskId.ProfitPlayerInvestment:
							case TaskId.UpgradeBondLicense:
							case TaskId.UpgradeStockLicense:
							case TaskId.UpgradeArtifactLicense:
							case TaskId.UpgradeAnyTrader:
							case TaskId.UpgradeMaxTrader:
							case TaskId.ProfitMarginalTrading:
								if (userTask.FinalReachAmount <= amount)
									userTask.ChangeToFinishState();
								else if (userTask.TotalAmount < amount)
								{
									userTask.TotalAmount = amount;
									UserTaskDao.Save(userTask);
								}
								break;
							// One-shot tasks finish on any report of the matching item; amount is
							// ignored.
							case TaskId.UnlockPlayerInvestment:
							case TaskId.UnlockPlayerSkill:
							case TaskId.HaveDecoration:
							case TaskId.UnlockWorld:
							case TaskId.UnlockIndexCompany:
								if (userTask.TypeId1 == typeId)
								{
									userTask.ChangeToFinishState();
								}
								break;
							case TaskId.HavePlayerCustom:
								// A report matching either type id finishes the task.
								if (userTask.TypeId1 == typeId || userTask.TypeId2 == typeId)
								{
									userTask.ChangeToFinishState();
								}
								break;
							case TaskId.HaveLevelTraders10:
							case TaskId.HaveLevelTraders20:
							case TaskId.HaveLevelTraders30:
							case TaskId.HaveLevelTraders40:
							case TaskId.HaveLevelTraders50:
								int targetLevel = 0;
								if (task == TaskId.HaveLevelTraders10)
								{
									targetLevel = 10;
								}
								else if (task == TaskId.HaveLevelTraders20)
								{
									targetLevel = 20;
								}
								else if (task == TaskId.HaveLevelTraders30)
								{
									targetLevel = 30;
								}
								else if (task == TaskId.HaveLevelTraders40)
								{
									targetLevel = 40;
								}
								else if (task == TaskId.HaveLevelTraders50)
								{
									targetLevel = 50;
								}
								// targetLevel comes from the task kind, and amount is the level
								// just reached, so the list is only recounted when a trader may
								// have crossed that threshold. For example, amount 25 for
								// HaveLevelTraders20 counts every UserTraderList entry whose max
								// level is 20 or more.
								if (amount >= targetLevel)
								{
									int cnt = UserTraderList.Where(x => x.GetMaxLevel() >= targetLevel).Count();
									if (userTask.FinalReachAmount <= cnt)
									{
										userTask.ChangeToFinishState();
									}
									else if (userTask.TotalAmount < cnt)
									{
										userTask.TotalAmount = cnt;
										UserTaskDao.Save(userTask);
									}
								}
								break;

							default:
								break;
						}
					}
				}
				// After all tasks are handled, the quest updates its own state. The trigger set
				// here stays on until GetQuestReward clears it.
				currQuest.CheckChangeToFinishState();
				if (currQuest.QuestState == QuestState.Finished)
				{
					UserData.CompleteQuestTrigger = true;
				}
			}
		}

		/// <summary>
		/// Checks a task against the user's present state rather than a reported event, so progress
		/// made before the quest started still counts. CheckCurrentQuestFinish calls it for each
		/// task; task kinds not listed here keep their current state.
		/// </summary>
		private void CheckTaskFinish(UserTask ut)
		{
			if (ut != null && ut.TaskState != TaskState.Finished)
			{
				switch ((TaskId)ut.TaskId)
				{
					case TaskId.UnlockPlayerInvestment:
						{
							UserPlayerInvestment upi = GetUserPlayerInvestment(ut.TypeId1);
							if (upi != null && upi.Unlocked == true)
							{
								ut.ChangeToFinishState();
							}
						}
						break;

					case TaskId.UpgradeBondLicense:
					case TaskId.UpgradeStockLicense:
					case TaskId.UpgradeArtifactLicense:
						{
							// The license kind picks which UserSkill to read. Below the goal, its
							// Level overwrites the stored progress.
							UserSkill userSkill = null;
							if (ut.TaskId == (int)TaskId.UpgradeBondLicense)
							{
								userSkill = BondTradingLicense;
							}
							else if (ut.TaskId == (int)TaskId.UpgradeArtifactLicense)
							{
								userSkill = ArtifactTradingLicense;
							}
							else if (ut.TaskId == (int)TaskId.UpgradeStockLicense)
							{
								userSkill = StockTradingLicense;
							}
							if (userSkill != null)
							{
								if (userSkill.Level >= ut.FinalReachAmount)
								{
									ut.ChangeToFinishState();
								}
								else
								{
									ut.TotalAmount = userSkill.Level;
									UserTaskDao.Save(ut);
								}
							}
						}
						break;

					case TaskId.HireNewTrader:
						{
							// curr counts owned traders that pass IsEventItem and have a loaded
							// Trader; total counts all such traders. The task finishes when the
							// owned count meets the goal and the unowned count is below it. For
							// example, a goal of 2 with 3 of 4 owned gives 1 < 2 and 2 <= 3, so it
							// finishes.
							int curr = UserTraderList.Where(x => x.IsOwned && x.Trader != null && IsEventItem("Trader", x.TraderId)).Count();
							int total = UserTraderList.Where(x => x.Trader != null && IsEventItem("Trader", x.TraderId)).Count();
							if (total - curr < ut.FinalReachAmount && ut.FinalReachAmount <= curr)
							{
								ut.ChangeToFinishState();
							}
						}
						break;

					case TaskId.HirePremiumTrader:
						{
							// Same rule, limited to traders whose TraderGrade is "Premium".
							int curr = UserTraderList.Where(x => x.IsOwned && x.Trader != null && IsEventItem("Trader", x.TraderId) && x.Trader.TraderGrade == "Premium").Count();
							int total = UserTraderList.Where(x => x.Trader != null && IsEventItem("Trader", x.TraderId) && x.Trader.TraderGrade == "Premium").Count();
							if (total - curr < ut.FinalReachAmount && ut.FinalReachAmount <= curr)
							{
								ut.ChangeToFinishState();
							}
						}
						break;

					case TaskId.UpgradeTrader:
						{
							UserTrader ut2 = GetUserTraderByTraderId(ut.TypeId1);
							if (ut2 != null)
							{
								// The trader's max level overwrites TotalAmount, so progress here
								// can also go down, unlike the high-water rule in TaskFulfill.
								if (ut2.GetMaxLevel() >= ut.FinalReachAmount)
								{
									ut.ChangeToFinishState();
								}
								else
								{
									ut.TotalAmount = ut2.GetMaxLevel();
									UserTaskDao.Save(ut);
								}
							}
						}
						break;

					case TaskId.UpgradeAnyTrader:
						{
							// Owned traders at or above the goal level are compared with the count
							// of the whole list, unowned entries included, so the task finishes
							// only when every entry is owned and at that level.
							bool allAtLevel = UserTraderList.Where(x => x.IsOwned && x.GetMaxLevel() >= ut.FinalReachAmount).Count() >= UserTraderList.Count;
							if (allAtLevel)
							{
								ut.ChangeToFinishState();
							}
						}
						break;

					case TaskId.UpgradeMaxTrader:
						{
							// Counts owned traders whose GetMaxLevel has reached their Trader's
							// MaxLevel.
							int cnt = UserTraderList.Where(x => x.IsOwned && x.Trader != null && x.Trader.MaxLevel <= x.GetMaxLevel()).Count();
							if (ut.FinalReachAmount <= cnt)
							{
								ut.ChangeToFinishState();
							}
							else
							{
								ut.TotalAmount = cnt;
								UserTaskDao.Save(ut);
							}
						}
						break;

					case TaskId.UnlockPlayerSkill:
						{
							// orderId runs from 1 to 5 and is passed as GetUserSkill's worldMapId
							// parameter. The task finishes as soon as any of those worlds has the
							// skill unlocked.
							for (int orderId = 1; orderId < 6; orderId++)
							{
								UserSkill us = GetUserSkill(ut.TypeId1, orderId);
								if (us != null && us.Locked == false)
								{
									ut.ChangeToFinishState();
									break;
								}
							}
						}
						break;

					case TaskId.UpgradePlayerSkill:
						{
							// Same scan over worlds, but the skill's level must also reach the
							// goal.
							for (int orderId = 1; orderId < 6; orderId++)
							{
								UserSkill us = GetUserSkill(ut.TypeId1, orderId);
								if (us != null && us.Locked == false && us.Level >= ut.FinalReachAmount)
								{
									ut.ChangeToFinishState();
									break;
								}
							}
						}
						break;

					case TaskId.HaveDecoration:
						{
							UserDecoration ud = GetUserDecoration(ut.TypeId1);
							if (ud != null && ud.Owned)
							{
								ut.ChangeToFinishState();
							}
						}
						break;

					case TaskId.HavePlayerCustom:
						{
							UserPlayerCustom upc = null;
							// Male players are checked against TypeId1 and others against TypeId2.
							// GetQuestReward uses the same split between RewardAmount and
							// RewardAmount2.
							if (UserPlayer.IsMale() == true)
							{
								upc = GetUserPlayerCustom(ut.TypeId1);
							}
							else
							{
								upc = GetUserPlayerCustom(ut.TypeId2);
							}
							if (upc != null && upc.IsOwned() == true)
							{
								ut.ChangeToFinishState();
							}
						}
						break;

					case TaskId.UnlockWorld:
						{
							if (IsUnlockedWorldMap(ut.TypeId1))
							{
								ut.ChangeToFinishState();
							}
						}
						break;

					case TaskId.UnlockIndexCompany:
						{
							// Checked the same way as UnlockPlayerInvestment, through the
							// investment's Unlocked flag.
							UserPlayerInvestment upi = GetUserPlayerInvestment(ut.TypeId1);
							if (upi != null && upi.Unlocked == true)
							{
								ut.ChangeToFinishState();
							}
						}
						break;

					case TaskId.HaveLevelTraders10:
					case TaskId.HaveLevelTraders20:
					case TaskId.HaveLevelTraders30:
					case TaskId.HaveLevelTraders40:
					case TaskId.HaveLevelTraders50:
						{
							int targetLevel = 0;
							if (ut.TaskId == (int)TaskId.HaveLevelTraders10)
							{
								targetLevel = 10;
							}
							else if (ut.TaskId == (int)TaskId.HaveLevelTraders20)
							{
								targetLevel = 20;
							}
							else if (ut.TaskId == (int)TaskId.HaveLevelTraders30)
							{
								targetLevel = 30;
							}
							else if (ut.TaskId == (int)TaskId.HaveLevelTraders40)
							{
								targetLevel = 40;
							}
							else if (ut.TaskId == (int)TaskId.HaveLevelTraders50)
							{
								targetLevel = 50;
							}
							// Same count as in TaskFulfill, but with no amount gate, and the count
							// overwrites the stored progress.
							int cnt = UserTraderList.Where(x => x.GetMaxLevel() >= targetLevel).Count();
							if (ut.FinalReachAmount <= cnt)
							{
								ut.ChangeToFinishState();
							}
							else
							{
								ut.TotalAmount = cnt;
								UserTaskDao.Save(ut);
							}
						}
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// 獲取任務獎勵
		/// </summary>
		/// <param name="questId"></param>
		/// <returns></returns>
		public bool GetQuestReward(int questId, out bool isAlreadyOwned, out int duplicateGem)
		{
			// The completion trigger is cleared on every call, even when nothing is paid. A reward
			// is paid only for the quest that is current and Finished, so a second call after the
			// state changes returns false.
			UserData.CompleteQuestTrigger = false;
			isAlreadyOwned = false;
			duplicateGem = 0;

			UserQuest uq = GetUserQuest(questId);
			if (uq != null && _currentQuest == uq && uq.QuestState == QuestState.Finished)
			{
				// For currencies, RewardAmount is the amount. For items it is cast to an item id,
				// and for PlayerCustom, RewardAmount2 holds the id used when the player is not
				// male.
				if (uq.Quest.RewardType == "Coin" || uq.Quest.RewardType == "Gem" || uq.Quest.RewardType == "Token" || uq.Quest.RewardType == "Key")
				{
					EarnCurrency(uq.Quest.RewardType, uq.Quest.RewardAmount);
				}
				else if (uq.Quest.RewardType == "PlayerCustom")
				{
					int playerCustomId = this.UserPlayer.IsMale() == true ? (int)uq.Quest.RewardAmount : (int)uq.Quest.RewardAmount2;
					isAlreadyOwned = GainPlayerCustomById(playerCustomId);
				}
				else if (uq.Quest.RewardType == "Decoration")
				{
					isAlreadyOwned = GainDecorationById((int)uq.Quest.RewardAmount);
				}
				else if (uq.Quest.RewardType == "Trader")
				{
					isAlreadyOwned = GainTraderById((int)uq.Quest.RewardAmount);
				}

				// Gain* returns true when the item was already owned. That duplicate is reported
				// through duplicateGem as TokenGachaDuplicateGem.
				if (isAlreadyOwned)
				{
					duplicateGem = GeneralConfig.TokenGachaDuplicateGem;
				}

				// A Basic quest becomes Rewarded and leaves the rotation. ResetCurrentQuest then
				// empties the slot, so the next GetCurrentQuest(true) picks a new quest.
				if (uq.QuestType == QuestType.Basic)
				{
					uq.QuestState = QuestState.Rewarded;
					UserQuestDao.Save(uq);
					ResetCurrentQuest();
				}
				else if (uq.QuestType == QuestType.Dynamic)
				{
					// 如果非基礎任務，則檢查是否進入冷卻狀態。
					if (UserData.DynamicQuestCooldown > 0f)
					{
						// While cooldown is pending, the Dynamic quest stays current in the
						// CoolDown state. With no cooldown, it returns to the pool at once and the
						// slot is emptied.
						uq.QuestState = QuestState.CoolDown;
						UserQuestDao.Save(uq);
					}
					else
					{
						AddToAvailQuestList(uq);
						this._currentQuest = null;
					}
				}

				if (TapjoyTrackEventCB != null && IsNewUser() == true)
				{
					TapjoyTrackEventCB.Invoke(TapjoyEvent.GetFinishQuestEvent(uq.QuestId), 1);
				}
				CheckUnlockQuest();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 加入任務列表
		/// </summary>
		/// <param name="uq"></param>
		private void AddToAvailQuestList(UserQuest uq)
		{
			// Sets the quest to Ready, saving only if the state changed, then appends its id to
			// the list for its type, creating the list on first use. List.Add does not check for
			// an id that is already present.
			if (uq.QuestState != QuestState.Ready)
			{
				uq.QuestState = QuestState.Ready;
				UserQuestDao.Save(uq);
			}

			if (!AvailQuestDictionary.ContainsKey(uq.QuestType))
			{
				AvailQuestDictionary[uq.QuestType] = new List<int>();
			}
			AvailQuestDictionary[uq.QuestType].Add(uq.QuestId);
		}

		/// <summary>
		/// 獲取當前任務
		/// </summary>
		/// <returns></returns>
		public UserQuest GetCurrentQuest(bool nextQuest = true)
		{
			// With nextQuest true, an empty slot is filled by NextQuest. The task methods pass
			// false to read the current quest without starting one. The result can still be null
			// when no quest is available.
			if (_currentQuest == null && nextQuest == true)
			{
				NextQuest();
			}
			return _currentQuest;
		}
		private void NextQuest()
		{
			// Tries Basic first, then Dynamic, and the break at the end stops at the first type
			// that yields a quest. Basic quests come out in list order. Dynamic quests are chosen
			// at random, skipping LastQuestId; if that is the only one left, no dynamic quest
			// starts.
			for (int i = 0; i < 2; i++)
			{
				var questType = i == 0 ? QuestType.Basic : QuestType.Dynamic;

				if (AvailQuestDictionary.ContainsKey(questType) && AvailQuestDictionary[questType].Count > 0)
				{
					int questId = 0;
					if (questType == QuestType.Basic)
					{
						// 基礎任務
						questId = AvailQuestDictionary[questType][0];
					}
					else
					{
						// 動態任務
						List<int> questIds = AvailQuestDictionary[questType].Where(x => x != UserData.LastQuestId).ToList();
						if (questIds.Count == 0)
						{
							continue;
						}
						// The int overload of Random.Range excludes its upper bound, so the index
						// stays within 0 to Count - 1.
						questId = questIds[UnityEngine.Random.Range(0, questIds.Count)];
					}

					// The id leaves the pool while the quest is current. ResetCurrentQuest and the
					// no-cooldown path of GetQuestReward put Dynamic quests back.
					AvailQuestDictionary[questType].Remove(questId);

					this._currentQuest = GetUserQuest(questId);
					this._currentQuest.StartQuest();

					// 目前施可能任務裡有任務沒設定完
					if (_currentQuest.TaskIdExist.Contains((int)TaskId.UpgradeMaxTrader))
					{
						// Each UpgradeMaxTrader task gets its TargetAmount from GetPlayerMaxCoin,
						// with a TypeId1 of 0 treated as 1.
						List<int> tids = _currentQuest.GetUserTaskIdByTaskId((int)TaskId.UpgradeMaxTrader);
						for (int i2 = 0; i2 < tids.Count; i2++)
						{
							UserTask ut = _currentQuest.GetUserTask(tids[i2]);
							if (ut != null)
							{
								int tid = ut.TypeId1;
								if (tid == 0)
								{
									tid = 1;
								}
								long maxLevelCoin = GetPlayerMaxCoin(tid);
								ut.TargetAmount = maxLevelCoin;
								UserTaskDao.Save(ut);

							}
						}

					}

					// 設定冷卻時間
					if (questType == QuestType.Dynamic)
					{
						// Starting a Dynamic quest sets the cooldown that GetQuestReward and
						// CheckDynamicQuestCoolDown read; starting a Basic quest clears it.
						UserData.DynamicQuestCooldown = GeneralConfig.QuestRefreshTime;
					}
					else
					{
						UserData.DynamicQuestCooldown = 0f;
					}

					// 記錄上個任務
					UserData.LastQuestId = _currentQuest.QuestId;
					UserDataDao.Save(UserData);

					// Tasks already met by the current state finish before the unit of work is
					// committed. NewQuestTrigger is then set.
					CheckCurrentQuestFinish();
					CommitUnitOfWork();
					UserData.NewQuestTrigger = true;

					// Tapjoy Event
					if (TapjoyTrackEventCB != null && IsNewUser() == true)
					{
						// For quest 4, the start event name gets an "_1" suffix when investment
						// 201 has any lots.
						if (_currentQuest.QuestId == 4)
						{
							String str = TapjoyEvent.GetStartQuestEvent(_currentQuest.QuestId);
							UserPlayerInvestment upi = GetUserPlayerInvestment(201);
							if (upi != null && upi.LotCount > 0)
							{
								str = string.Format("{0}_1", str);
							}
							TapjoyTrackEventCB.Invoke(str, 1);
						}
						else
						{
							TapjoyTrackEventCB.Invoke(TapjoyEvent.GetStartQuestEvent(_currentQuest.QuestId), 1);
						}
					}

					break;
				}
			}
		}
		/// <summary>
		/// Runs CheckTaskFinish on each task, then lets the quest update its own state from its
		/// tasks.
		/// </summary>
		private void CheckCurrentQuestFinish()
		{
			if (this._currentQuest != null)
			{
				foreach (UserTask ut in _currentQuest.AllUserTask)
				{
					CheckTaskFinish(ut);
				}
				this._currentQuest.CheckChangeToFinishState();
			}
		}
		/// <summary>
		/// Only a Dynamic quest goes back to the pool; a Basic quest is just dropped from the slot.
		/// </summary>
		private void ResetCurrentQuest()
		{
			if (_currentQuest != null && _currentQuest.QuestType == QuestType.Dynamic)
			{
				AddToAvailQuestList(_currentQuest);
			}
			this._currentQuest = null;
		}
		/// <summary>
		/// Nothing in this code lowers the cooldown; this method acts only once it is below zero.
		/// It clears the cooldown and fetches, or starts, the current quest. An unfinished Dynamic
		/// quest is then returned to the pool so another can be chosen. A Finished one is kept for
		/// its reward.
		/// </summary>
		private void CheckDynamicQuestCoolDown()
		{
			if (UserData.DynamicQuestCooldown < 0f)
			{
				UserData.DynamicQuestCooldown = 0f;
				UserQuest uq = GetCurrentQuest(nextQuest: true);
				if (uq != null && uq.QuestType == QuestType.Dynamic && uq.QuestState != QuestState.Finished)
				{
					ResetCurrentQuest();
				}
			}
		}

		/// <summary>
		/// 是否正施行著某個任務
		/// </summary>
		/// <param name="taskId"></param>
		/// <returns></returns>
		public bool HaveTaskStarting(TaskId taskId)
		{
			// True when the current quest has a Started task of this kind. No quest is started to
			// check.
			UserQuest uq = GetCurrentQuest(nextQuest: false);
			if (uq != null && uq.TaskIdExist.Contains((int)taskId))
			{
				List<int> userTaskIdList = uq.GetUserTaskIdByTaskId((int)taskId);
				for (int i = 0; i < userTaskIdList.Count; i++)
				{
					UserTask ut = uq.GetUserTask(userTaskIdList[i]);
					if (ut != null && ut.TaskState == TaskState.Started)
					{
						return true;
					}
				}
			}
			return false;
		}
		public bool HaveTaskStarting(TaskId taskId, int typeId)
		{
			UserQuest uq = GetCurrentQuest(nextQuest: false);
			if (uq != null && uq.TaskIdExist.Contains((int)taskId))
			{
				List<int> userTaskIdList = uq.GetUserTaskIdByTaskId((int)taskId);
				for (int i = 0; i < userTaskIdList.Count; i++)
				{
					UserTask ut = uq.GetUserTask(userTaskIdList[i]);
					// Also requires a match on either type id; a typeId of 0 or less never
					// matches.
					if (ut != null && ut.TaskState == TaskState.Started && typeId > 0)
					{
						if (ut.TypeId1 == typeId || ut.TypeId2 == typeId)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 重置所有任務
		/// </summary>
		public void ResetAllQuest()
		{
			// Each stored quest is set to Locked, and its tasks are zeroed and restarted and
			// saved, before the cache is cleared. InitAndAddQuest therefore runs against the reset
			// rows.
			AvailQuestDictionary.Clear();
			LockedQuestList.Clear();

			foreach (UserQuest uq in UserQuestDictionary.Values)
			{
				uq.QuestState = QuestState.Locked;
				foreach (UserTask ut in uq.AllUserTask)
				{
					ut.TotalAmount = 0;
					ut.TaskState = TaskState.Started;
					UserTaskDao.Save(ut);
				}
				UserQuestDao.Save(uq);
			}
			UserQuestDictionary.Clear();

			// 重置目前任務
			this._currentQuest = null;

			// 重置動態任務冷卻時間
			UserData.DynamicQuestCooldown = 0f;
			UserDataDao.Save(UserData);

			// 重新初始化
			InitAndAddQuest();
		}

		/// <summary>
		/// 作弊用
		/// </summary>
		public void CheatFinishCurrentQuest()
		{
			// Starts a quest if none is current, then forces it and each of its tasks to Finished,
			// so GetQuestReward will pay it.
			UserQuest uq = GetCurrentQuest(nextQuest: true);
			uq.QuestState = QuestState.Finished;
			foreach (UserTask ut in uq.AllUserTask)
			{
				ut.ChangeToFinishState();
			}
			UserQuestDao.Save(uq);
		}

		public void CheatNextDynamicQuest()
		{
			// Returns a Dynamic current quest to the pool and empties the slot, so the next
			// GetCurrentQuest(true) picks again.
			ResetCurrentQuest();
		}

		/// <summary>
		/// 取得信箱獎勵
		/// </summary>
		/// <param name="rInfo"></param>
		public void GainRewardFromMail(Melsatra.MailService.MailService.MailRewardInfo rInfo, out bool isAlreadyOwned, out int duplicateGem)
		{
			// RewardType selects what is granted, and RewardValue is the amount or the item id. An
			// unknown type grants nothing. "gem_no_ads" also calls RemoveAds.
			isAlreadyOwned = false;

			if (rInfo.RewardType == "coin")
			{
				EarnCoin(rInfo.RewardValue, false);
			}
			else if (rInfo.RewardType == "gem" || rInfo.RewardType == "gem_no_ads")
			{
				EarnGem(rInfo.RewardValue);
				if (rInfo.RewardType == "gem_no_ads")
				{
					RemoveAds();
				}
			}
			else if (rInfo.RewardType == "token")
			{
				EarnToken(rInfo.RewardValue);
			}
			else if (rInfo.RewardType == "learning")
			{
				EarnLearning(rInfo.RewardValue);
			}
			else if (rInfo.RewardType == "key")
			{
				EarnKey((int)rInfo.RewardValue);
			}
			else if (rInfo.RewardType == "trader")
			{
				isAlreadyOwned = GainTraderById((int)rInfo.RewardValue);
			}
			else if (rInfo.RewardType == "ps")
			{
				isAlreadyOwned = GainPlayerCustomById((int)rInfo.RewardValue);
			}
			else if (rInfo.RewardType == "deco")
			{
				isAlreadyOwned = GainDecorationById((int)rInfo.RewardValue);
			}
			else if (rInfo.RewardType == "jail_trader")
			{
				// A jailed trader is rescued only if the user owns it.
				UserTrader ut = GetUserTraderByTraderId((int)rInfo.RewardValue);
				if (ut != null && ut.IsOwned)
				{
					RescueUserTrader(ut, 0, true);
				}
			}
			else if (rInfo.RewardType == "event")
			{
				int eventId = (int)rInfo.RewardValue;
				EventData ed = GetEventData(eventId);
				if (ed != null)
				{
					// Every gacha item of the event is granted. isAlreadyOwned keeps only the
					// result of the last item handled, so duplicateGem depends on that item.
					for (int i = 0; i < ed.EventGachaList.Count; i++)
					{
						EventGacha eg = ed.EventGachaList[i];
						if (eg != null)
						{
							if (eg.ItemType == "Trader")
							{
								isAlreadyOwned = GainTraderById(eg.ItemId);
							}
							else if (eg.ItemType == "Decoration")
							{
								isAlreadyOwned = GainDecorationById(eg.ItemId);
							}
							else if (eg.ItemType == "PlayerCustom")
							{
								isAlreadyOwned = GainPlayerCustomById(eg.ItemId);
							}
						}
					}
				}
			}

			// 有重複則給鑽石
			if (isAlreadyOwned == true)
			{
				duplicateGem = GeneralConfig.TokenGachaDuplicateGem;
			}
			else
			{
				duplicateGem = 0;
			}
		}


		/// <summary>
		/// 系統資料 (id, skill)
		/// </summary>
		[Preload]
		public Dictionary<int, UserSkill> UserSkillDictionary
		{
			get
			{
				if (_userSkillDictionary == null)
				{
					// Built once. User skills are read in SkillId order and indexed two ways: by
					// UserSkillId, and by world and then SkillId. Each one gets its Skill and lock
					// state, and Player_Unique skills use their own lock update.
					_userSkillDictionary = new Dictionary<int, UserSkill>();
					_worldUserSkillDictionary = new Dictionary<int, Dictionary<int, UserSkill>>();

					IEnumerable<UserSkill> userSkills = UserSkillDao.GetAll().OrderBy(x => x.SkillId);
					foreach (UserSkill item in userSkills)
					{
						_userSkillDictionary[item.UserSkillId] = item;
						if (!_worldUserSkillDictionary.ContainsKey(item.WorldMapId))
						{
							_worldUserSkillDictionary[item.WorldMapId] = new Dictionary<int, UserSkill>();
						}
						_worldUserSkillDictionary[item.WorldMapId][item.SkillId] = item;

						item.Skill = GetSkill(item.SkillId);

						if (item.Skill.SkillType == "Player_Unique")
						{
							UpdateUniqueUserSkillLocked(item);
						}
						else
						{
							UpdateUserSkillLocked(item);
						}
						UpdateSkillInfo(item);
					}
				}
				return _userSkillDictionary;
			}
		}
		public Dictionary<int, Dictionary<int, UserSkill>> WorldUserSkillDictionary
		{
			get
			{
				// Returns whatever the UserSkillDictionary getter built; this getter builds
				// nothing itself.
				return _worldUserSkillDictionary;
			}
		}
		public Dictionary<int, UserSkill> GetUserSkillDictionary(int worldMapId = 0)
		{
			// A worldMapId of 0 means the current world. Returns null when that world has no
			// skills.
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			if (WorldUserSkillDictionary.ContainsKey(worldMapId))
			{
				return WorldUserSkillDictionary[worldMapId];
			}
			return null;
		}

		/// <summary>
		/// 取得系統資料
		/// </summary>
		/// <param name="skillId"></param>
		/// <returns></returns>
		public Skill GetSkill(int skillId)
		{
			// Returns null for unknown ids.
			if (SkillDictionary.ContainsKey(skillId))
			{
				return SkillDictionary[skillId];
			}
			return null;
		}

		/// <summary>
		/// 取得玩家技能/升級系統資料
		/// </summary>
		public UserSkill GetUserSkill(int skillId, int worldMapId = 0)
		{
			// Player_Unique skills are first looked up under worldMapId exactly as given,
			// including 0. Other skills, and unique ones not found there, treat 0 as the current
			// world. For example, a unique skill stored under world 0 is found at once, while a
			// normal skill asked for with 0 is read from the current world.
			Skill skill = GetSkill(skillId);
			if (skill != null && skill.SkillType == "Player_Unique" && WorldUserSkillDictionary.ContainsKey(worldMapId) && WorldUserSkillDictionary[worldMapId].ContainsKey(skillId))
			{
				return WorldUserSkillDictionary[worldMapId][skillId];
			}

			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			if (WorldUserSkillDictionary.ContainsKey(worldMapId) && WorldUserSkillDictionary[worldMapId].ContainsKey(skillId))
			{
				return WorldUserSkillDictionary[worldMapId][skillId];
			}

			return null;
		}




		/// <summary>
		/// 玩家升級表
		/// </summary>
		public SkillUpgrade GetSkillUpgrade(int skillId, int level)
		{
			// Linear scan; returns null when no row matches both the skill and the level.
			return SkillUpgradeList.FirstOrDefault(x => x.SkillId == skillId && x.Level == level);
		}

		public List<Skill> GetSkillListByWorldMapSkillType(String skillType = null)
		{
			// A null skillType means the current world's player skill type. Each filtered list is
			// cached per type on first request, so later calls return the same list without
			// filtering again.
			if (skillType == null)
			{
				skillType = GetWorldMapPlayerSkillType();
			}

			if (_mapSkillListDictionary == null)
			{
				_mapSkillListDictionary = new Dictionary<string, List<Skill>>();
			}

			if (!_mapSkillListDictionary.ContainsKey(skillType))
			{
				_mapSkillListDictionary[skillType] = SkillDictionary.Values.Where(x => x.SkillType == skillType).ToList();
			}
			return _mapSkillListDictionary[skillType];
		}
	}
}
