using System.Collections.Generic;
using System.Linq;
using Melsatra;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// Shows each started tutorial step as a child named after it, so a child means a step is
    /// showing. It has no other children.
    /// </summary>
    public class TutorialListView : BaseView
    {
        private Dictionary<string, GameObject> _stepDictionary = new Dictionary<string, GameObject>();

        public void Init()
        {
            foreach (var userTutorial in UserService.UserTutorialDictionary.Values)
            {
                AddDisposable(PropertyWeakSubscription.Subscribe(userTutorial, () => userTutorial.ActionType, OnTutorialChanged));
            }
            OnTutorialChanged();
        }

        public void OnTutorialChanged()
        {
            foreach (var userTutorial in UserService.UserTutorialDictionary.Values)
            {
                bool started = userTutorial.ActionType == "Started";
                if (started && !_stepDictionary.ContainsKey(userTutorial.TutorialName))
                {
                    var step = new GameObject(userTutorial.TutorialName);
                    step.transform.SetParent(transform);
                    _stepDictionary[userTutorial.TutorialName] = step;
                }
                else if (!started && _stepDictionary.ContainsKey(userTutorial.TutorialName))
                {
                    GameObject.Destroy(_stepDictionary[userTutorial.TutorialName]);
                    _stepDictionary.Remove(userTutorial.TutorialName);
                }
            }
        }

        /// <summary>
        /// The step's own tap: finishes the earliest started step.
        /// </summary>
        public void OnNextButtonClick()
        {
            var userTutorial = UserService.UserTutorialDictionary.Values.FirstOrDefault(x => x.ActionType == "Started");
            if (userTutorial != null)
            {
                SoundManager.PlayButtonGeneral();
                FinishStep(userTutorial.TutorialName);
            }
        }

        /// <summary>
        /// Finishes a started step and starts the step that requires it. Does nothing for a step
        /// that is not started, so buttons may call it on every tap.
        /// </summary>
        public void FinishStep(string tutorialName)
        {
            if (UserService.IsTutorialStarted(tutorialName))
            {
                UserService.CheckFinishTutorial(tutorialName);
                var nextTutorial = UserService.UserTutorialDictionary.Values.FirstOrDefault(x => x.RequireTutorialName == tutorialName);
                if (nextTutorial != null)
                {
                    UserService.CheckStartTutorial(nextTutorial.TutorialName);
                }
            }
        }
    }
}
