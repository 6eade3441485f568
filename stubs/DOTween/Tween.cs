// Stand-in for DOTween's Tween, Tweener, Sequence and their settings (Demigiant): plain timelines; not the real library.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, seqStart;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, speedBased, autoKill = true, isPlaying = true, started, completed, killed;
        internal TweenCallback onComplete;
        float _delayElapsed, _position;

        internal Tween() { }

        // Time elapsed over all loops, the delay left out; setting it applies the value at once.
        public float fullPosition
        {
            get { return _position; }
            set { Goto(value); }
        }

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal void Step(float dt)
        {
            if (!isPlaying) return;
            if (_delayElapsed < delay)
            {
                _delayElapsed += dt;
                if (_delayElapsed < delay) return;
                dt = _delayElapsed - delay;
            }
            Goto(_position + dt);
        }

        internal void Goto(float to)
        {
            if (!started) Startup();
            _delayElapsed = delay;
            float from = _position;
            _position = Mathf.Clamp(to, 0, Full);
            Render(from, _position);
            if (killed) return;
            if (_position < Full)
            {
                completed = false;
            }
            else if (!completed)
            {
                completed = true;
                isPlaying = false;
                if (onComplete != null) onComplete();
                if (autoKill) DoKill(false);
            }
        }

        internal int Loop(float t)
        {
            if (duration <= 0) return loops > 0 ? loops - 1 : 0;
            int k = (int)(t / duration);
            return loops >= 0 && k >= loops ? loops - 1 : k;
        }

        internal virtual void Startup()
        {
            started = true;
        }

        internal abstract void Render(float from, float to);

        internal virtual void DoKill(bool complete)
        {
            if (killed) return;
            if (complete && loops >= 0) Goto(float.MaxValue);
            killed = true;
            DOTween.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        internal DOGetter<float> startup;
        internal DOSetter<float> apply;

        internal Tweener() { }

        internal override void Startup()
        {
            base.Startup();
            float change = startup();
            if (speedBased) duration = change / duration;
        }

        internal override void Render(float from, float to)
        {
            int k = Loop(to);
            float e = Evaluate(duration > 0 ? (to - k * duration) / duration : 1);
            try
            {
                apply(loopType == LoopType.Incremental ? k + e : e);
            }
            catch (System.Exception x)
            {
                // DOTween's safe mode: a tween whose target fails is killed, the game goes on.
                Debug.LogWarning("DOTween: tween killed, its target failed: " + x.Message);
                DoKill(false);
            }
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return t * (2 - t); // OutQuad: DOTween's default, also for Unset
            }
        }

        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _children = new List<Tween>();
        internal float lastInsert;

        internal Sequence() { }

        internal Sequence Add(float at, Tween t)
        {
            // As in DOTween, a sequence that has started is locked: the tween stays on its own.
            if (started) return this;
            DOTween.Remove(t);
            at += t.delay;
            t.delay = 0;
            if (t.loops < 0) t.loops = 1;
            t.autoKill = t.speedBased = false;
            t.seqStart = lastInsert = at;
            _children.Add(t);
            if (at + t.Full > duration) duration = at + t.Full;
            return this;
        }

        internal override void Render(float from, float to)
        {
            int k0 = Loop(from), k1 = Loop(to);
            float a = from - k0 * duration, b = to - k1 * duration;
            if (k1 > k0)
            {
                // A new loop: finish this one, set every nested tween back to its start (last first), go on.
                Pass(a, duration);
                Pass(duration, 0);
                a = 0;
            }
            Pass(a, b);
        }

        void Pass(float from, float to)
        {
            if (to >= from)
            {
                foreach (var t in _children)
                {
                    if (t.seqStart <= to && t.seqStart + t.Full >= from) t.Goto(to - t.seqStart);
                }
            }
            else
            {
                for (int i = _children.Count - 1; i >= 0; i--)
                {
                    var t = _children[i];
                    if (t.started && t.seqStart <= from && t.seqStart + t.Full >= to) t.Goto(to - t.seqStart);
                }
            }
        }

        internal override void DoKill(bool complete)
        {
            base.DoKill(complete);
            foreach (var t in _children) t.killed = true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t);

        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.lastInsert, t);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s.started) return s;
            s.lastInsert = s.duration;
            s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Does nothing on null, so callers may kill tweens they never made.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween { t.isPlaying = true; return t; }

        public static T Pause<T>(this T t) where T : Tween { t.isPlaying = false; return t; }
    }
}
