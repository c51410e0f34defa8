/*
 * Holds one player's skill: its level, an action-type string with its remaining time, holding
 * cooldown values, per-step upgrade costs, and the linked Skill with its current and next upgrade
 * data. Level, ActionType, ActionRemainTime and Locked notify only on a change.
 * IsActivePlayerSkill decides from SkillId and the linked Skill whether the skill qualifies.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserSkill : INotifyPropertyChanged
    {
        public const string ActionTypeActive = SkillActionType.Active;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserSkillId { get; set; }

        public int SkillId { get; set; }
        private int _Level;

        public int Level
        {
            get { return _Level; }
            set { if (_Level == value) return; _Level = value; this.RaisePropertyChanged("Level", PropertyChanged); }
        }

        private string _ActionType;

        public string ActionType
        {
            get { return _ActionType; }
            set { if (_ActionType == value) return; _ActionType = value; this.RaisePropertyChanged("ActionType", PropertyChanged); }
        }

        private int _ActionRemainTime;
        public int ActionRemainTime
        {
            get { return _ActionRemainTime; }
            set { if (_ActionRemainTime == value) return; _ActionRemainTime = value; this.RaisePropertyChanged("ActionRemainTime", PropertyChanged); }
        }

        public int WorldMapId { get; set; }

        public float LastUpdateTime { get; set; }

        /// <summary>
        /// Plain values, so listeners are not told when they change.
        /// </summary>
        public float HoldingCoolDownTime { get; set; }
        public float HoldingCoolDownRemainTime { get; set; }
        public float HoldingLastUpdateTime { get; set; }

        /// <summary>
        /// Public field created with the instance; its contents change without notification.
        /// </summary>
        public Dictionary<int, long> StepUpgradeCost = new Dictionary<int, long>();

        public Skill Skill { get; set; }

        public SkillUpgrade CurrentSkillUpgrade { get; set; }
        public SkillUpgrade NextSkillUpgrade { get; set; }

        private bool _Locked;

        public bool Locked
        {
            get { return _Locked; }
            set { if (_Locked == value) return; _Locked = value; this.RaisePropertyChanged("Locked", PropertyChanged); }
        }

        public override string ToString()
        {
            return string.Format("[UserSkill: UserSkillId={0}]", UserSkillId);
        }

        public bool IsActivePlayerSkill()
        {
            // Rejects ids 101 to 104, then requires a linked Skill whose DisplayLocation is
            // "Menu". The null test comes first, so a missing Skill gives false instead of
            // throwing. For example, SkillId 105 with DisplayLocation "Menu" is true, and 103 is
            // false whatever Skill holds.
            return SkillId != 101 && SkillId != 102 && SkillId != 103 && SkillId != 104 && Skill != null && Skill.DisplayLocation == "Menu";
        }
    }
}
