// Stand-in for DOTween (DG.Tweening): a plain replacement written for this project from what its
// code calls, not the maker's library. Tweens run on the engine stand-in's frames, on scaled time,
// and move their targets.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InBack,
        OutBack
    }

    public enum RotateMode
    {
        LocalAxisAdd
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object m_target;
        internal float m_duration;
        internal float m_elapsed;
        /// <summary>
        /// Tweens here default to Linear easing; DOTween's own default is OutQuad, so motion with
        /// no SetEase is evenly paced here and eased in DOTween.
        /// </summary>
        internal Ease m_ease = Ease.Linear;
        internal bool m_started;
        internal bool m_paused;
        internal bool m_nested;

        internal bool targetGone => m_target is UnityEngine.Object o && o == null;

        /// <summary>
        /// Returns nothing here, while DOTween's Pause returns the tween for chaining.
        /// </summary>
        public void Pause()
        {
            m_paused = true;
        }

        // Moves to the given time; returns true once the end is reached.
        internal virtual bool goTo(float time)
        {
            if (!m_started)
            {
                m_started = true;
                begin();
            }
            m_elapsed = Math.Min(time, m_duration);
            apply(m_duration <= 0 ? 1 : DOTween.ease(m_ease, m_elapsed / m_duration));
            return time >= m_duration;
        }

        internal virtual void begin()
        {
        }

        internal virtual void apply(float t)
        {
        }
    }

    // Takes its start value when it starts and reaches the end value at its duration.
    public class Tweener : Tween
    {
        readonly Action m_begin;
        readonly Action<float> m_apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            m_target = target;
            m_duration = duration;
            m_begin = begin;
            m_apply = apply;
            DOTween.s_tweens.Add(this);
        }

        internal override void begin() => m_begin();

        internal override void apply(float t) => m_apply(t);
    }

    public class Sequence : Tween
    {
        class Item
        {
            public float m_at;
            public Tween m_tween;
            public TweenCallback m_callback;
            public bool m_done;
        }

        readonly List<Item> m_items = new List<Item>();
        int m_loops = 1;

        internal Sequence()
        {
            DOTween.s_tweens.Add(this);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.m_nested = true;
            m_items.Add(new Item { m_at = atPosition, m_tween = t });
            m_duration = Math.Max(m_duration, atPosition + t.m_duration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            m_items.Add(new Item { m_at = atPosition, m_callback = callback });
            m_duration = Math.Max(m_duration, atPosition);
            return this;
        }

        public Sequence Append(Tween t) => Insert(m_duration, t);

        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(m_duration, callback);

        public Sequence AppendInterval(float interval)
        {
            m_duration += interval;
            return this;
        }

        // -1 loops forever.
        public Sequence SetLoops(int loops)
        {
            m_loops = loops;
            return this;
        }

        internal override bool goTo(float time)
        {
            float at = m_duration <= 0 ? time : DOTween.ease(m_ease, Math.Min(time, m_duration) / m_duration) * m_duration;
            foreach (Item item in m_items.ToArray())
            {
                if (item.m_done || at < item.m_at)
                {
                    continue;
                }
                if (item.m_callback != null)
                {
                    item.m_done = true;
                    DOTween.call(item.m_callback);
                }
                else if (!item.m_tween.targetGone)
                {
                    item.m_done = item.m_tween.goTo(at - item.m_at);
                }
            }
            if (time < m_duration)
            {
                return false;
            }
            if (m_loops < 0 || --m_loops > 0)
            {
                m_elapsed -= m_duration;
                foreach (Item item in m_items)
                {
                    item.m_done = false;
                    if (item.m_tween != null)
                    {
                        item.m_tween.m_started = false;
                    }
                }
                return false;
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        // Called by the engine stand-in once a frame with the scaled frame time.
        internal static void update(float dt)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                // A paused tween is dropped on the next frame in this stub and can never resume.
                // DOTween keeps a paused tween alive until it is played again or killed.
                if (t.m_nested || t.m_paused || t.targetGone)
                {
                    s_tweens.Remove(t);
                    continue;
                }
                t.m_elapsed += dt;
                if (t.goTo(t.m_elapsed))
                {
                    s_tweens.Remove(t);
                }
            }
        }

        internal static void clear()
        {
            s_tweens.Clear();
        }

        internal static void call(TweenCallback callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in a tween callback: " + e);
            }
        }

        internal static float ease(Ease ease, float t)
        {
            const float c1 = 1.70158f;
            const float c3 = c1 + 1;
            switch (ease)
            {
                case Ease.InBack:
                    return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack:
                    float u = t - 1;
                    return 1 + c3 * u * u * u + c1 * u * u;
                default:
                    return t;
            }
        }

        internal static void pause(object target)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (ReferenceEquals(t.m_target, target))
                {
                    t.m_paused = true;
                }
            }
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            DOTween.s_tweens.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // Moves one axis of the local position and leaves the others to other tweens.
        static Tweener move(Transform target, float duration, float endValue, Func<Vector3, float> get, Func<Vector3, float, Vector3> set)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = get(target.localPosition), t => target.localPosition = set(target.localPosition, from + (endValue - from) * t));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return move(target, duration, endValue, p => p.x, (p, v) => new Vector3(v, p.y, p.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return move(target, duration, endValue, p => p.y, (p, v) => new Vector3(p.x, v, p.z));
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return move(target, duration, endValue, p => p.z, (p, v) => new Vector3(p.x, p.y, v));
        }

        // Each angle takes the shorter way round.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            Vector3 by = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                from = target.localEulerAngles;
                by = new Vector3(turn(endValue.x - from.x), turn(endValue.y - from.y), turn(endValue.z - from.z));
            }, t => target.localEulerAngles = from + by * t);
        }

        static float turn(float a)
        {
            a %= 360;
            return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
        }

        // LocalAxisAdd turns by the given angles about the object's own axes.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion from = Quaternion.identity;
            return new Tweener(target, duration, () => from = target.localRotation, t => target.localRotation = from * Quaternion.Euler(endValue * t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale, t => target.localScale = Vector3.Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Moves to the end point along arcs of the given height, one per jump.
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localPosition, t =>
            {
                float s = t * numJumps % 1;
                float arc = t >= 1 ? 0 : jumpPower * 4 * s * (1 - s);
                target.localPosition = Vector3.Lerp(from, endValue, t) + new Vector3(0, arc, 0);
            });
        }

        public static void DOKill(this Component target)
        {
            DOTween.s_tweens.RemoveAll(t => ReferenceEquals(t.m_target, target));
        }

        public static void DOPause(this Transform target)
        {
            DOTween.pause(target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.fillAmount, t => target.fillAmount = from + (endValue - from) * t);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.color.a, t =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * t;
                target.color = c;
            });
        }
    }
}
