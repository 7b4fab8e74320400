// Stand-in for DOTween (DG.Tweening): the tweens the game starts, ticked once a frame by the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutQuad, OutCubic, OutExpo, OutCirc, OutBack }
    public enum LoopType { Yoyo }

    public abstract class Tween
    {
        internal object id;
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, paused, dead;
        internal TweenCallback onComplete, onUpdate;

        internal abstract void Begin();
        internal abstract void Apply(float p);

        internal void Step(float dt)
        {
            elapsed += dt;
            if (elapsed + 1e-5f < delay) return;
            float t = elapsed - delay;
            bool done = t + 1e-5f >= duration * loops;
            try
            {
                if (!started) { started = true; Begin(); }
                float p = 1;
                int i = 0;
                if (done) i = loops - 1;
                else if (duration > 0) { i = (int)(t / duration); p = t / duration - i; }
                if (i % 2 == 1) p = 1 - p;
                Apply(Evaluate(ease, p));
            }
            catch (Exception e) { Debug.LogException(e); dead = true; return; }
            if (dead) return;
            Call(onUpdate);
            if (done && !dead) { dead = true; Call(onComplete); }
        }

        internal void Rewind()
        {
            elapsed = 0; paused = false;
            if (started) Apply(0);
        }

        static void Call(TweenCallback c)
        {
            try { if (c != null) c(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutBack: float s = 1.70158f, u = t - 1; return 1 + (s + 1) * u * u * u + s * u * u;
                default: return t;
            }
        }
    }

    // One value of type T between a getter and a setter; eval(start, end, p) gives the value at eased position p.
    public class TweenerCore<T> : Tween
    {
        readonly DOGetter<T> get;
        readonly DOSetter<T> set;
        readonly Func<T, T, float, T> eval;
        readonly Func<T, T, T> add;
        T start, end;

        internal TweenerCore(DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> eval, Func<T, T, T> add)
        {
            this.get = get; this.set = set; this.end = end; this.duration = duration; this.eval = eval; this.add = add;
        }

        internal override void Begin()
        {
            start = get();
            // Relative end values work only where an add function was given, as in DOLocalMove.
            // SetRelative on DOScale, DOLocalMoveX or DOTween.To is ignored here, while DOTween
            // offsets those from their start value too.
            if (relative && add != null) end = add(start, end);
        }

        internal override void Apply(float p) { set(eval(start, end, p)); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static TweenerCore<T> Add<T>(UnityEngine.Object target, DOGetter<T> get, DOSetter<T> set, T end, float duration,
            Func<T, T, float, T> eval, Func<T, T, T> add)
        {
            var t = new TweenerCore<T>(get, set, end, duration, eval, add) { target = target };
            tweens.Add(t);
            return t;
        }

        public static TweenerCore<int> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(null, getter, setter, endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * p), null);
        }

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(null, getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, null);
        }

        /// <summary>
        /// Matches only ids set with SetId, where DOTween also matches a tween's target. The same
        /// holds for Play, Pause and Restart.
        /// </summary>
        public static void Kill(object id)
        {
            foreach (var t in tweens) if (Equals(t.id, id)) t.dead = true;
            tweens.RemoveAll(t => t.dead);
        }

        public static void Play(object id) { foreach (var t in tweens) if (Equals(t.id, id)) t.paused = false; }
        public static void Pause(object id) { foreach (var t in tweens) if (Equals(t.id, id)) t.paused = true; }
        public static void Restart(object id) { foreach (var t in tweens) if (Equals(t.id, id)) t.Rewind(); }

        public static void Tick(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.dead) continue;
                if ((object)t.target != null && t.target == null) { t.dead = true; continue; }
                if (!t.paused) t.Step(dt);
            }
            tweens.RemoveAll(t => t.dead);
        }

        public static void Clear()
        {
            foreach (var t in tweens) t.dead = true;
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { t.relative = isRelative; return t; }
        /// <summary>
        /// loopType is ignored, and every odd loop plays backwards as Yoyo does. A count of -1,
        /// which DOTween treats as infinite, here ends the tween at its end value on its first
        /// step.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops; return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return a + (b - a) * p; }
        static Vector2 Lerp(Vector2 a, Vector2 b, float p) { return a + (b - a) * p; }
        static float Lerp(float a, float b, float p) { return a + (b - a) * p; }

        public static TweenerCore<Vector3> DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(t, () => t.localScale, v => t.localScale = v, endValue, duration, Lerp, null);
        }

        public static TweenerCore<Vector3> DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3> DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Lerp, (a, b) => a + b);
        }

        public static TweenerCore<float> DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return DOTween.Add(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; },
                endValue, duration, Lerp, null);
        }

        // Swings the local euler angles around their start by punch, fading out, and ends back at the start.
        public static TweenerCore<Vector3> DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return DOTween.Add(t, () => t.localEulerAngles, v => t.localEulerAngles = v, punch, duration, (a, b, p) =>
            {
                float s = (float)Math.Sin(Math.PI * vibrato * p) * (1 - p);
                return a + b * (s < 0 ? s * elasticity : s);
            }, null);
        }

        public static TweenerCore<float> DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return DOTween.Add(g, () => g.alpha, a => g.alpha = a, endValue, duration, Lerp, null);
        }

        public static TweenerCore<Vector2> DOOffset(this Material m, Vector2 endValue, float duration)
        {
            return DOTween.Add(m, () => m.mainTextureOffset, v => m.mainTextureOffset = v, endValue, duration, Lerp, null);
        }

        public static TweenerCore<Vector2> DOTiling(this Material m, Vector2 endValue, float duration)
        {
            return DOTween.Add(m, () => m.mainTextureScale, v => m.mainTextureScale = v, endValue, duration, Lerp, null);
        }
    }
}
