// Replacement for the DG.Tweening (DOTween) library: tweens and sequences advanced by the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutBounce }

    public enum LoopType { Yoyo }

    public abstract class Tween
    {
        internal float duration;
        internal float position;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal Action onStart;
        internal Action onComplete;
        internal object target;
        internal int createdFrame = Time.frameCount;
        internal bool nested;
        private bool started;
        private bool killed;
        private bool completed;

        /// <summary>
        /// This stub has no pause, so IsPlaying always equals IsActive; in DOTween a paused tween
        /// is still active but not playing.
        /// </summary>
        public bool IsActive() { return !killed && !completed; }
        public bool IsPlaying() { return IsActive(); }
        public float Duration(bool includeLoops = true) { return includeLoops ? duration * loops : duration; }
        public void Kill() { killed = true; }

        /// <summary>Jumps to the end, firing what lies on the way and OnComplete.</summary>
        public void Complete()
        {
            if (IsActive())
                Advance(Duration() - position);
        }

        internal void Advance(float delta)
        {
            if (killed)
                return;
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            position = Math.Min(position + delta, Duration());
            int loop = duration > 0f ? Math.Min((int)(position / duration), loops - 1) : 0;
            float local = position - loop * duration;
            Render(local, loop % 2 == 1);
            if (position >= Duration() && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal virtual void Startup() { }
        internal abstract void Render(float time, bool backwards);
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 to;
        private Vector3 from;

        internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 to, float duration, object target)
        {
            this.getter = getter;
            this.setter = setter;
            this.to = to;
            this.duration = duration;
            this.target = target;
            DOTween.Add(this);
        }

        internal override void Startup() { from = getter(); }

        internal override void Render(float time, bool backwards)
        {
            float t = duration > 0f ? time / duration : 1f;
            t = Eased(backwards ? 1f - t : t);
            setter(from + (to - from) * t);
        }

        private float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                default:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
            }
        }
    }

    /// <summary>Nested tweens and callbacks on one timeline; its own ease is linear.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, Action callback)> items = new List<(float, Tween, Action)>();
        private readonly HashSet<int> fired = new HashSet<int>();

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween tween) { return Insert(duration, tween); }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(Action callback) { return InsertCallback(duration, callback); }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.nested = true;
            items.Add((atPosition, tween, null));
            duration = Math.Max(duration, atPosition + tween.Duration());
            return this;
        }

        public Sequence InsertCallback(float atPosition, Action callback)
        {
            items.Add((atPosition, null, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        /// <summary>
        /// This Render ignores backwards, and fired is never cleared. A looped Sequence therefore
        /// replays forward and fires each callback only once in its life. DOTween plays a Yoyo
        /// sequence's odd loops in reverse and fires its callbacks again on each loop.
        /// </summary>
        internal override void Render(float time, bool backwards)
        {
            foreach (int i in Enumerable.Range(0, items.Count).OrderBy(i => items[i].at).ToList())
            {
                (float at, Tween tween, Action callback) = items[i];
                if (time < at)
                    continue;
                if (tween != null)
                    tween.Advance(Math.Min(time - at, tween.Duration()) - tween.position);
                else if (fired.Add(i))
                    callback();
            }
        }
    }

    /// <summary>Advances the running tweens each frame; DOTween makes it on first use.</summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            foreach (Tween tween in DOTween.tweens.ToList())
            {
                if (tween.nested || !tween.IsActive())
                    DOTween.tweens.Remove(tween);
                else if (tween.createdFrame < Time.frameCount)
                    tween.Advance(Time.deltaTime);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent component;

        internal static void Add(Tween tween)
        {
            if (component == null)
            {
                tweens.Clear();
                // DOTween keeps its component across scene loads. Here it is an ordinary object,
                // so after Engine.Reset drops it, the next tween created clears every tween still
                // listed.
                component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tweener(() => new Vector3(getter(), 0f, 0f), v => setter(v.x), new Vector3(endValue, 0f, 0f), duration, null);
        }

        public static int Kill(object target)
        {
            List<Tween> killed = tweens.Where(t => t.target == target && t.IsActive()).ToList();
            killed.ForEach(t => t.Kill());
            return killed.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, Action action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(() => target.position, v => target.position = v, endValue, duration, target);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(() => target.anchoredPosition, v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y),
                new Vector2(endValue, 0f), duration, target);
        }
    }
}
