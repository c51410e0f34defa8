/*
 * Base for list elements inside a scroll view. It caches game services on first use, hides its
 * first child whenever it lies outside the enclosing ScrollRect's visible height, owns a list of
 * IDisposable subscriptions and applies translated text, font size and font. UpdateScrollRect must
 * run once to cache the scroll references; until then the visibility loop started in OnEnable only
 * waits. OnDestroy leads to Dispose, which disposes and empties the same list that AddDisposable
 * fills and ClearDisposables drains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public abstract class BaseElementView : MonoBehaviour, IDisposable
    {
        private UserService _UserService;
        /// <summary>
        /// Resolved lazily on first get and cached in the backing field; while the cached value is
        /// still null, each get retries the Resolve call. The other service properties below follow
        /// the same pattern.
        /// </summary>
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    _UserService = SC.Resolve<UserService>();
                }
                return _UserService;
            }
        }

        private ViewManager _ViewManager;
        public ViewManager ViewManager
        {
            get
            {
                if (_ViewManager == null)
                {
                    _ViewManager = SC.Resolve<ViewManager>();
                }
                return _ViewManager;
            }
        }

        private EffectManager _EffectManager;
        public EffectManager EffectManager
        {
            get
            {
                if (_EffectManager == null)
                {
                    _EffectManager = SC.Resolve<EffectManager>();
                }
                return _EffectManager;
            }
        }

        private SoundManager _SoundManager;
        public SoundManager SoundManager
        {
            get
            {
                if (_SoundManager == null)
                {
                    _SoundManager = SC.Resolve<SoundManager>();
                }
                return _SoundManager;
            }
        }

        private TapjoyManager _TapjoyManager;
        protected TapjoyManager TapjoyManager
        {
            get
            {
                if (_TapjoyManager == null)
                {
                    _TapjoyManager = SC.Resolve<TapjoyManager>();
                }
                return _TapjoyManager;
            }
        }

        private ScrollRect _scrollRect;
        private RectTransform _selfRectTransform;
        private RectTransform _scrollRectTransform;
        private GameObject _firstChild;
        private bool _shouldShow;


        /// <summary>
        /// Caches the element's RectTransform, the nearest ScrollRect up the hierarchy with its
        /// RectTransform, and the first child, which is the part shown or hidden. The null check
        /// makes later calls do nothing, so the references stay fixed after the first successful
        /// call. The element needs at least one child for GetChild(0).
        /// </summary>
        public void UpdateScrollRect()
        {
            if (_scrollRect == null)
            {
                _selfRectTransform = GetComponent<RectTransform>();
                _scrollRect = this.gameObject.GetComponentInParent<ScrollRect>();
                _scrollRectTransform = _scrollRect.GetComponent<RectTransform>();
                _firstChild = this.transform.GetChild(0).gameObject;
            }
        }

        public void OnEnable()
        {
            StartCoroutine(UpdateShowElement());
        }

        public void OnDisable()
        {
            // Stops every coroutine on this behaviour, including any a subclass started, not only
            // the visibility loop; OnEnable restarts only the visibility loop.
            StopAllCoroutines();
        }

        IEnumerator UpdateShowElement()
        {
            while (true)
            {
                if (_scrollRect != null && _firstChild != null)
                {
                    // Only the vertical offset of the element from the scroll rect's pivot is
                    // compared with the full viewport height. With height 600, a local y of -450
                    // shows the child and -700 hides it.
                    _shouldShow = Mathf.Abs(_scrollRect.transform.InverseTransformPoint(_selfRectTransform.position).y) < _scrollRectTransform.rect.height;
                    if(_shouldShow != _firstChild.activeSelf)
                    {
                        // Only the first child is toggled, so this object stays active and the
                        // loop keeps polling. Writing only on change avoids repeated SetActive
                        // calls.
                        _firstChild.SetActive(_shouldShow);
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
        }

        void OnDestroy()
        {
            Dispose();
        }

        private List<IDisposable> _disposables = new List<IDisposable>();
        protected void AddDisposable(IDisposable disposable)
        {
            _disposables.Add(disposable);
        }

        /// <summary>
        /// Disposes the item even if it was never added; Remove on an absent item leaves the list
        /// unchanged.
        /// </summary>
        protected void RemoveDisposable(IDisposable disposable)
        {
            disposable.Dispose();
            _disposables.Remove(disposable);
        }

        public void ClearDisposables()
        {
            foreach (var d in _disposables)
            {
                d.Dispose();
            }
            _disposables.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing is released; an override that skips the base call leaves
        /// the registered disposables undisposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose of any resources
                foreach (var d in _disposables)
                {
                    d.Dispose();
                }
                _disposables.Clear();
            }
        }

        public TranslateTextObject[] TranslateTextList;
        public TranslationFontSize[] TranslationFontSizeList;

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

        public virtual void UpdateTranslateFontSize()
        {
            foreach (TranslationFontSize entry in TranslationFontSizeList)
            {
                if (entry.TranslateText != null)
                {
                    // Scales the designer's size by the language ratio and truncates: 24 at ratio
                    // 0.9 gives 21.6, stored as 21.
                    int size = (int)(entry.OrgFontSize * UserService.GetTranslationFontSizeRatio());
                    entry.TranslateText.fontSize = size;
                    if (entry.TranslateText.resizeTextForBestFit)
                    {
                        // Caps best-fit so automatic sizing cannot grow past the scaled size.
                        entry.TranslateText.resizeTextMaxSize = size;
                    }

                    // English uses the default font and every other language uses the alternative
                    // font; it is assigned only when it differs from the current one.
                    Font font = UserService.IsEnglish() ?  ViewManager.DefaultFont : ViewManager.OtherLanguageFont;
                    if (font != entry.TranslateText.font)
                    {
                        entry.TranslateText.font = font;
                    }
                }
            }
        }
    }
}
