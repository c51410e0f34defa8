// Stand-in for DOTween (DG.Tweening): nothing animates; a tween sets its end value at once, and its
// OnComplete callback runs when it is played (or at once if it was already played).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear }
    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        internal int loops = 1;
        internal bool played, killed;

        internal void Complete()
        {
            played = true;
            if (!killed && loops >= 0 && onComplete != null) { var cb = onComplete; onComplete = null; cb(); }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(Action apply) { apply(); }
    }

    public sealed class Sequence : Tween { }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The end value is set at once; DOTween moves the target there over duration seconds.
        /// </summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => new Tweener(() => target.localScale = endValue);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration) => new Tweener(() => target.color = endValue);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; return t; }
        /// <summary>
        /// The tween is dropped; DOTween's Append queues it to play after the sequence's earlier
        /// tweens.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t) => s;
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            if (t.played) t.Complete();
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.Complete(); return t; }
        public static void Kill(this Tween t, bool complete = false) { if (complete) t.Complete(); t.killed = true; }
    }
}
