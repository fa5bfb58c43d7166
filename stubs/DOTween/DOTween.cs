// Stand-in for DOTween (DG.Tweening): a small tween engine with the members the game calls, ticked once per frame by the host.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public enum Ease { Linear, InOutQuad, OutBounce, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal bool autoKill = true, playing = true, started, complete, killed;
        internal Action onComplete, onUpdate;

        internal abstract void Startup();
        internal abstract void Apply(float f);

        // Moves the tween to `time` seconds since its start; true once it has ended.
        internal bool Goto(float time)
        {
            if (!started) { started = true; Startup(); }
            elapsed = time;
            bool done = duration <= 0 || loops >= 0 && time + 0.0001f >= duration * loops;
            int loop = done ? Math.Max(loops, 1) - 1 : (int)(time / duration);
            float t = done ? 1 : (time - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            Apply(Evaluate(ease, t));
            onUpdate?.Invoke();
            if (done && !killed && !complete) { complete = true; onComplete?.Invoke(); }
            return done;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2);
            }
        }

        // src 只以 Kill() / Kill(false) 调用：停止，不跑完
        public void Kill(bool complete = false) => killed = true;
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal override void Startup() => startup();
        internal override void Apply(float f) => apply(f);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((duration, t));
            duration += t.duration * Math.Max(t.loops, 1);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float f)
        {
            float time = f * duration;
            foreach (var (at, t) in items)
            {
                if (t.killed || t.complete || time < at) continue;
                if (DOTween.TargetGone(t)) { t.killed = true; continue; }
                t.Goto(time - at);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return Add(null, duration, () => start = getter(), f => setter((int)Math.Round(start + (endValue - start) * f)));
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            tweens.Add(s);
            return s;
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static bool TargetGone(Tween t) => (object)t.target != null && t.target == null;

        // One frame of tweening (called by the host's frame loop).
        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || !t.playing || t.complete) continue;
                if (TargetGone(t)) { t.killed = true; continue; }
                try
                {
                    if (t.Goto(t.elapsed + dt) && t.autoKill) t.killed = true;
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Host.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear() => tweens.Clear();

        internal static void Kill(UnityEngine.Object target)
        {
            foreach (var t in tweens)
                if ((object)t.target == target) t.killed = true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, Action action) where T : Tween { t.onUpdate = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return DOTween.Add(target, duration, () => start = target.position,
                f => target.position = start + (endValue - start) * f);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(target, duration, () => start = target.position.x, f =>
            {
                var p = target.position; p.x = start + (endValue - start) * f; target.position = p;
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(target, duration, () => start = target.position.y, f =>
            {
                var p = target.position; p.y = start + (endValue - start) * f; target.position = p;
            });
        }

        public static Tweener DOMoveY(this Rigidbody2D target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(target, duration, () => start = target.position.y, f =>
            {
                var p = target.position; p.y = start + (endValue - start) * f; target.MovePosition(p);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return DOTween.Add(target, duration, () => start = target.localScale,
                f => target.localScale = start + (endValue - start) * f);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>
        /// DOTween's DOKill returns the number of tweens killed and takes an optional complete
        /// flag; this one returns nothing and cannot complete. It also misses tweens already
        /// appended to a Sequence, since Append takes them out of the list it scans.
        /// </summary>
        public static void DOKill(this Component target) => DOTween.Kill(target);
    }
}
