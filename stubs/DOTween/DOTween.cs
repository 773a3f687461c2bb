// Stand-in for DOTween (DG.Tweening): tweens that move their value from its value at start to the end
// value over game time, linearly whatever the ease, then run OnComplete; sequences play their parts
// in turn. A tween whose target is destroyed stops silently.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
        OutBounce,
    }

    public abstract class Tween
    {
        internal object target;
        internal TweenCallback onUpdate, onComplete;

        internal virtual bool Dead => target is UnityEngine.Object o && !o;

        // True once the tween is over.
        internal abstract bool Step(float dt);
    }

    public sealed class Tweener : Tween
    {
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;

        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override bool Step(float dt)
        {
            if (Dead)
            {
                return true;
            }
            apply = apply ?? begin();
            elapsed += dt;
            float k = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(k);
            onUpdate?.Invoke();
            if (k < 1)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> parts = new List<Tween>();

        internal override bool Dead => base.Dead || parts.Any(p => p.Dead);

        public Sequence Append(Tween t)
        {
            DOTween.running.Remove(t);
            parts.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            parts.Add(new Tweener(null, interval, () => k => { }));
            return this;
        }

        internal override bool Step(float dt)
        {
            if (Dead)
            {
                return true;
            }
            while (parts.Count > 0 && parts[0].Step(dt))
            {
                parts.RemoveAt(0);
                dt = 0;
            }
            onUpdate?.Invoke();
            if (parts.Count > 0)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                int start = getter();
                return k => setter((int)Math.Round(start + (endValue - start) * k));
            }));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            running.Add(tween);
            return tween;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in running.ToList())
            {
                if (running.Contains(t) && t.Step(dt))
                {
                    running.Remove(t);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(t, duration, () =>
            {
                Vector3 start = t.localScale;
                return k => t.localScale = start + (endValue - start) * k;
            }));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(t, duration, () =>
            {
                Vector3 start = t.position;
                return k => t.position = start + (endValue - start) * k;
            }));
        }

        // Shakes the scale by punch, fading out, and ends where it began.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return DOTween.Add(new Tweener(t, duration, () =>
            {
                Vector3 start = t.localScale;
                return k => t.localScale = start + punch * (float)(Math.Sin(k * Math.PI * vibrato) * (1 - k));
            }));
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(r, duration, () =>
            {
                float start = r.color.a;
                return k => r.color = new Color(r.color.r, r.color.g, r.color.b, start + (endValue - start) * k);
            }));
        }

        public static int DOKill(this Component t, bool complete = false)
        {
            return DOTween.running.RemoveAll(tween => ReferenceEquals(tween.target, t));
        }
    }
}
