/*
 * Per-user decoration trader state: the decoration it holds, its current action and the time left
 * on it, plus discount, pause and update-time fields. DecorationId, ActionType, ActionRemainTime
 * and Decoration notify through PropertyChanged when they change, while Discount, LastUpdateTime
 * and Paused do not. Reset clears the decoration and puts the trader into cooldown.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserDecorationTrader : INotifyPropertyChanged
    {
        /// <summary>
        /// These are arriving and leaving action values. Reset writes SkillActionType.Cooldown
        /// instead, so ActionType can hold strings from either class.
        /// </summary>
        public const string ActionTypeComeTransition = "ComeTransition";
        public const string ActionTypeLeaveTransition = "LeaveTransition";

        private int _DecorationId;
        private string _ActionType;
        private int _ActionRemainTime;

        private Decoration _Decoration;

        public UserDecorationTrader()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserDecorationTraderId { get; set; }

        public int DecorationId
        {
            get
            {
                return _DecorationId;
            }
            set
            {
                if (_DecorationId == value) { return; }
                _DecorationId = value;
                this.RaisePropertyChanged("DecorationId", PropertyChanged);
            }
        }

        public string ActionType
        {
            get
            {
                return _ActionType;
            }
            set
            {
                if (_ActionType == value) { return; }
                _ActionType = value;
                this.RaisePropertyChanged("ActionType", PropertyChanged);
            }
        }

        public int ActionRemainTime
        {
            get
            {
                return _ActionRemainTime;
            }
            set
            {
                if (_ActionRemainTime == value) { return; }
                _ActionRemainTime = value;
                this.RaisePropertyChanged("ActionRemainTime", PropertyChanged);
            }
        }

        public float Discount { get; set; }

        public float LastUpdateTime { get; set; }

        public Decoration Decoration
        {
            get
            {
                return _Decoration;
            }
            set
            {
                // Compared with ==, so assigning the same Decoration again skips notification.
                if (_Decoration == value) { return; }
                _Decoration = value;
                this.RaisePropertyChanged("Decoration", PropertyChanged);
            }
        }

        public bool Paused { get; set; }

        /// <summary>
        /// Clears the decoration and discount and starts a cooldown of defaultCoolDownTime, which
        /// is 240 unless given; for example, Reset(60) sets ActionRemainTime to 60. Paused and
        /// LastUpdateTime are left as they were.
        /// </summary>
        public void Reset(int defaultCoolDownTime = 240)
        {
            // Decoration is cleared before DecorationId, so a listener reacting to Decoration
            // still sees the old DecorationId.
            Decoration = null;
            DecorationId = 0;
            Discount = 0f;
            ActionRemainTime = defaultCoolDownTime;
            // Set last, so a listener reacting to ActionType already sees the new
            // ActionRemainTime. On a trader that is already reset, each setter returns early and
            // no events fire.
            ActionType = SkillActionType.Cooldown;
        }
    }
}
