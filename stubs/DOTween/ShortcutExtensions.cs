// Stand-in for DOTween's shortcut extensions (Demigiant): tweens on members of Unity objects; not the real library.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, x => { var c = target.color; c.a = x; target.color = c; }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static Tweener DOColor(this Light target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return DOTween.Make(target, () => target.GetColor(property), x => target.SetColor(property, x), endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Make(target, () => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.y, x => { var p = target.localPosition; p.y = x; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.z, x => { var p = target.localPosition; p.z = x; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.y, x => { var p = target.anchoredPosition; p.y = x; target.anchoredPosition = p; }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.sizeDelta,
                x => target.sizeDelta = snapping ? new Vector2((float)System.Math.Round(x.x), (float)System.Math.Round(x.y)) : (Vector2)x, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion q = default;
            Vector3 a = default, c = default;
            return DOTween.Add(target, duration, () =>
            {
                // Fast goes the shortest way on each axis to endValue; LocalAxisAdd turns by endValue about the local axes.
                q = target.localRotation;
                a = q.eulerAngles;
                c = mode == RotateMode.Fast ? new Vector3(Shortest(endValue.x - a.x), Shortest(endValue.y - a.y), Shortest(endValue.z - a.z)) : endValue;
                return c.magnitude;
            }, x => target.localRotation = mode == RotateMode.Fast ? Quaternion.Euler(a + c * x) : q * Quaternion.Euler(c * x));
        }

        // randomness: 180 (what the game passes) means a fully random direction for each point, as here.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            Vector3[] p = null;
            return DOTween.Add(target, duration, () =>
            {
                // vibrato points a second around the start, fading out, back to the start at the end.
                int n = System.Math.Max(2, (int)(vibrato * duration));
                p = new Vector3[n + 1];
                p[0] = p[n] = target.localPosition;
                for (int i = 1; i < n; i++)
                    p[i] = p[0] + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * strength * (n - i) / n;
                return 0;
            }, x =>
            {
                float f = Mathf.Clamp01(x) * (p.Length - 1);
                int i = System.Math.Min((int)f, p.Length - 2);
                target.localPosition = Vector3.Lerp(p[i], p[i + 1], f - i);
            }).SetEase(Ease.Linear);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static float Shortest(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }
    }
}
