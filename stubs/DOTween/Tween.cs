// Stand-in for DOTween (namespace DG.Tweening): the tween objects, their settings chain (SetEase, SetDelay, SetLoops,
// OnComplete, OnUpdate, OnStart) and the engine that steps them.
// A tween moves its value over game time (Time.deltaTime) once per frame of the player loop, through the host's
// UnityEngine.StandIn.Host.FrameUpdate event. Own small implementation of the calls the game makes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

    /// <summary>Base of every tween. Settings are chained through TweenSettingsExtensions.</summary>
    public abstract class Tween
    {
        internal object target;
        internal Ease ease = Ease.OutQuad;   // DOTween's default ease
        internal float duration;
        internal float delay;
        internal int loops = 1;              // -1 = infinite
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete, onUpdate, onStart;

        internal bool active = true;         // false once killed or completed
        internal bool started;
        internal bool complete;
        internal float delayElapsed;
        internal float elapsed;              // time inside the current loop
        internal int completedLoops;

        /// <summary>Reads the start value (first update after the delay).</summary>
        internal abstract void Startup();
        /// <summary>Applies the value at eased position t (0..1, may overshoot for Back/Elastic).</summary>
        internal abstract void Apply(float easedT, float linearT);

        /// <summary>Kills the tween; with complete=true it first jumps to its end and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            active = false;
            TweenManager.Remove(this);
        }

        /// <summary>Jumps to the end value (loops included) and calls OnComplete.</summary>
        internal void Complete()
        {
            if (!active || loops < 0) return;
            if (!started) { started = true; Startup(); }
            ApplyAt(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            FinishAndNotify();
        }

        /// <summary>True while the tween is alive (its delay counts as playing).</summary>
        public bool IsPlaying() { return active && !complete; }

        internal void ApplyAt(float linearT)
        {
            Apply(Easing.Evaluate(ease, linearT), linearT);
        }

        internal void FinishAndNotify()
        {
            complete = true;
            active = false;
            TweenManager.Remove(this);
            if (onComplete != null) onComplete();
        }

        /// <summary>One frame step of dt seconds; a tween whose Unity target was destroyed is killed.</summary>
        internal void Step(float dt)
        {
            if (!active) return;
            if (TargetDestroyed()) { active = false; TweenManager.Remove(this); return; }

            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null) onStart();
                if (!active) return;
            }

            if (duration <= 0f)
            {
                ApplyAt(1f);
                FinishAndNotify();
                return;
            }

            elapsed += dt;
            while (elapsed >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops)
                {
                    ApplyAt(IsBackwardLoop(completedLoops) ? 0f : 1f);
                    if (onUpdate != null) onUpdate();
                    if (active) FinishAndNotify();
                    return;
                }
                elapsed -= duration;
                completedLoops++;
            }
            float t = elapsed / duration;
            ApplyAt(IsBackwardLoop(completedLoops) ? 1f - t : t);
            if (onUpdate != null) onUpdate();
        }

        private bool IsBackwardLoop(int loopIndex)
        {
            return loopType == LoopType.Yoyo && (loopIndex % 2) == 1;
        }

        private bool TargetDestroyed()
        {
            var unityTarget = target as UnityEngine.Object;
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }
    }

    /// <summary>
    /// A tween that drives one value from its start to an end value. The settings are chained on it (instance methods
    /// here, so that a file that names DG.Tweening types fully qualified, without a using, can chain them too).
    /// </summary>
    public abstract class Tweener : Tween
    {
        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>Waits delay seconds before the tween starts (its start value is read after the delay).</summary>
        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        /// <summary>loops = -1 repeats forever; 0 counts as 1. Incremental loops are played as Restart here.</summary>
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            this.loopType = loopType;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener OnUpdate(TweenCallback action)
        {
            onUpdate = action;
            return this;
        }

        public Tweener OnStart(TweenCallback action)
        {
            onStart = action;
            return this;
        }
    }

    /// <summary>Tweener for a value of type T read by a getter and written by a setter.</summary>
    internal class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private readonly bool hasFixedStart;
        private T startValue;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal ValueTweener(DOSetter<T> setter, T startValue, T endValue, float duration, Func<T, T, float, T> lerp)
            : this(null, setter, endValue, duration, lerp)
        {
            this.startValue = startValue;
            hasFixedStart = true;
        }

        internal override void Startup()
        {
            if (!hasFixedStart) startValue = getter();
        }

        internal override void Apply(float easedT, float linearT)
        {
            setter(lerp(startValue, endValue, easedT));
        }
    }

    /// <summary>Tweener whose value at each position is computed by a function of the start value (punch, text, rotate).</summary>
    internal class CustomTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, float, float, T> valueAt;   // (start, easedT, linearT) -> value
        private T startValue;

        internal CustomTweener(DOGetter<T> getter, DOSetter<T> setter, float duration, Func<T, float, float, T> valueAt)
        {
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            this.valueAt = valueAt;
        }

        internal override void Startup() { startValue = getter(); }

        internal override void Apply(float easedT, float linearT)
        {
            setter(valueAt(startValue, easedT, linearT));
        }
    }

    /// <summary>Keeps the live tweens and steps them once per frame of the host's player loop.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                Host.FrameUpdate += Update;
            }
            tween.target = target;
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.active && (target == null || Equals(t.target, target)))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                try
                {
                    t.Step(dt);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a tween whose target or callback fails is killed and the error logged.
                    Debug.LogWarning("DOTween stand-in: a tween failed and was killed: " + e);
                    t.active = false;
                    Remove(t);
                }
            }
        }
    }
}
