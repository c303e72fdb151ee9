// Stand-in for DOTween (DG.Tweening): tweens that interpolate a value over the game loop's time
// and fire their callbacks, holding only the members the game client calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InQuad, OutQuad, InCubic, OutCubic, InQuart, OutQuart, OutQuint, InBack, Flash }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

    public abstract class Tween {
        internal float duration, delay, elapsed, overshoot;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true, relative, playing = true, backwards, active = true, started, playFired;
        internal Sequence owner;
        internal TweenCallback onComplete, onPlay, onRewind;
        internal object target;

        protected Tween() { DOTween.Add(this); }

        public bool IsPlaying() => playing && active;
        public bool IsActive() => active;
        public bool IsComplete() => !playing && !backwards && elapsed >= delay + FullDuration;

        public void Restart(bool includeDelay = true) {
            if (!active) return;
            backwards = false;
            Goto(includeDelay ? 0f : delay);
            SetPlaying(true);
        }

        // Back to the start, paused.
        public void Rewind() {
            if (!active) return;
            SetPlaying(false);
            if (started) Goto(0f);
            onRewind?.Invoke();
        }

        public WaitUntil WaitForCompletion() => new WaitUntil(() => !active || IsComplete());

        internal void SetPlaying(bool value) {
            playing = value;
            if (!value) playFired = false;
        }

        // Full length of one run, loops included (infinite loops count as one).
        internal float FullDuration => duration * Math.Max(1, loops);

        internal void Advance(float dt) {
            if (!active || !playing) return;
            if (!playFired) { playFired = true; onPlay?.Invoke(); }
            elapsed += backwards ? -dt : dt;
            Goto(elapsed);
        }

        internal void Goto(float time) {
            elapsed = time;
            var t = time - delay;
            if (t < 0 && !backwards) return;
            if (!started) { started = true; Start(); }
            var loopsDone = duration <= 0 ? 1 : (int) Math.Floor(Math.Max(0, t) / duration);
            var finished = backwards ? t <= 0 : loops >= 0 && loopsDone >= loops;
            float p;
            // LoopType.Incremental runs like Restart in this stub, while DOTween adds the change
            // once more on each loop.
            if (finished) p = backwards ? 0f : (loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            else {
                p = duration <= 0 ? 1f : (t - loopsDone * duration) / duration;
                if (loopType == LoopType.Yoyo && loopsDone % 2 == 1) p = 1f - p;
            }
            Apply(curve != null ? curve.Evaluate(p) : Eased(ease, p, overshoot));
            if (!finished) return;
            SetPlaying(false);
            if (backwards) onRewind?.Invoke();
            else onComplete?.Invoke();
            if (autoKill && owner == null) Kill();
        }

        internal virtual void Start() { }
        internal abstract void Apply(float t);

        public void Kill(bool complete = false) {
            if (!active) return;
            if (complete) { backwards = false; playing = true; Goto(delay + FullDuration); }
            active = false;
            DOTween.Remove(this);
        }

        static float Eased(Ease e, float p, float overshoot) {
            switch (e) {
                case Ease.Linear: return p;
                case Ease.InQuad: return p * p;
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: return 1f - (float) Math.Pow(1 - p, 3);
                case Ease.InQuart: return p * p * p * p;
                case Ease.OutQuart: return 1f - (float) Math.Pow(1 - p, 4);
                case Ease.OutQuint: return 1f - (float) Math.Pow(1 - p, 5);
                // InBack uses the fixed 1.70158 and ignores the overshoot given to SetEase;
                // DOTween uses that overshoot.
                case Ease.InBack: return p * p * (2.70158f * p - 1.70158f);
                // Flashes between the ends, as many times as the overshoot says.
                case Ease.Flash: {
                    var flashes = Math.Max(1, (int) overshoot);
                    var step = (int) Math.Floor(p * flashes);
                    return p >= 1f ? 1f : step % 2 == 0 ? p * flashes - step : 1f - (p * flashes - step);
                }
                default: return 1f - (1 - p) * (1 - p);
            }
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class TweenerCore<T> : Tweener {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T from, to;
        readonly T endValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add) {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Start() {
            from = getter();
            to = relative && add != null ? add(from, endValue) : endValue;
        }

        internal override void Apply(float t) => setter(lerp(from, to, t));
    }

    public sealed class Sequence : Tween {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal void Add(float at, Tween t) {
            t.owner = this;
            DOTween.Remove(t);
            items.Add((at, t));
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
        }

        internal override void Apply(float p) {
            var time = p * duration;
            foreach (var (at, t) in items) {
                if (time < at + t.delay && !t.started) continue;
                t.backwards = false;
                t.playing = true;
                t.Goto(Math.Min(time - at, t.delay + t.FullDuration));
            }
        }
    }

    public static class DOTween {
        static readonly List<Tween> tweens = new List<Tween>();
        static Updater updater;

        internal static void Add(Tween t) {
            tweens.Add(t);
            if (updater == null) {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<Updater>();
            }
        }
        internal static void Remove(Tween t) => tweens.Remove(t);

        public static Sequence Sequence() => new Sequence {ease = Ease.Linear};

        /// <summary>
        /// DOTween's To takes no lerp or add function; this stub needs the caller to pass both, and
        /// a null add makes a relative tween go to the absolute end value.
        /// </summary>
        public static TweenerCore<T> To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) => new TweenerCore<T>(getter, setter, endValue, duration, lerp, add);

        internal static void Kill(object target, bool complete) {
            foreach (var t in tweens.ToArray()) if (t.target == target) t.Kill(complete);
        }

        // Ticks every live tween once a frame, as DOTween's own hidden component does.
        sealed class Updater : MonoBehaviour {
            void Update() {
                foreach (var t in tweens.ToArray()) t.Advance(Time.deltaTime);
            }
        }
    }
}

namespace DG.Tweening.Core {
    // The base of the animation components placed in prefabs.
    public abstract class ABSAnimationComponent : MonoBehaviour {
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true;
        public Tween tween;
        // The event the prefab sets for the end of the animation (its persistent listeners).
        public UnityEngine.Events.UnityEvent onComplete;

        protected abstract Tween CreateTween();

        void Start() {
            tween = CreateTween();
            tween.duration = duration;
            tween.delay = delay;
            tween.ease = easeType;
            tween.loops = loops;
            tween.loopType = loopType;
            tween.autoKill = false;
            tween.playing = autoPlay;
            if (onComplete != null) tween.onComplete = onComplete.Invoke;
        }

        public void DOPlay() { if (tween != null) tween.playing = true; }
        public void DOPause() { if (tween != null) tween.playing = false; }
        public void DOPlayForward() { if (tween != null) { tween.backwards = false; tween.playing = true; } }
        public void DOPlayBackwards() { if (tween != null) { tween.backwards = true; tween.playing = true; } }
    }
}

namespace DG.Tweening.Plugins.Options {
    // Options of a vector tween; the game only imports the namespace.
    public struct VectorOptions { }
}
