// Stand-in for DOTween's DG.Tweening.DOTween and its tween classes (DOTween is not here; see README).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // One tweener of a value of type T, from the value found when it starts (or From's value) to endValue.
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T startValue, endValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.lerp = lerp;
        }

        internal override void Begin() { startValue = getter(); }
        internal override void Apply(float t) { setter(t >= 1f ? endValue : lerp(startValue, endValue, t)); }
        internal override void SwapToFrom()
        {
            startValue = endValue;
            endValue = getter();
            started = true;
            setter(startValue);
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Only the eases the game names; the stand-in moves every tween linearly.
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuint, OutCirc, InOutElastic, OutBack, OutBounce }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal object id;
        internal float duration, delay, elapsed;
        internal bool isIndependentUpdate, started, isComplete, killed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;

        internal abstract void Begin();
        internal abstract void Apply(float t);
        internal abstract void SwapToFrom();

        // Runs the tween to its end value now and calls OnUpdate, then OnComplete (once).
        internal void GoToEnd()
        {
            if (killed || isComplete) return;
            if (!started) { started = true; Begin(); }
            Apply(1f);
            if (onUpdate != null) onUpdate();
            isComplete = true;
            killed = true;
            if (onComplete != null) onComplete();
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        // Every live tween; the engine's frame loop advances them once a frame through Tick.
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t), null);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t)), null);
        }

        internal static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, UnityEngine.Object target)
        {
            return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped), target);
        }

        internal static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, UnityEngine.Object target)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t), target);
        }

        internal static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration, UnityEngine.Object target)
        {
            return Add(new TweenerCore<Quaternion>(getter, setter, endValue, duration, Quaternion.Slerp), target);
        }

        private static Tweener Add(Tweener t, UnityEngine.Object target)
        {
            t.target = target;
            tweens.Add(t);
            return t;
        }

        // Called by the engine's frame loop once a frame: delays count down, started tweens move
        // linearly over their duration, finished ones get their end value and call OnComplete.
        // A tween whose target object was destroyed stops without completing.
        internal static void Tick(float dt, float unscaledDt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if ((object)t.target != null && t.target == null) { t.killed = true; continue; }
                try
                {
                    t.elapsed += t.isIndependentUpdate ? unscaledDt : dt;
                    float played = t.elapsed - t.delay + 1e-4f; // the margin absorbs the sum of frame times
                    if (played < 0f) continue;
                    if (!t.started) { t.started = true; t.Begin(); }
                    if (played >= t.duration) { t.GoToEnd(); continue; }
                    float p = played / t.duration;
                    t.Apply(p);
                    if (t.onUpdate != null) t.onUpdate();
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        // Kills the live tweens whose id or target is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || (!Equals(t.id, targetOrId) && !Equals(t.target, targetOrId))) continue;
                t.Kill(complete);
                killed++;
            }
            return killed;
        }

        // Drops every tween at once (the engine's Reset).
        internal static void Clear() { tweens.Clear(); }
    }
}
