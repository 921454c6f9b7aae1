// Stands in for the DOTween tween library (DG.Tweening): tweens and sequences advanced each frame
// by a hidden MonoBehaviour, with the easing curves, settings and callbacks the game calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only sine, quad and cubic curves exist in this stub; DOTween's Ease also has expo, circ,
    /// elastic, back, bounce and other curves.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public abstract class Tween
    {
        public TweenCallback onComplete, onUpdate;
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal bool autoKill = true, unscaled, playing = true, started, complete, killed, nested;
        internal Ease ease = Ease.Unset;
        internal object target;

        internal virtual bool TargetDead => target is UnityEngine.Object o && !o;

        internal abstract void Apply(float time);
        internal virtual void Startup() { }
        internal abstract void ToStart();

        internal void Advance(float dt)
        {
            if (killed || !playing || complete) return;
            if (TargetDead) { killed = true; return; }
            try
            {
                if (!started) { started = true; Startup(); }
                elapsed += dt;
                if (duration <= 0) { Apply(0); complete = true; }
                else
                {
                    while (elapsed >= duration)
                    {
                        if (loops >= 0 && loopsDone + 1 >= loops) { elapsed = duration; complete = true; break; }
                        Apply(duration);
                        loopsDone++;
                        elapsed -= duration;
                        ToStart();
                    }
                    Apply(elapsed);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: tween killed after an error in its getter/setter: " + e.Message);
                killed = true;
                return;
            }
            onUpdate?.Invoke();
            if (complete)
            {
                if (autoKill) killed = true;
                onComplete?.Invoke();
            }
        }

        internal void Rewind()
        {
            if (started) ToStart();
            elapsed = 0; loopsDone = 0; complete = false; playing = false;
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        internal override bool TargetDead => items.Exists(i => i.t.TargetDead);

        internal void Add(float at, Tween t)
        {
            t.nested = true;
            items.Add((at, t));
            duration = Math.Max(duration, at + Math.Max(0, t.duration));
        }

        /// <summary>
        /// This stub's Sequence has only Append, Join and AppendInterval; DOTween's also offers
        /// Insert, Prepend, AppendCallback and more.
        /// </summary>
        public Sequence Append(Tween t) { lastStart = duration; Add(duration, t); return this; }
        public Sequence Join(Tween t) { Add(lastStart, t); return this; }
        public Sequence AppendInterval(float interval) { lastStart = duration; duration += interval; return this; }

        internal override void Apply(float time)
        {
            foreach (var (at, t) in items)
            {
                if (time < at || t.complete || t.killed) continue;
                if (!t.started) { t.started = true; t.Startup(); }
                float local = Math.Min(time - at, t.duration);
                t.elapsed = local;
                t.Apply(Math.Max(0, local));
                t.onUpdate?.Invoke();
                if (local >= t.duration) { t.complete = true; t.onComplete?.Invoke(); }
            }
        }

        internal override void ToStart()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].t;
                if (t.started) t.ToStart();
                t.complete = false;
            }
        }
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                (a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t)));

        /// <summary>
        /// Color tweening through DOTween.To is internal in this stub, while DOTween exposes it
        /// publicly.
        /// </summary>
        internal static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (t is Tweener) t.ease = defaultEaseType;
            TweenRunner.Tweens.Add(t);
            TweenRunner.Ensure();
            return t;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease == Ease.Unset ? (defaultEaseType == Ease.Unset ? Ease.OutQuad : defaultEaseType) : ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InQuad: return Pow(t, 2, 0);
                case Ease.OutQuad: return Pow(t, 2, 1);
                case Ease.InOutQuad: return Pow(t, 2, 2);
                case Ease.InCubic: return Pow(t, 3, 0);
                case Ease.OutCubic: return Pow(t, 3, 1);
                case Ease.InOutCubic: return Pow(t, 3, 2);
                default: return t;
            }
        }

        // kind 0 = in, 1 = out, 2 = in-out
        static float Pow(float t, int p, int kind)
        {
            if (kind == 0) return (float)Math.Pow(t, p);
            if (kind == 1) return 1 - (float)Math.Pow(1 - t, p);
            return t < 0.5f ? (float)(Math.Pow(2, p - 1) * Math.Pow(t, p)) : 1 - (float)Math.Pow(-2 * t + 2, p) / 2;
        }
    }

    // The hidden object that advances every live tween once a frame, on scaled or unscaled time.
    internal sealed class TweenRunner : MonoBehaviour
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        static TweenRunner instance;

        internal static void Ensure()
        {
            if (instance) return;
            var go = new GameObject("[DOTween]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<TweenRunner>();
        }

        void Update()
        {
            foreach (var t in Tweens.ToArray())
            {
                if (t.nested) continue;
                try { t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { t.killed = true; EngineLoop.Report(e); }
            }
            Tweens.RemoveAll(t => t.killed || t.nested);
        }

        void OnDestroy()
        {
            if (instance == this) { foreach (var t in Tweens) t.killed = true; Tweens.Clear(); instance = null; }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// SetTarget is internal here, while DOTween's SetTarget is a public extension.
        /// </summary>
        internal static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    /// <summary>
    /// Only Play exists here; DOTween also offers Kill, Pause, Restart, Rewind and Complete on
    /// tweens.
    /// </summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration).SetTarget(target);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
            => DOTween.To(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
            => DOTween.To(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T1 endValue;
        readonly Func<T1, T1, float, T1> lerp;
        T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerp)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.lerp = lerp;
        }

        internal override void Startup() { startValue = getter(); }
        internal override void ToStart() { setter(startValue); }

        internal override void Apply(float time)
        {
            float f = duration <= 0 ? 1 : DOTween.Evaluate(ease, Math.Clamp(time / duration, 0, 1));
            setter(lerp(startValue, endValue, f));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}
