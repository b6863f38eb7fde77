// Stand-in for DOTween (DG.Tweening): tweens that really move values frame by frame with the scaled delta time:
// DOTween.To, DOMoveX/DOMoveY/DOScale/DOAnchorPos, Sequence with Append and SetLoops, SetEase, OnUpdate,
// OnComplete, Kill, KillAll. A tween's start value is taken when it starts, as DOTween does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutBack }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate, onComplete;
        internal bool killed, started, nested;
        internal UnityEngine.Object target;

        internal virtual void Setup() { }
        internal abstract void Apply(float t);
        internal virtual void Rewind() { elapsed = 0; }

        // moves the tween on; true when it has finished
        internal virtual bool Advance(float dt)
        {
            if (!started) { started = true; Setup(); }
            elapsed += dt;
            Apply(Evaluate(ease, duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration)));
            onUpdate?.Invoke();
            if (elapsed < duration) return false;
            loopsDone++;
            if (loops < 0 || loopsDone < loops) { Rewind(); return false; }
            onComplete?.Invoke();
            return true;
        }

        /// <summary>
        /// The complete argument is ignored, so the tween is dropped without reaching its end or
        /// calling OnComplete, unlike DOTween, which completes it first when complete is true.
        /// </summary>
        public void Kill(bool complete = false) => killed = true;

        static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -(float)(Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.OutBack:
                    const float c1 = 1.70158f, c3 = c1 + 1;
                    return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action setup;
        readonly Action<float> apply;
        internal Tweener(float duration, Action setup, Action<float> apply, UnityEngine.Object target = null)
        {
            this.duration = duration; this.setup = setup; this.apply = apply; this.target = target;
            DOTween.active.Add(this);
        }
        internal override void Setup() => setup();
        internal override void Apply(float t) => apply(t);
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;
        internal Sequence() { ease = Ease.Linear; DOTween.active.Add(this); }
        public Sequence Append(Tween t)
        {
            t.nested = true;
            items.Add(t);
            duration += t.duration;
            return this;
        }
        /// <summary>
        /// A sequence's ease has no effect in this stub, because its children run at their own
        /// pace, unlike DOTween, where the sequence's ease reshapes its whole timeline.
        /// </summary>
        internal override void Apply(float t) { }
        internal override void Rewind() { index = 0; foreach (var i in items) { i.elapsed = 0; i.loopsDone = 0; } }
        internal override bool Advance(float dt)
        {
            // The next child is advanced by zero, so any time past the finished child's end is
            // lost, unlike DOTween, whose sequence keeps one continuous timeline.
            while (index < items.Count && items[index].Advance(dt)) { index++; dt = 0; }
            onUpdate?.Invoke();
            if (index < items.Count) return false;
            loopsDone++;
            if (loops < 0 || loopsDone < loops) { Rewind(); return false; }
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> active = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return new Tweener(duration, () => start = getter(), t => setter(start + (endValue - start) * t));
        }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return new Tweener(duration, () => start = getter(), t => setter((int)Math.Round(start + (endValue - start) * t)));
        }
        public static Sequence Sequence() => new Sequence();
        /// <summary>
        /// As with Kill, complete is ignored here, whereas DOTween completes every tween first when
        /// it is true.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            int n = active.Count;
            foreach (var t in active) t.killed = true;
            active.Clear();
            return n;
        }

        internal static void Tick(float dt)
        {
            foreach (var t in active.ToList())
            {
                if (t.killed || t.nested) continue;
                if (!ReferenceEquals(t.target, null) && !t.target) { t.killed = true; continue; }
                EngineHost.Guard(() => { if (t.Advance(dt)) t.killed = true; });
            }
            active.RemoveAll(t => t.killed || t.nested);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return new Tweener(duration, () => start = target.position.x, t => { var p = target.position; p.x = start + (endValue - start) * t; target.position = p; }, target);
        }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return new Tweener(duration, () => start = target.position.y, t => { var p = target.position; p.y = start + (endValue - start) * t; target.position = p; }, target);
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(duration, () => start = target.localScale, t => target.localScale = start + (endValue - start) * t, target);
        }
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = Vector2.zero;
            return new Tweener(duration, () => start = target.anchoredPosition, t => target.anchoredPosition = start + (endValue - start) * t, target);
        }
    }
}
