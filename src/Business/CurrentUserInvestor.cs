/*
 * Holds the investor the current user is dealing with, and copies its action type, amount and
 * remaining time into separate properties that raise change events. Assigning UserInvestor writes
 * those three values straight into the backing fields, so their own events do not fire; only the
 * UserInvestor change is raised. Assigning null sets them to null and zero. Setting the copied
 * properties later raises their events but does not write back to the UserInvestor object.
 * InvestorLocationData is a plain pair of a world map id and a ratio, which UserInvestor uses to
 * build its route.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class CurrentUserInvestor : INotifyPropertyChanged
    {
        public CurrentUserInvestor()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // UserInvestor
        private UserInvestor _userInvestor;

        public UserInvestor UserInvestor
        {
            get { return _userInvestor; }
            set
            {
                // When value equals the current instance the setter returns early, so assigning
                // the same object again does not re-read its values even if they changed
                // meanwhile.
                if (_userInvestor == value)
                    return;
                _userInvestor = value;

                if (_userInvestor == null)
                {
                    _investorActionTypeChange = null;
                    _investorAmount = 0;
                    _investorRemainTime = 0;
                }
                else
                {
                    _investorActionTypeChange = _userInvestor.ActionType;
                    _investorAmount = _userInvestor.Amount;
                    // The float remaining time is cast to int, which truncates toward zero, so
                    // 12.9 becomes 12.
                    _investorRemainTime = (int)_userInvestor.ActionRemainTime;
                }

                this.RaisePropertyChanged("UserInvestor", PropertyChanged);
            }
        }

        private string _investorActionTypeChange;

        public string InvestorActionTypeChange
        {
            get { return _investorActionTypeChange; }
            set
            {
                if (_investorActionTypeChange == value)
                    return;
                _investorActionTypeChange = value;
                this.RaisePropertyChanged("InvestorActionTypeChange", PropertyChanged);
            }
        }

        private long _investorAmount;

        public long InvestorAmount
        {
            get { return _investorAmount; }
            set
            {
                if (_investorAmount == value)
                    return;
                _investorAmount = value;
                this.RaisePropertyChanged("InvestorAmount", PropertyChanged);
            }
        }

        private int _investorRemainTime;

        public int InvestorRemainTime
        {
            get { return _investorRemainTime; }
            set
            {
                if (_investorRemainTime == value)
                    return;
                _investorRemainTime = value;
                this.RaisePropertyChanged("InvestorRemainTime", PropertyChanged);
            }
        }
    }
    public class InvestorLocationData
    {
        public InvestorLocationData()
        {
        }

        public int WorldMapId { get; set; }
        /// <summary>
        /// UserInvestor keeps this as a fraction but stores it as a whole percentage in its JSON,
        /// so 0.25 is saved as 25.
        /// </summary>
        public float Ratio { get; set; }
    }
}
