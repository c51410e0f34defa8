/*
 * Base for modal panels. Show and Close toggle the panel, refresh the background overlay, and push
 * or pop the panel on the view manager's stack. Both route through TransitionIn and TransitionOut,
 * which by default run their callback at once, so the transition and direct paths behave alike
 * until a subclass overrides them.
 */
using System;
using IXNETEC.Business;
using UnityEngine;

namespace IXNETEC.Views
{
    public class BasePanelView : BaseView
    {
        public TranslateTextObject[] TranslateTextList;

        /// <summary>
        /// Only text entries are translated here; font sizes come from the inherited list.
        /// </summary>
        public virtual void UpdateTranslateText()
        {
            UpdateTranslateFontSize();
            foreach (TranslateTextObject entry in TranslateTextList)
            {
                if (entry.TranslateText != null)
                {
                    entry.TranslateText.text = UserService.GetTranslatedNewMessage(entry.TextValue);
                }
            }
        }

        public virtual void Show(bool transition = true)
        {
            if (transition)
            {
                TransitionIn(delegate
                {
                    this.gameObject.SetActive(true);
                    ViewManager.UpdateBgOverlay();
                    ViewManager.AddShowPanelToStack(this);
                });
            }
            else
            {
                this.gameObject.SetActive(true);
                ViewManager.UpdateBgOverlay();
                ViewManager.AddShowPanelToStack(this);
            }
        }

        public virtual void Close(bool transition = true)
        {
            // Registered disposables are released before the transition starts, so subscriptions
            // stop updating the panel while it closes.
            Dispose(true);
            if (transition)
            {
                TransitionOut(delegate
                {
                    this.gameObject.SetActive(false);
                    ViewManager.UpdateBgOverlay();
                    ViewManager.RemoveShowPanelInStack(this);
                });
            }
            else
            {
                this.gameObject.SetActive(false);
                ViewManager.UpdateBgOverlay();
                ViewManager.RemoveShowPanelInStack(this);
            }
            // Stops coroutines, such as refresh loops, that a subclass started in Init.
            this.StopAllCoroutines();
        }

        public virtual void TransitionIn(Action callback)
        {
            callback();
        }

        public virtual void TransitionOut(Action callback)
        {
            callback();
        }
    }
}
