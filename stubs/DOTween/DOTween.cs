// Stand-in for the DOTween tween library (DG.Tweening): the members the game calls, doing the real
// work over time. Tweens start by themselves and advance with the engine stand-in's frames; a tween
// whose target has been destroyed is killed without error, and callbacks that throw are logged.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, InQuad, OutQuad, OutElastic }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public delegate void TweenCallback();

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T tween) where T : Tween
        {
            running.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) { running.Remove(tween); }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (!tween.Advance(deltaTime)) running.Remove(tween);
            }
        }

        internal static void Reset() { running.Clear(); }
    }

    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        float elapsed;
        int loopsDone;
        bool done;

        internal abstract float Length { get; }

        public bool IsPlaying() { return !done; }

        public float Duration(bool includeLoops = true)
        {
            if (includeLoops && loops < 0) return float.PositiveInfinity;
            return Length * (includeLoops ? loops : 1);
        }

        // Moves the tween on by deltaTime, restarting it at each new loop; false once it has ended
        // or its target is gone.
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            float t = elapsed - delay;
            if (t < 0) return true;
            bool last = loops >= 0 && t >= Length * loops;
            int loop = last || Length <= 0 ? loopsDone : (int)(t / Length);
            bool alive = true;
            for (; loopsDone < loop; loopsDone++)
            {
                alive &= GoTo(Length);
                Rewind();
            }
            alive &= GoTo(last ? Length : t - loop * Length);
            done = !alive || last;
            return !done;
        }

        // Sets the tween to time t of its current loop; false when its target is gone.
        internal abstract bool GoTo(float t);

        internal abstract void Rewind();
    }

    public class Tweener : Tween
    {
        readonly Object target;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;

        // begin reads the start value when the tween starts and gives back the setter of a fraction.
        internal Tweener(Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override float Length { get { return duration; } }

        internal override bool GoTo(float t)
        {
            if (!target) return false;
            if (apply == null) apply = begin();
            apply(Eased(ease, duration <= 0 ? 1 : t / duration));
            return true;
        }

        internal override void Rewind()
        {
            if (apply != null && target) apply(0);
        }

        static float Eased(Ease ease, float f)
        {
            switch (ease)
            {
                case Ease.Linear: return f;
                case Ease.InSine: return 1 - (float)Math.Cos(f * Math.PI / 2);
                case Ease.InQuad: return f * f;
                case Ease.OutElastic:
                    if (f <= 0 || f >= 1) return f;
                    return (float)(Math.Pow(2, -10 * f) * Math.Sin((f * 10 - 0.75) * 2 * Math.PI / 3) + 1);
                default: return f * (2 - f);
            }
        }
    }

    public class Sequence : Tween
    {
        // Each part starts at its time; parts are kept in the order they were appended.
        readonly List<KeyValuePair<float, object>> parts = new List<KeyValuePair<float, object>>();
        float length, position = -1;

        internal override float Length { get { return length; } }

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            parts.Add(new KeyValuePair<float, object>(length, tween));
            length += tween.Duration();
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            length += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            parts.Add(new KeyValuePair<float, object>(length, callback));
            return this;
        }

        public Sequence Play() { return this; }
        /// <summary>
        /// The argument is ignored and nothing is pooled, whereas DOTween marks a recyclable tween
        /// for reuse once it is killed.
        /// </summary>
        public Sequence SetRecyclable(bool recyclable) { return this; }

        // A nested tween whose target is gone is passed over; the rest of the sequence goes on.
        internal override bool GoTo(float t)
        {
            foreach (var part in parts)
            {
                if (part.Value is Tween tween)
                {
                    if (t >= part.Key && position < part.Key + tween.Length) tween.GoTo(Math.Min(t - part.Key, tween.Length));
                }
                else if (position < part.Key && part.Key <= t)
                {
                    Engine.Run(() => ((TweenCallback)part.Value)());
                }
            }
            position = t;
            return true;
        }

        internal override void Rewind()
        {
            for (int i = parts.Count - 1; i >= 0; i--) (parts[i].Value as Tween)?.Rewind();
            position = -1;
        }
    }

    public class TweenParams
    {
        internal Ease ease = Ease.OutQuad;

        public TweenParams SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            // Only the ease is copied, since this TweenParams holds nothing else; DOTween's SetAs
            // also applies the other settings a TweenParams can carry, such as delay and loops.
            t.ease = tweenParams.ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float duration, Func<Action<float>> begin)
        {
            return DOTween.Add(new Tweener(target, duration, begin));
        }

        static Vector3 Lerp(Vector3 from, Vector3 to, float f) { return from + (to - from) * f; }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Vector3 from = target.position;
                return f => target.position = Lerp(from, endValue, f);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return f => target.localScale = Lerp(from, endValue, f);
            });
        }

        // Fast and FastBeyond360 turn to the given angle (Fast the short way round); the AxisAdd
        // modes turn by it.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, duration, () =>
            {
                bool local = mode == RotateMode.LocalAxisAdd;
                float from = local ? target.angle : target.worldAngle;
                // Only the z angle of endValue is used and x and y are ignored, unlike DOTween,
                // which rotates about all three axes.
                float to = mode == RotateMode.WorldAxisAdd || local ? from + endValue.z : endValue.z;
                if (mode == RotateMode.Fast) to = from + (((to - from) % 360 + 540) % 360 - 180);
                return f =>
                {
                    float a = from + (to - from) * f;
                    if (local) target.angle = a;
                    else target.rotation = new Quaternion(a);
                };
            });
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return To(target, duration, () =>
            {
                Vector3 from = target.localScale;
                // elasticity is ignored here; in DOTween it sets how far the punch swings back
                // past the starting scale.
                return f => target.localScale = from + punch * ((float)Math.Sin(f * Math.PI * vibrato) * (1 - f));
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Color from = target.color;
                return f => target.color = new Color(from.r + (endValue.r - from.r) * f, from.g + (endValue.g - from.g) * f,
                    from.b + (endValue.b - from.b) * f, from.a + (endValue.a - from.a) * f);
            });
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float from = target.color.a;
                return f => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * f);
            });
        }
    }
}
