/*
 * Records a user's state in one named tutorial step and the name of the step it requires, with an
 * observable ActionType that notifies only on change.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserTutorial : INotifyPropertyChanged
    {
        private string _ActionType;

		public event PropertyChangedEventHandler PropertyChanged;

		public int UserTutorialId { get; set; }
		public string TutorialName { get; set; }
        public string RequireTutorialName { get; set; }
        public string ActionType { get { return _ActionType; } set { if (_ActionType == value) return; _ActionType = value; PropertyChangedExtensions.RaisePropertyChanged(this, "ActionType", PropertyChanged); } }

        
    }
}
