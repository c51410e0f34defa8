/*
 * Base for bottom panels. Show and Close activate or deactivate the GameObject, either directly or
 * through TransitionIn/TransitionOut, whose default versions call the callback immediately. Close
 * disposes first and stops coroutines last. UpdateTranslateText fills each assigned text from its
 * translation key.
 */
namespace IXNETEC.Views
{
    using System;

    using DG.Tweening;

    using Melsatra;
    using IXNETEC.Managers;
    using IXNETEC.Services;

    using UnityEngine;
    using UnityEngine.UI;

    using Debug = UnityEngine.Debug;
    using Random = UnityEngine.Random;
    public class BaseBottomPanelView : BaseView
    {
        public TranslateTextObject[] TranslateTextList;
        public virtual void Show(bool transition = true)
        {
            if (transition)
            {
                TransitionIn(() =>
                {
                    gameObject.SetActive(true);
                });
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
        public virtual void Close(bool transition = true)
        {
            // Disposal happens before any transition starts.
            Dispose(true);

            if (transition)
            {
                TransitionOut(() =>
                {
                    gameObject.SetActive(false);
                });
            }
            else
            {
                gameObject.SetActive(false);
            }
            StopAllCoroutines();
        }
        /// <summary>
        /// Subclasses can override these to animate. They must call the callback, because the
        /// activation change happens only there.
        /// </summary>
        public virtual void TransitionIn(Action callback)
        {
            callback();
        }
        public virtual void TransitionOut(Action callback)
        {
            callback();
        }
        public virtual void UpdateTranslateText()
        {
            UpdateTranslateFontSize();

            foreach (var entry in TranslateTextList)
            {
                // Entries with no Text assigned are skipped.
                if (entry.TranslateText != null)
                {
                    entry.TranslateText.text = UserService.GetTranslatedNewMessage(entry.TextValue);
                }
            }
        }
    }
}
