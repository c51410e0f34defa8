/*
 * Caches the tap event, investor and per-user investor tables in lazily filled dictionaries keyed
 * by id, and drives each unlocked investor through a timed state machine. InitAddUserInvestor
 * creates a user investor for each investor whose unlock world map has a user record, unlocks it
 * once that map is owned, and gives it a random route of world maps. UpdateUserInvestorRemainTime,
 * called on the tick timer, counts down ActionRemainTime and moves investors between COOLDOWN,
 * COME_TRANSITION, ACTIVE, COMPLETE and LEAVE_TRANSITION, with different moves for the map on
 * screen. CanInvestorSetActive keeps a second investor off a map already occupied, and the cached
 * unlocked id list must be cleared whenever Unlocked changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Models;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region TapEventNew
        /// <summary>
        /// Gets the list tap event new.
        /// </summary>
        /// <value>The list.</value>
        [Preload]
        public Dictionary<int, TapEventNew> TapEventNewDictionary
        {
            // Built on first read from TapEventNewDao.GetAll(); a later row with the same id
            // overwrites an earlier one, and this getter does not reload once the field is set.
            get
            {
                if (_tapEventNewDictionary == null)
                {
                    _tapEventNewDictionary = new Dictionary<int, TapEventNew>();               
                    IEnumerable<TapEventNew> list = TapEventNewDao.GetAll();
                    foreach (TapEventNew tapEventNew in list)
                    {
                        _tapEventNewDictionary[tapEventNew.TapEventNewId] = tapEventNew;
                    }
                }

                return _tapEventNewDictionary;
            }
        }

        /// <summary>
        /// Unknown ids give null rather than throwing; the investor and user investor lookups below
        /// behave the same way.
        /// </summary>
        public TapEventNew GetTapEventNew(int tapEventNewId)
        {
            if (TapEventNewDictionary.ContainsKey(tapEventNewId))
                return TapEventNewDictionary[tapEventNewId];
            return null;
        }

        #endregion

        #region Investor

        /// <summary>
        /// Gets the list investor.
        /// </summary>
        /// <value>The list.</value>
        [Preload]
        public Dictionary<int, Investor> InvestorDictionary
        {
            get
            {
                if (_investorDictionary == null)
                {
                    _investorDictionary = new Dictionary<int, Investor>();               
                    IEnumerable<Investor> list = InvestorDao.GetAll();
                    foreach (Investor investor in list)
                    {
                        _investorDictionary[investor.InvestorId] = investor;
                    }
                }

                return _investorDictionary;
            }
        }

        public Investor GetInvestor(int investorId)
        {
            if (InvestorDictionary.ContainsKey(investorId))
                return InvestorDictionary[investorId];
            return null;
        }
        #endregion

        #region UserInvestor
        /// <summary>
        /// Gets the list user investor.
        /// </summary>
        /// <value>The list.</value>
        [Preload]
        public Dictionary<int, UserInvestor> UserInvestorDictionary
        {
            get
            {
                if (_userInvestorDictionary == null)
                {
                    _userInvestorDictionary = new Dictionary<int, UserInvestor>();               
                    IEnumerable<UserInvestor> list = UserInvestorDao.GetAll();
                    foreach (UserInvestor userInvestor in list)
                    {
                        // Keyed by InvestorId, so GetUserInvestor takes an investor id, not a
                        // separate user investor id.
                        _userInvestorDictionary[userInvestor.InvestorId] = userInvestor;
                    }
                }

                return _userInvestorDictionary;
            }
        }

        public UserInvestor GetUserInvestor(int investorId)
        {
            if (UserInvestorDictionary.ContainsKey(investorId))
                return UserInvestorDictionary[investorId];
            return null;
        }


		/// <summary>
		/// An investor whose UnlockWorldMapId has no user world map is skipped, so it gets neither
		/// a record nor its Investor link on this pass.
		/// </summary>
		public void InitAddUserInvestor()
		{
            bool hasNewUnlocked = false;
            foreach (Investor investor in InvestorDictionary.Values)
			{
                UserWorldMap userWorldMap = GetUserWorldMap(investor.UnlockWorldMapId);
				UserInvestor userInvestor = GetUserInvestor(investor.InvestorId);

                if (userWorldMap == null)
                    continue;

				if (userInvestor == null)
				{
					// New records start in COOLDOWN with no remaining time, so the first eligible
					// tick can move them on; Unlocked mirrors whether the unlock map is owned.
					userInvestor = new UserInvestor()
					{
						InvestorId = investor.InvestorId,
						TapSeqId = 1,
						Amount = 0,
						RequireAmount = InitialConfig.InitialTapEventRequireAmount,
						ActionType = UserInvestorActionType.COOLDOWN,
						ActionRemainTime = 0,
                        Unlocked = userWorldMap.IsOwned
					};

                    // save is false because the record is not stored yet; the Create call below
                    // persists it together with the generated path and target map.
                    AssignInvestorTargetWorldMap(userInvestor, userWorldMap.WorldMapId, 0, false);
					UserInvestorDao.Create(userInvestor);
					UserInvestorDictionary[userInvestor.InvestorId] = userInvestor;

                    hasNewUnlocked = true;
				}
				else if (!userInvestor.Unlocked && userWorldMap.IsOwned)
				{
					// Only the locked-to-owned direction is handled; nothing here locks an
					// investor again.
					userInvestor.Unlocked = userWorldMap.IsOwned;
					UserInvestorDao.Save(userInvestor);

					hasNewUnlocked = true;
				}

				// The Investor link and the decoded location list are set for every processed
				// record, new or existing; a stored path that decodes empty gets a fresh one
				// starting from map 1.
				userInvestor.Investor = investor;
				userInvestor.ConvertJsonStrToLocationDataList();
                if (userInvestor.InvestorLocationDataList.Count == 0)
                {
                    AssignLocationPath(0, userInvestor.TargetWorldMapId, userInvestor);
                }
			}

			// Clearing the cache makes AvailUserInvestorIdList recompute from the dictionary on
			// its next read, so newly unlocked investors are picked up.
			if (hasNewUnlocked)
				_availUserInvestorIdList = null;
			
		}

        /// <summary>
        /// the user current / global investor
        /// </summary>
        public List<int> AvailUserInvestorIdList
        {
            get
            {
                if (_availUserInvestorIdList == null)
                {
                    // The order follows the dictionary's enumeration, and that order decides which
                    // investor GetActiveInvestor finds first.
                    _availUserInvestorIdList = UserInvestorDictionary.Values.Where(x => x.Unlocked == true).Select(x=>x.InvestorId).ToList();
                }

                return _availUserInvestorIdList;
            }
        }

        /// <summary>
        /// the user current / global investor
        /// </summary>
        public CurrentUserInvestor CurrentUserInvestor
        {
            get
            {
                if (_currentUserInvestor == null)
                {
                    _currentUserInvestor = new CurrentUserInvestor();
                }

                return _currentUserInvestor;
            }
        }

		/// <summary>
		/// Starts a new trip: builds a path from the current target to worldMapId, then enters
		/// COOLDOWN for coolDownTime, which is also kept as OrgCoolDownTime. LastUpdateTime is
		/// stamped so the next tick counts from now.
		/// </summary>
		public void AssignInvestorTargetWorldMap(UserInvestor ui, int worldMapId, int coolDownTime, bool save = true)
		{
			int currentWorldMapId = ui.TargetWorldMapId;

            AssignLocationPath(currentWorldMapId, worldMapId, ui);

            ui.TargetWorldMapId = worldMapId;
			ui.ActionRemainTime = coolDownTime;
            ui.OrgCoolDownTime = coolDownTime;
            ui.ActionType = UserInvestorActionType.COOLDOWN;
            ui.LastUpdateTime = CurrentGameTime;

            if (save)
				UserInvestorDao.Save(ui);
		}

		/// <summary>
		/// Assigns the investor's location path from the origin to the target world map
		/// </summary>
        private void AssignLocationPath(int orgWorldId, int targetWorldId, UserInvestor ui)
        {
			// 0 means there is no origin yet, and map 1 is used as the start instead.
			if (orgWorldId == 0)
				orgWorldId = 1;


            // Candidate stops are the ordered user world maps other than origin and target,
            // shuffled by sorting on a random key.
            List<int> validUserWorldMapIdList = GetOrderedUserWorldMapId().Where(x => x != orgWorldId && x != targetWorldId).OrderBy(x => UnityEngine.Random.value).ToList();
            
            // Random.Range with int bounds excludes the max, so with 3 candidates this yields 0, 1
            // or 2, and a 0 is raised to 1. At least one stop is taken whenever a candidate
            // exists, and every candidate is never used at once; with no candidates the path is
            // just origin then target.
            int otherLimit = UnityEngine.Random.Range (0, validUserWorldMapIdList.Count);
            if (otherLimit == 0 && validUserWorldMapIdList.Count > 0)
                otherLimit = 1;
            ui.InvestorLocationDataList.Clear();
            ui.InvestorLocationDataList.Add(new InvestorLocationData(){ WorldMapId = orgWorldId, Ratio = 0 });
            if (otherLimit > 0)
            {
                // Stops are spaced evenly: for 2 stops ratioJump is 1/3, giving origin at 0, stops
                // at about 0.33 and 0.67, and the target at 1.
                float ratioJump = 1f / (otherLimit + 1);
                float currRatio = ratioJump;
                for (int i = 0; i < otherLimit; i++)
                {
                    ui.InvestorLocationDataList.Add(new InvestorLocationData()
                        { WorldMapId = validUserWorldMapIdList[i], Ratio = currRatio });
                    currRatio += ratioJump;
                }
            }

            ui.InvestorLocationDataList.Add(new InvestorLocationData(){ WorldMapId = targetWorldId, Ratio = 1 });
            // The list is serialized back into the record's string form; saving is left to the
            // caller.
            ui.ConvertLocationDataListToJsonStr();
        }

        /// <summary>
        /// Updates the user tap event remain time, call on tick timer
        /// </summary>
        public void UpdateUserInvestorRemainTime()
        {
            // _enableTapEvent switches the whole countdown off.
            if (!_enableTapEvent)
                return;

            for (int i = 0; i < AvailUserInvestorIdList.Count; i++)
            {
				UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);

                    // Any elapsed time of one unit or more yields a single decrement of 1, so a
                    // gap of 5 units still removes only 1 from ActionRemainTime.
                    if (CurrentGameTime - ui.LastUpdateTime >= 1) //decrements with calculated value to prevent lose decrement
                    {
                        ui.LastUpdateTime = CurrentGameTime;

                        if (ui.ActionRemainTime > 0)
                            ui.ActionRemainTime--;
                        
                        // Only the investor held by CurrentUserInvestor mirrors its countdown into
                        // InvestorRemainTime, and only while ACTIVE.
                        if (CurrentUserInvestor.UserInvestor == ui)
                        {
                            if (ui.ActionType == UserInvestorActionType.ACTIVE)
                                CurrentUserInvestor.InvestorRemainTime = (int)(ui.ActionRemainTime);
                        }

                        // Transitions wait until the countdown reaches zero and no police is
                        // active on the target map; while police is active the investor keeps its
                        // state.
                        if (ui.ActionRemainTime <= 0 && !IsUserPoliceActive(ui.TargetWorldMapId)) //invesor is singleton, no need to check remain has <=0 as well
                        {

                            // On the map the player is viewing, the investor plays the visible
                            // steps: COOLDOWN to COME_TRANSITION, ACTIVE to COMPLETE, COMPLETE to
                            // LEAVE_TRANSITION. COME_TRANSITION and LEAVE_TRANSITION are left
                            // unchanged by this branch.
                            if (ui.TargetWorldMapId == GetCurrentWorldMapId() )
                            {
                                switch (ui.ActionType)
                                {
                                    case UserInvestorActionType.ACTIVE:
	                                    UpdateUserInvestorAction(ui, UserInvestorActionType.COMPLETE);
                                        break;
                                    case UserInvestorActionType.COMPLETE:
										UpdateUserInvestorAction(ui, UserInvestorActionType.LEAVE_TRANSITION);
                                        break;
                                    case UserInvestorActionType.COOLDOWN:      
										
										// If another investor already occupies this map, the
										// investor retries later with a new path to the same map
										// and a 90 unit cooldown.
										if (CanInvestorSetActive(ui))
										{
											CurrentUserInvestor.UserInvestor = ui;
											UpdateUserInvestorAction(ui, UserInvestorActionType.COME_TRANSITION);
										}
										else
										{
											AssignInvestorTargetWorldMap(ui, ui.TargetWorldMapId, 90);
										}
                                        break;
                                }
                            }
                            else
                            {
                                // Maps not on screen skip the animations: COOLDOWN or
                                // COME_TRANSITION jump straight to ACTIVE, while ACTIVE, COMPLETE
                                // and LEAVE_TRANSITION drop back to COOLDOWN.
                                switch (ui.ActionType)
                                {
                                    case UserInvestorActionType.ACTIVE:
	                                    UpdateUserInvestorAction(ui, UserInvestorActionType.COOLDOWN);
                                        break;
                                    case UserInvestorActionType.COMPLETE:
	                                    UpdateUserInvestorAction(ui, UserInvestorActionType.COOLDOWN);
                                        break;
                                    case UserInvestorActionType.COOLDOWN:  
	                                case UserInvestorActionType.COME_TRANSITION:
										if (CanInvestorSetActive(ui))
											UpdateUserInvestorAction(ui, UserInvestorActionType.ACTIVE);
										else
										{
											AssignInvestorTargetWorldMap(ui, ui.TargetWorldMapId, 90);
										}
                                        break;
                                    case UserInvestorActionType.LEAVE_TRANSITION:	
										UpdateUserInvestorAction(ui, UserInvestorActionType.COOLDOWN);
                                        break;

                                }
                            }
                        }
                        else if (((int)ui.ActionRemainTime % 10) == 0) //save to deal with event after app quit
						{
							// Remaining time is persisted only at multiples of 10,
							// so a restart can restore a value up to that many units higher.
							UserInvestorDao.Save(ui);
						}
						
                    }
            }
            
        }
		
		/// <summary>
		/// Returns false when another available investor is ACTIVE, arriving or leaving on the same
		/// target map; investors in COOLDOWN or COMPLETE do not block.
		/// </summary>
		private bool CanInvestorSetActive(UserInvestor ui)
		{
			for (int i = 0; i < AvailUserInvestorIdList.Count; i++)
			{		
				if (ui.InvestorId != AvailUserInvestorIdList[i])
				{
					UserInvestor otherUi = GetUserInvestor(AvailUserInvestorIdList[i]);
					if (otherUi.ActionType == UserInvestorActionType.ACTIVE || otherUi.ActionType == UserInvestorActionType.COME_TRANSITION || otherUi.ActionType == UserInvestorActionType.LEAVE_TRANSITION)
					{
						if (otherUi.TargetWorldMapId == ui.TargetWorldMapId)
						{
							return false;
						}
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// worldMapId 0 means the map currently shown. Returns the first match in
		/// AvailUserInvestorIdList order, ignores arriving investors when includeComing is false,
		/// and gives null when none matches.
		/// </summary>
		public UserInvestor GetActiveInvestor(bool includeComing = true, int worldMapId = 0)
		{
			if (worldMapId == 0)
				worldMapId = GetCurrentWorldMapId();

            for (int i = 0; i < AvailUserInvestorIdList.Count; i++)
            {
                UserInvestor ui = GetUserInvestor(AvailUserInvestorIdList[i]);

                if (ui != null)
                {
					if (ui.ActionType == UserInvestorActionType.ACTIVE || (includeComing && ui.ActionType == UserInvestorActionType.COME_TRANSITION))
					{
						if (ui.TargetWorldMapId == worldMapId)
					    	   return ui;
					}
                }
            }

            return null;
		}    

		#endregion


	}
}
