// Stand-in for DOTween (Demigiant): plain tweens run on the player loop; not the real library.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InQuad, OutQuad, InCubic, InOutBounce }

    public enum LoopType { Restart, Incremental }

    public enum RotateMode { Fast, LocalAxisAdd }

    public static class DOTween
    {
        static readonly List<Tween> _Live = new List<Tween>();
        static DOTweenComponent _Component;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Play(s);
            return s;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            if (targetOrId == null) return n;
            foreach (var t in _Live.ToArray())
            {
                if (t.target == targetOrId && !t.killed)
                {
                    t.DoKill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static Tweener Make(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            float a = 0;
            return Add(target, duration, () => { a = getter(); return Mathf.Abs(end - a); }, x => setter(a + (end - a) * x));
        }

        internal static Tweener Make(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            Vector3 a = default;
            return Add(target, duration, () => { a = getter(); return Vector3.Distance(a, end); }, x => setter(a + (end - a) * x));
        }

        internal static Tweener Make(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration)
        {
            Color a = default;
            // Like DOTween, a speed-based color tween lasts 1/speed seconds.
            return Add(target, duration, () => { a = getter(); return 1; },
                x => setter(new Color(a.r + (end.r - a.r) * x, a.g + (end.g - a.g) * x, a.b + (end.b - a.b) * x, a.a + (end.a - a.a) * x)));
        }

        // startup reads the start values and returns the size of the change (for speed-based tweens);
        // apply sets the value at an eased fraction (plus the loops done, for incremental loops).
        internal static Tweener Add(object target, float duration, DOGetter<float> startup, DOSetter<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
            Play(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            _Live.Remove(t);
        }

        internal static void Update()
        {
            foreach (var t in _Live.ToArray())
            {
                if (!t.killed) t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        static void Play(Tween t)
        {
            if (_Component == null) _Component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            _Live.Add(t);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden object whose Update advances every tween that is not nested in a sequence.
    sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update();
        }
    }
}
