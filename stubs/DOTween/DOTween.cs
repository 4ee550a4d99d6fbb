// Stand-in for DOTween's core (DG.Tweening): tweens, sequences and eases run in memory, advanced once per engine frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InCubic, OutCubic, OutQuart, InBack, OutBack, InCirc, OutCirc, InOutCirc }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    // Base of tweens and sequences: target, delay, life state and the completion callback.
    public abstract class Tween
    {
        internal object target;
        internal float delay, elapsed;
        internal int loops = 1;
        internal bool active = true, started;
        internal System.Action onComplete;

        internal Tween(object target)
        {
            this.target = target;
            DOTween.tweens.Add(this);
        }

        // Played length after the delay (one pass of every loop).
        internal abstract float Length { get; }
        // Captures start values when play begins (after the delay).
        internal abstract void Startup();
        // Applies the state at 'time' seconds after the delay; true once finished.
        internal abstract bool Goto(float time);

        // Moves to 'total' seconds since the first tick, delay included. A destroyed target kills the tween silently.
        internal void MoveTo(float total)
        {
            if (target is Object o && o == null)
            {
                active = false;
                return;
            }
            elapsed = total;
            if (total < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            if (Goto(total - delay))
            {
                active = false;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        // Stops the tween; 'complete' first jumps to the end (not for infinite loops).
        internal void Kill(bool complete)
        {
            if (complete && active && loops >= 0)
            {
                MoveTo(float.MaxValue);
            }
            active = false;
        }
    }

    // A tween of one value: 'setup' reads the start value and returns the setter of eased progress (0..1).
    public class Tweener : Tween
    {
        internal System.Func<System.Action<float>> setup;
        internal float duration, distance;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased;
        System.Action<float> apply;

        internal Tweener(object target, float duration) : base(target)
        {
            this.duration = duration;
        }

        internal override float Length => duration * loops;

        internal override void Startup()
        {
            apply = setup();
            if (speedBased)
            {
                duration = distance / duration;
            }
        }

        internal override bool Goto(float time)
        {
            if (loops >= 0 && time >= duration * loops)
            {
                apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
                return true;
            }
            int loop = (int)(time / duration);
            float p = time / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1 - p;
            }
            apply(Evaluate(ease, p));
            return false;
        }

        static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t = 1 - t; return 1 - t * t * t;
                case Ease.OutQuart: t = 1 - t; return 1 - t * t * t * t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InCirc: return 1 - System.MathF.Sqrt(1 - t * t);
                case Ease.OutCirc: t -= 1; return System.MathF.Sqrt(1 - t * t);
                case Ease.InOutCirc:
                    return t < 0.5f ? (1 - System.MathF.Sqrt(1 - 4 * t * t)) / 2
                        : (System.MathF.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
                default: t = 1 - t; return 1 - t * t; // OutQuad, the default ease
            }
        }

        // Tween builders for a float, a Vector3 and a Color read through get and written through set.
        internal static Tweener Float(object target, System.Func<float> get, System.Action<float> set, float end, float duration)
        {
            var tw = new Tweener(target, duration);
            tw.setup = () =>
            {
                float from = get();
                tw.distance = System.MathF.Abs(end - from);
                return p => set(from + (end - from) * p);
            };
            return tw;
        }

        internal static Tweener Vec(object target, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float duration)
        {
            var tw = new Tweener(target, duration);
            tw.setup = () =>
            {
                Vector3 from = get();
                tw.distance = Vector3.Distance(from, end);
                return p => set(Vector3.LerpUnclamped(from, end, p));
            };
            return tw;
        }

        internal static Tweener Col(object target, System.Func<Color> get, System.Action<Color> set, Color end, float duration)
        {
            var tw = new Tweener(target, duration);
            tw.setup = () =>
            {
                Color a = get();
                return p => set(Color.LerpUnclamped(a, end, p));
            };
            return tw;
        }
    }

    // Tweens played one after another; appended tweens are driven by the sequence only.
    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float duration;

        internal Sequence() : base(null)
        {
        }

        internal override float Length => duration;

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add(t);
            starts.Add(duration);
            duration += t.delay + t.Length;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override bool Goto(float time)
        {
            // At the end every item is pushed past its own end so float rounding cannot leave one unfinished.
            float at = time >= duration ? float.MaxValue : time;
            for (int i = 0; i < items.Count && at >= starts[i]; i++)
            {
                if (items[i].active)
                {
                    items[i].MoveTo(at - starts[i]);
                }
            }
            return time >= duration;
        }
    }

    // Yield instruction that waits while the tween is alive (neither complete nor killed).
    public sealed class TweenWait : CustomYieldInstruction
    {
        readonly Tween tween;

        internal TweenWait(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting => tween.active;
    }

    // The tween manager: one advance per engine frame by Time.deltaTime.
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Host.FrameTick += Update;
            Host.OnReset += () => tweens.Clear();
        }

        // Tweens created during this pass (e.g. in OnComplete) first move on the next frame.
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    t.MoveTo(t.elapsed + dt);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Tweens a value with no target from startValue to endValue, passing it to setter.
        public static Tweener To(System.Action<float> setter, float startValue, float endValue, float duration)
        {
            return Tweener.Float(null, () => startValue, setter, endValue, duration);
        }

        // Kills the running (not nested) tweens whose target is 'target'; returns how many.
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.target == target)
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }
    }

    // Chained settings on tweens.
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tweener
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // The duration given to the shortcut becomes a speed in units per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tweener
        {
            t.speedBased = isSpeedBased;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, System.Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Tweens play on their own from the next frame; kept for callers.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWait(t);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Options of float tweens; callers only import the namespace.
    public struct FloatOptions
    {
    }
}
