/*
 * Base for views and panels. It lazily caches game services, including a Facebook service the
 * element base does not offer, and schedules a delayed database commit. It keeps a list of
 * IDisposable subscriptions that are disposed and emptied when the object is destroyed or Dispose
 * is called. Its font-size pass scales the size and swaps the font but, unlike the element base,
 * leaves best-fit limits alone.
 */
using System;
using System.Collections.Generic;
using Melsatra;
using IXNETEC.Services;
using IXNETEC.Managers;
using UnityEngine;

namespace IXNETEC.Views
{
    public abstract class BaseView : MonoBehaviour, IDisposable
    {
        public TranslationFontSize[] TranslationFontSizeList;
        public virtual void UpdateTranslateFontSize()
        {
            foreach (TranslationFontSize entry in TranslationFontSizeList)
            {
                if (entry.TranslateText != null)
                {
                    // Truncating product: 30 at ratio 0.85 gives 25.5, stored as 25.
                    entry.TranslateText.fontSize = (int)(entry.OrgFontSize * UserService.GetTranslationFontSizeRatio());
                    // English keeps the default font; any other language switches to the
                    // alternative font.
                    Font font = UserService.IsEnglish() ?  ViewManager.DefaultFont : ViewManager.OtherLanguageFont;
                    if (font != entry.TranslateText.font)
                    {
                        entry.TranslateText.font = font;
                    }
                }
            }
        }

        private UserService _UserService;
        /// <summary>
        /// Cached after the first non-null Resolve result; the same lazy pattern backs each service
        /// property below.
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

        private IXNETECFacebookService _facebookService;
        protected IXNETECFacebookService FacebookService
        {
            get
            {
                if (_facebookService == null)
                {
                    _facebookService = SC.Resolve<IXNETECFacebookService>();
                }
                return _facebookService;
            }
        }

        /// <summary>
        /// Invoke finds CommitDatabase by name 0.1 s later, so renaming the private method breaks
        /// this without a compile error. Each call queues its own commit.
        /// </summary>
        public void InvokeCommitDatabase()
        {
            Invoke("CommitDatabase", 0.1f);
        }

        private void CommitDatabase()
        {
            UserService.CommitDatabase();
        }

        /// <summary>
        /// Destroying the GameObject releases every registered subscription through Dispose.
        /// </summary>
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
        /// Disposes the item whether or not it is in the list; removing an absent item leaves the
        /// list unchanged.
        /// </summary>
        protected void RemoveDisposable(IDisposable disposable)
        {
            disposable.Dispose();
            _disposables.Remove(disposable);
        }

        /// <summary>
        /// Same effect as Dispose(true), but meant for use while the view lives on, for example
        /// before subscribing again.
        /// </summary>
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
    }
}
