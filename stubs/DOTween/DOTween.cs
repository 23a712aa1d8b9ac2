// A replacement for DOTween written from its callers: tweens advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Only linear easing is played.
    public enum Ease { Linear, OutBack, OutBounce, OutQuad }

    public class Tween
    {
        internal object target;
        internal float delay;
        internal bool killed;
        internal TweenCallback onComplete;

        public void Kill()
        {
            killed = true;
        }

        // Advances by dt; returns the time left over once finished, or -1 while running.
        internal float Step(float dt)
        {
            if (delay > dt)
            {
                delay -= dt;
                return -1;
            }
            dt -= delay;
            delay = 0;
            return Run(dt);
        }

        internal virtual float Run(float dt)
        {
            return dt;
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        float elapsed;
        bool started;

        // begin captures the start value; apply(k) sets the value at k in [0, 1], exactly the end at 1.
        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override float Run(float dt)
        {
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            elapsed += dt;
            if (elapsed < duration)
            {
                apply(elapsed / duration);
                return -1;
            }
            apply?.Invoke(1);
            return elapsed - duration;
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int current;

        // The sequence drives the tween from now on.
        public Sequence Append(Tween t)
        {
            DOTween.live.Remove(t);
            items.Add(t);
            return this;
        }

        internal override float Run(float dt)
        {
            while (current < items.Count)
            {
                Tween t = items[current];
                if (DOTween.Dead(t.target))
                {
                    Kill();
                    return -1;
                }
                float left = t.Step(dt);
                if (left < 0)
                {
                    return -1;
                }
                current++;
                t.onComplete?.Invoke();
                if (killed)
                {
                    return -1;
                }
                dt = left;
            }
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> live = new List<Tween>();
        static Runner runner;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                Advance(Time.deltaTime);
            }
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (!runner)
            {
                // A lost runner means the old world is gone (Host.Reset): its tweens go with it.
                live.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            live.Add(t);
            return t;
        }

        // Safe mode: a destroyed target kills its tween.
        internal static bool Dead(object target)
        {
            return target is UnityEngine.Object o && !o;
        }

        static void Advance(float dt)
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                if (Dead(t.target))
                {
                    t.killed = true;
                    continue;
                }
                if (t.Step(dt) < 0 || t.killed)
                {
                    continue;
                }
                t.killed = true;
                t.onComplete?.Invoke();
            }
            live.RemoveAll(t => t.killed);
        }

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            int a = 0;
            return Add(new Tweener(null, duration, () => a = getter(),
                k => setter(k < 1 ? Mathf.RoundToInt(Mathf.Lerp(a, endValue, k)) : endValue)));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>
        /// Unlike DOTween's Kill, which takes a complete flag and returns how many tweens it
        /// killed, this stub returns nothing and never completes the tweens it kills.
        /// </summary>
        public static void Kill(object target)
        {
            foreach (Tween t in live)
            {
                if (t.target == target)
                {
                    t.killed = true;
                }
            }
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// This stub ignores ignoreTimeScale and counts the delay in scaled Time.deltaTime through
        /// the runner, whereas DOTween's DelayedCall with ignoreTimeScale true, the default, runs
        /// on unscaled time; a Time.timeScale of 0 therefore stops this call but not DOTween's.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Add(new Tweener(null, 0, null, null)).SetDelay(delay).OnComplete(callback);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float F(float a, float b, float k)
        {
            return k < 1 ? Mathf.Lerp(a, b, k) : b;
        }

        static Vector3 V(Vector3 a, Vector3 b, float k)
        {
            return k < 1 ? Vector3.Lerp(a, b, k) : b;
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 a = default;
            return DOTween.Add(new Tweener(t, duration, () => a = t.position, k => t.position = V(a, end, k)));
        }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            float a = 0;
            return DOTween.Add(new Tweener(t, duration, () => a = t.position.x, k =>
            {
                Vector3 p = t.position;
                p.x = F(a, end, k);
                t.position = p;
            }));
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            float a = 0;
            return DOTween.Add(new Tweener(t, duration, () => a = t.position.y, k =>
            {
                Vector3 p = t.position;
                p.y = F(a, end, k);
                t.position = p;
            }));
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 a = default;
            return DOTween.Add(new Tweener(t, duration, () => a = t.localScale, k => t.localScale = V(a, end, k)));
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return t.DOScale(new Vector3(end, end, end), duration);
        }

        // Turns each angle the short way round, ending on exactly the given angles.
        public static Tweener DORotate(this Transform t, Vector3 end, float duration)
        {
            Vector3 a = default, b = default;
            return DOTween.Add(new Tweener(t, duration, () =>
            {
                a = t.eulerAngles;
                b = a + new Vector3(Turn(a.x, end.x), Turn(a.y, end.y), Turn(a.z, end.z));
            }, k => t.eulerAngles = k < 1 ? Vector3.Lerp(a, b, k) : end));
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
        {
            float a = 0;
            return DOTween.Add(new Tweener(t, duration, () => a = t.anchoredPosition.y, k =>
            {
                Vector2 p = t.anchoredPosition;
                p.y = F(a, end, k);
                t.anchoredPosition = p;
            }));
        }

        public static Tweener DOFillAmount(this Image t, float end, float duration)
        {
            float a = 0;
            return DOTween.Add(new Tweener(t, duration, () => a = t.fillAmount, k => t.fillAmount = F(a, end, k)));
        }

        public static Tweener DOColor(this Material t, Color end, float duration)
        {
            Color a = default;
            return DOTween.Add(new Tweener(t, duration, () => a = t.color, k => t.color = k < 1 ? Color.Lerp(a, end, k) : end));
        }
    }
}
