// Stands in for DOTween (namespace DG.Tweening): runs tweens on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, OutQuart, OutBack, InExpo, InBack, InOutSine }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, pos;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, started, killed;
        internal TweenCallback onUpdate, onComplete;

        internal Tween() { DOTween.running.Add(this); }
        internal float Len => delay + duration * Math.Max(loops, 1);
        internal virtual void OnStart() { }
        internal abstract void Apply(float e, int loop);

        // Moves to time p since the tween was started (delay included); true when finished or killed.
        internal bool Set(float p)
        {
            if (killed || target is UnityEngine.Object o && !o) return killed = true;
            pos = p;
            float t = p - delay;
            if (t < 0) return false;
            if (!started) { started = true; OnStart(); }
            int n = loops < 0 ? int.MaxValue : Math.Max(loops, 1);
            bool done = loops >= 0 && t >= duration * n;
            int l = duration > 0 ? (int)Math.Min(t / duration, n - 1) : n - 1;
            float f = done || duration <= 0 ? 1 : Math.Min(t / duration - l, 1);
            if (loopType == LoopType.Yoyo && l % 2 == 1) f = 1 - f;
            Apply(f >= 1 ? 1 : Eval(f), l);
            onUpdate?.Invoke();
            if (done && !killed) onComplete?.Invoke();
            return done;
        }

        float Eval(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.OutBack: return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (t - 1) * (t - 1);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.InOutSine: return (1 - (float)Math.Cos(Math.PI * t)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    // Tweens a Vector3 through a getter/setter; floats, ints and Vector2 are carried in it.
    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        Vector3 start, end, change;
        readonly bool relative;
        internal int vibrato = -1;
        internal float elasticity;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool relative = false)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.relative = relative;
        }

        internal override void OnStart()
        {
            start = getter();
            if (vibrato >= 0) return;
            if (relative) end = start + end;
            change = end - start;
        }

        internal override void Apply(float e, int loop)
        {
            if (vibrato >= 0)
            {
                float s = (float)Math.Sin(e * Math.PI * vibrato);
                setter(start + end * ((s < 0 ? s * elasticity : s) * (1 - e)));
                return;
            }
            Vector3 k = change * (loopType == LoopType.Incremental ? loop : 0);
            setter((start + k) * (1 - e) + (end + k) * e);
        }
    }

    public class Sequence : Tween
    {
        readonly List<(Tween t, float at)> items = new List<(Tween, float)>();
        float last;

        internal Sequence() { ease = Ease.Linear; }
        public Sequence Append(Tween t) => Add(t, duration);
        public Sequence Join(Tween t) => Add(t, last);

        Sequence Add(Tween t, float at)
        {
            DOTween.running.Remove(t);
            items.Add((t, last = at));
            duration = Math.Max(duration, at + t.Len);
            return this;
        }

        // Later items first, so the ones already playing get the last word.
        internal override void Apply(float e, int loop)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var (t, at) = items[i];
                float p = e >= 1 ? t.Len : Math.Clamp(e * duration - at, 0, t.Len);
                if (p != t.pos) t.Set(p);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        static DOTween() { Engine.Updated += Update; }

        static void Update(float dt, float udt)
        {
            foreach (Tween t in running.ToArray())
                if (t.Set(t.pos + (t.unscaled ? udt : dt))) running.Remove(t);
        }

        public static Tweener To(Func<float> g, Action<float> s, float end, float d) =>
            new Tweener(null, () => new Vector3(g(), 0, 0), v => s(v.x), new Vector3(end, 0, 0), d);
        public static Tweener To(Func<int> g, Action<int> s, int end, float d) =>
            new Tweener(null, () => new Vector3(g(), 0, 0), v => s((int)Math.Round(v.x)), new Vector3(end, 0, 0), d);
        public static Sequence Sequence() => new Sequence();

        public static void Kill(object target, bool complete = false)
        {
            foreach (Tween t in running.ToArray())
                if (t.target == target)
                {
                    if (complete) t.Set(t.Len);
                    t.killed = true; running.Remove(t);
                }
        }

        public static void KillAll()
        {
            foreach (Tween t in running) t.killed = true;
            running.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e; return t; }
        public static T SetLoops<T>(this T t, int n, LoopType l = LoopType.Restart) where T : Tween
        {
            t.loops = n; t.loopType = l; return t;
        }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetDelay<T>(this T t, float d) where T : Tween { t.delay = d; return t; }
        public static T SetUpdate<T>(this T t, bool unscaled) where T : Tween { t.unscaled = unscaled; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback c) where T : Tween { t.onUpdate = c; return t; }
        public static T OnComplete<T>(this T t, TweenCallback c) where T : Tween { t.onComplete = c; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, float e, float d) => t.DOScale(new Vector3(e, e, e), d);
        public static Tweener DOScale(this Transform t, Vector3 e, float d) =>
            new Tweener(t, () => t.localScale, v => t.localScale = v, e, d);
        /// <summary>
        /// Euler angles are blended component by component from the current to the end values, so a
        /// turn from 350 to 10 degrees passes back through 180, unlike DOTween's Fast mode, which
        /// takes the shortest way round.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 e, float d, RotateMode m = RotateMode.Fast) =>
            new Tweener(t, () => t.eulerAngles, v => t.eulerAngles = v, e, d, m == RotateMode.LocalAxisAdd);
        public static Tweener DOLocalRotate(this Transform t, Vector3 e, float d, RotateMode m = RotateMode.Fast) =>
            new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, e, d, m == RotateMode.LocalAxisAdd);
        public static Tweener DOLocalMoveX(this Transform t, float e, float d) => new Tweener(t,
            () => t.localPosition, v => { Vector3 p = t.localPosition; p.x = v.x; t.localPosition = p; }, new Vector3(e, 0, 0), d);
        public static Tweener DOMove(this Transform t, Vector3 e, float d) =>
            new Tweener(t, () => t.position, v => t.position = v, e, d);
        public static Tweener DOMoveY(this Transform t, float e, float d) => new Tweener(t,
            () => t.position, v => { Vector3 p = t.position; p.y = v.y; t.position = p; }, new Vector3(0, e, 0), d);
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
            new Tweener(t, () => t.localScale, v => t.localScale = v, punch, d) { vibrato = vibrato, elasticity = elasticity, ease = Ease.Linear };
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 e, float d) =>
            new Tweener(t, () => t.anchoredPosition, v => t.anchoredPosition = v, e, d);
        public static Tweener DOOffset(this Material m, Vector2 e, float d) =>
            new Tweener(m, () => m.mainTextureOffset, v => m.mainTextureOffset = v, e, d);
        public static Tweener DOTiling(this Material m, Vector2 e, float d) =>
            new Tweener(m, () => m.mainTextureScale, v => m.mainTextureScale = v, e, d);
        public static Tweener DOFade(this AudioSource a, float e, float d) =>
            new Tweener(a, () => new Vector3(a.volume, 0, 0), v => a.volume = v.x, new Vector3(e, 0, 0), d);
        public static void DOKill(this Component c) => DOTween.Kill(c);
    }
}
