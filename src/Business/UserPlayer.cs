/*
 * Holds one player's observable state: the character id, an action-type string with its remaining
 * time, the tap rate, and a group of Trigger* and PopEarnCoin values. Setters come in two kinds.
 * State properties return early when the value is unchanged, so listeners only hear about real
 * changes. The trigger-style properties call RaisePropertyChanged on every set, even when the
 * value is equal. PlayerActionType supplies the action strings, and PlayerCharacter supplies the
 * ids that IsMale tests against.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserPlayer : INotifyPropertyChanged
    {
        /// <summary>
        /// These alias PlayerActionType constants, so comparisons against either class use the same
        /// strings; PlayerActionType.DisableTransition has no alias here.
        /// </summary>
        public const string ActionTypeIdle = PlayerActionType.Idle;
        public const string ActionTypeDisabled = PlayerActionType.Disabled;
        public const string ActionTypeDisableReturn = PlayerActionType.DisableReturn;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserPlayerId { get; set; }

        private int _PlayerCharacterId;

        public int PlayerCharacterId
        {
            get { return _PlayerCharacterId; }
            // The equality guard means that assigning the current id again raises nothing.
            set { if (_PlayerCharacterId == value) return; _PlayerCharacterId = value; this.RaisePropertyChanged("PlayerCharacterId", PropertyChanged); }
        }

        private string _ActionType;

        public string ActionType
        {
            get { return _ActionType; }
            // String == compares by content, so the same text from either constant class counts as
            // no change.
            set { if (_ActionType == value) return; _ActionType = value; this.RaisePropertyChanged("ActionType", PropertyChanged); }
        }

        private int _ActionRemainTime;

        public int ActionRemainTime
        {
            get { return _ActionRemainTime; }
            set { if (_ActionRemainTime == value) return; _ActionRemainTime = value; this.RaisePropertyChanged("ActionRemainTime", PropertyChanged); }
        }

        /// <summary>
        /// Plain auto-property, so changing it never notifies listeners.
        /// </summary>
        public float LastUpdateTime { get; set; }

        private int _TapCountPerSecond;

        public int TapCountPerSecond
        {
            get { return _TapCountPerSecond; }
            set { if (_TapCountPerSecond == value) return; _TapCountPerSecond = value; this.RaisePropertyChanged("TapCountPerSecond", PropertyChanged); }
        }

        private int _PopEarnCoin;

        public int PopEarnCoin
        {
            get { return _PopEarnCoin; }
            // There is no equality guard, so assigning the same number twice notifies twice. The
            // Trigger*, ActiveSkillId and TriggerEquip setters behave the same way, and adding a
            // guard would silence repeated equal values.
            set { _PopEarnCoin = value; this.RaisePropertyChanged("PopEarnCoin", PropertyChanged); }
        }

        private int _TriggerMassiveCoin;

        public int TriggerMassiveCoin
        {
            get { return _TriggerMassiveCoin; }
            set { _TriggerMassiveCoin = value; this.RaisePropertyChanged("TriggerMassiveCoin", PropertyChanged); }
        }

        private int _TriggerEarnLearning;

        public int TriggerEarnLearning
        {
            get { return _TriggerEarnLearning; }
            set { _TriggerEarnLearning = value; this.RaisePropertyChanged("TriggerEarnLearning", PropertyChanged); }
        }

        private int _TriggerPopLearning;

        public int TriggerPopLearning
        {
            get { return _TriggerPopLearning; }
            set { _TriggerPopLearning = value; this.RaisePropertyChanged("TriggerPopLearning", PropertyChanged); }
        }

        private int _TriggerPopGem;

        public int TriggerPopGem
        {
            get { return _TriggerPopGem; }
            set { _TriggerPopGem = value; this.RaisePropertyChanged("TriggerPopGem", PropertyChanged); }
        }

        private int _TriggerPopToken;

        public int TriggerPopToken
        {
            get { return _TriggerPopToken; }
            set { _TriggerPopToken = value; this.RaisePropertyChanged("TriggerPopToken", PropertyChanged); }
        }

        private string _TriggerBubbleText;

        public string TriggerBubbleText
        {
            get { return _TriggerBubbleText; }
            set { _TriggerBubbleText = value; this.RaisePropertyChanged("TriggerBubbleText", PropertyChanged); }
        }

        private bool _TriggerBuff;

        public bool TriggerBuff
        {
            get { return _TriggerBuff; }
            set { _TriggerBuff = value; this.RaisePropertyChanged("TriggerBuff", PropertyChanged); }
        }

        /// <summary>
        /// Starts as true rather than the bool default, so a new instance reports WalkUpFlag as
        /// true until something sets it false.
        /// </summary>
        private bool _WalkUpFlag = true;

        public bool WalkUpFlag
        {
            get { return _WalkUpFlag; }
            set { if (_WalkUpFlag == value) return; _WalkUpFlag = value; this.RaisePropertyChanged("WalkUpFlag", PropertyChanged); }
        }

        private int _ActiveSkillId;

        public int ActiveSkillId
        {
            get { return _ActiveSkillId; }
            set { _ActiveSkillId = value; this.RaisePropertyChanged("ActiveSkillId", PropertyChanged); }
        }

        private bool _triggerEquip;

        public bool TriggerEquip
        {
            get { return _triggerEquip; }
            set { _triggerEquip = value; this.RaisePropertyChanged("TriggerEquip", PropertyChanged); }
        }

        public bool IsMale()
        {
            // True only for id 101; FemaleCharacterId 201, 0 and any other id all give false.
            return PlayerCharacterId == PlayerCharacter.MaleCharacterId;
        }

        private int _TriggerTapGemProgressGain;

        public int TriggerTapGemProgressGain
        {
            get { return _TriggerTapGemProgressGain; }
            set { _TriggerTapGemProgressGain = value; this.RaisePropertyChanged("TriggerTapGemProgressGain", PropertyChanged); }
        }

        private int _TriggerTapTokenProgressGain;

        public int TriggerTapTokenProgressGain
        {
            get { return _TriggerTapTokenProgressGain; }
            set { _TriggerTapTokenProgressGain = value; this.RaisePropertyChanged("TriggerTapTokenProgressGain", PropertyChanged); }
        }
    }

    /// <summary>
    /// String values for UserPlayer.ActionType; each constant's text equals its own name.
    /// </summary>
    public class PlayerActionType
    {
        public const string Idle = "Idle";
        public const string DisableTransition = "DisableTransition";
        public const string Disabled = "Disabled";
        public const string DisableReturn = "DisableReturn";

    }

    /// <summary>
    /// Character ids that are compared against UserPlayer.PlayerCharacterId.
    /// </summary>
    public class PlayerCharacter
    {
        public const int MaleCharacterId = 101;
        public const int FemaleCharacterId = 201;
    }
}
