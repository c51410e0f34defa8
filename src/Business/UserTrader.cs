/*
 * Holds one trader and exposes its state to listeners through INotifyPropertyChanged. Level has no
 * field of its own: it reads and writes the UserTraderLevel slot for CurrentWorldMapId, so one
 * object reports different levels as the current world changes. The timer, action and ownership
 * setters notify only when the value changes. The trigger and upgrade setters notify on every
 * assignment. EarnCoin and Accuracy add the Trader base values to the current upgrade's values.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserTrader : INotifyPropertyChanged
    {
        /// <summary>
        /// These alias TraderActionType values so callers can compare ActionType through
        /// UserTrader; as consts they carry identical text.
        /// </summary>
        public const string ActionTypeBuyTransition = TraderActionType.BuyTransition;
        public const string ActionTypeBuyReturn = TraderActionType.BuyReturn;
        public const string ActionTypeBuyReturnFail = TraderActionType.BuyReturnFail;
        public const string ActionTypeSellTransition = TraderActionType.SellTransition;
        public const string ActionTypeSellReturn = TraderActionType.SellReturn;
        public const string ActionTypeSellReturnFail = TraderActionType.SellReturnFail;

        /// <summary>
        /// Public fields, not properties, so assigning TargetStep or StepUpgradeCoin raises no
        /// PropertyChanged.
        /// </summary>
        public int TargetStep = 1;
        public int StepUpgradeCoin;
        private int _EarnCoinRemainTime;
        private int _EarnLearningRemainTime;
        private string _ActionType;
        private int _ActionRemainTime;
        private bool _IsOwned;
        private bool _IsNew;

        private TraderUpgrade _NextTraderUpgrade;
        private int _TriggerEarnCoin;
        private int _TriggerEarnLearning;
        private int _TriggerPopLearning;
        
        private string _TriggerBubbleText;
        
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserTraderId { get; set; }
        public int TraderId { get; set; }

        /// <summary>
        /// The setter compares against the level for the current world and, if it already matches,
        /// neither stores nor notifies.
        /// </summary>
        public int Level { 
			get { 
				return GetLevel (); } 
			set { 
				if (GetLevel () == value)
					return;
				SetLevel (value);
				PropertyChangedExtensions.RaisePropertyChanged (this, "Level", PropertyChanged);
			} }

		/// <summary>
		/// Writes only the slot for the current world, ids 1 to 10. With any other id, or a null
		/// UserTraderLevel, nothing is stored, yet the Level setter still raises PropertyChanged
		/// afterwards.
		/// </summary>
		private void SetLevel(int level){
			if (UserTraderLevel != null) {
				switch (CurrentWorldMapId) {
					case 1: //us
						UserTraderLevel.LevelWm1 = level;
						break;
					case 2: //japan
						UserTraderLevel.LevelWm2 = level;
						break;
					case 3: //spooky
						UserTraderLevel.LevelWm3 = level;
						break;
					case 4: //egypt
						UserTraderLevel.LevelWm4 = level;
						break;
					case 5: //england
						UserTraderLevel.LevelWm5 = level;
						break;
					case 6: //wm6
						UserTraderLevel.LevelWm6 = level;
						break;
					case 7: //wm7
						UserTraderLevel.LevelWm7 = level;
						break;
					case 8: //wm8
						UserTraderLevel.LevelWm8 = level;
						break;
					case 9: //wm9
						UserTraderLevel.LevelWm9 = level;
						break;
					case 10: //wm10
						UserTraderLevel.LevelWm10 = level;
						break;
				}
			}
		}

		private int GetLevel(){
			return GetLevelByWorld (CurrentWorldMapId);
		}

		/// <summary>
		/// Returns 1 when no UserTraderLevel is attached; UserTraderLevel.GetLevel also returns 1
		/// for ids outside 1 to 10.
		/// </summary>
		public int GetLevelByWorld(int worldMapId){
			if (UserTraderLevel != null) {
				return UserTraderLevel.GetLevel (worldMapId);
			} else {
				return 1;
			}
		}

		/// <summary>
		/// Scans worlds 1 to 10 and keeps the highest level, starting from 1, so the result is
		/// never below 1. Example: level 3 in world 1, 7 in world 2 and 0 elsewhere give 7; all
		/// zeros give 1.
		/// </summary>
		public int GetMaxLevel(){
			int maxLevel = 1;
			for (int worldMapId = 1; worldMapId <= 10; worldMapId++) {
				int level = GetLevelByWorld (worldMapId);
				if (maxLevel < level) {
					maxLevel = level;
				}
			}
			return maxLevel;
		}

		public UserTraderLevel UserTraderLevel { get; set; }
        /// <summary>
        /// Selects which per-world slot Level reads and writes; set it before reading Level for
        /// another world.
        /// </summary>
        public int CurrentWorldMapId { get; set; }
		/// <summary>
		/// The equality guards mean that reassigning the same remaining time, action or flag raises
		/// no event.
		/// </summary>
		public int EarnCoinRemainTime { get { return _EarnCoinRemainTime; } set { if (_EarnCoinRemainTime == value) return; _EarnCoinRemainTime = value; PropertyChangedExtensions.RaisePropertyChanged(this, "EarnCoinRemainTime", PropertyChanged); } }
		public int EarnLearningRemainTime { get { return _EarnLearningRemainTime; } set { if (_EarnLearningRemainTime == value) return; _EarnLearningRemainTime = value; PropertyChangedExtensions.RaisePropertyChanged(this, "EarnLearningRemainTime", PropertyChanged); } }
		public string ActionType { get { return _ActionType; } set { if (_ActionType == value) return; _ActionType = value; PropertyChangedExtensions.RaisePropertyChanged(this, "ActionType", PropertyChanged); } }
		public int ActionRemainTime { get { return _ActionRemainTime; } set { if (_ActionRemainTime == value) return; _ActionRemainTime = value; PropertyChangedExtensions.RaisePropertyChanged(this, "ActionRemainTime", PropertyChanged); } }
		public bool IsOwned { get { return _IsOwned; } set { if (_IsOwned == value) return; _IsOwned = value; PropertyChangedExtensions.RaisePropertyChanged(this, "IsOwned", PropertyChanged); } }
        public bool IsNew { get { return _IsNew; } set { if (_IsNew == value) return; _IsNew = value; PropertyChangedExtensions.RaisePropertyChanged(this, "IsNew", PropertyChanged); } }

        public float LastUpdateTime { get; set; }
        public float LastUpdateFrenzyTime { get; set; }


        public UserTrader()
        {
        }
        
        /*
         * Relationship
         */
        public Trader Trader { get; set; }
        /// <summary>
        /// A plain auto-property, so replacing the current upgrade does not notify, unlike
        /// NextTraderUpgrade.
        /// </summary>
        public TraderUpgrade CurrentTraderUpgrade { get; set; }
        public TraderSkill TraderSkill;
        public TraderUpgrade NextTraderUpgrade { get { return _NextTraderUpgrade; } set { _NextTraderUpgrade = value; PropertyChangedExtensions.RaisePropertyChanged(this, "NextTraderUpgrade", PropertyChanged); } }
        /// <summary>
        /// No equality guard here, so each assignment notifies, even with an unchanged value, and
        /// listeners see repeated triggers with the same amount.
        /// </summary>
        public int TriggerEarnCoin { get { return _TriggerEarnCoin; } set { _TriggerEarnCoin = value; PropertyChangedExtensions.RaisePropertyChanged(this, "TriggerEarnCoin", PropertyChanged); } }
        public int TriggerEarnLearning { get { return _TriggerEarnLearning; } set { _TriggerEarnLearning = value; PropertyChangedExtensions.RaisePropertyChanged(this, "TriggerEarnLearning", PropertyChanged); } }
        public int TriggerPopLearning { get { return _TriggerPopLearning; } set { _TriggerPopLearning = value; PropertyChangedExtensions.RaisePropertyChanged(this, "TriggerPopLearning", PropertyChanged); } }

        public string TriggerBubbleText { get { return _TriggerBubbleText; } set { _TriggerBubbleText = value; PropertyChangedExtensions.RaisePropertyChanged(this, "TriggerBubbleText", PropertyChanged); } }
        

        /*
         * Calculation
         */

        public int EarnCoin { get { return Trader.BaseEarnCoin + CurrentTraderUpgrade.EarnCoin;} }

        /// <summary>
        /// Like EarnCoin above, this sums the Trader base and the CurrentTraderUpgrade value; both
        /// must be assigned before reading.
        /// </summary>
        public float Accuracy { get { return Trader.BaseAccuracy + CurrentTraderUpgrade.Accuracy;} }

        public bool CanDismiss
        {
            get
            {
                // True when the text Idle appears anywhere in ActionType. ActionType must be
                // non-null before reading, since Contains is called on it.
                return ActionType.Contains("Idle");
            }
        }
    }
}
