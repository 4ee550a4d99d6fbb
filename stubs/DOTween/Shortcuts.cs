// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOFade...) on Transform, UI, SpriteRenderer and Material.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    // Transform and Material shortcuts, and DOKill.
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOMove, DOLocalMove and their X and Y forms take an optional snapping flag
        /// that rounds values to integers; these stub versions have none, so positions are never
        /// rounded.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Tweener.Vec(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Tweener.Vec(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Tweener.Float(t, () => t.localPosition.x, x =>
            {
                Vector3 v = t.localPosition;
                v.x = x;
                t.localPosition = v;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Tweener.Float(t, () => t.localPosition.y, y =>
            {
                Vector3 v = t.localPosition;
                v.y = y;
                t.localPosition = v;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Tweener.Vec(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast turns each axis the shortest way; FastBeyond360 turns by the full difference (0 -> 720 spins twice).
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var tw = new Tweener(t, duration);
            tw.setup = () =>
            {
                Vector3 from = t.localEulerAngles;
                Vector3 d = endValue - from;
                if (mode == RotateMode.Fast)
                {
                    d = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
                }
                return p => t.localEulerAngles = from + d * p;
            };
            return tw;
        }

        static float Shortest(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        /// <summary>
        /// DOTween builds a jump as a Sequence and accepts a snapping flag; this stub returns one
        /// Tweener, so the whole jump, arc height included, runs on a single eased progress value.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(t, () => t.position, v => t.position = v, endValue, jumpPower, numJumps, duration);
        }

        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(t, () => t.localPosition, v => t.localPosition = v, endValue, jumpPower, numJumps, duration);
        }

        // Moves straight to endValue while y rises and falls numJumps times in arcs jumpPower high.
        static Tweener Jump(Transform t, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float power, int num, float duration)
        {
            var tw = new Tweener(t, duration);
            tw.setup = () =>
            {
                Vector3 from = get();
                return p =>
                {
                    float q = p * num - (int)(p * num);
                    set(Vector3.LerpUnclamped(from, end, p) + new Vector3(0, power * 4 * q * (1 - q), 0));
                };
            };
            return tw;
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration)
        {
            return Tweener.Col(m, () => m.color, c => m.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Material m, float endValue, float duration)
        {
            return Tweener.Float(m, () => m.color.a, a =>
            {
                Color c = m.color;
                c.a = a;
                m.color = c;
            }, endValue, duration);
        }

        // Kills the tweens whose target is this component (e.g. a Transform); returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    // SpriteRenderer shortcuts.
    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer sr, float endValue, float duration)
        {
            return Tweener.Float(sr, () => sr.color.a, a =>
            {
                Color c = sr.color;
                c.a = a;
                sr.color = c;
            }, endValue, duration);
        }
    }

    // UI shortcuts: RectTransform anchored position, Image and CanvasGroup fades.
    public static class ShortcutExtensions46
    {
        /// <summary>
        /// Unlike DOTween's DOAnchorPos, this takes no snapping argument, so only the X and Y forms
        /// below can round.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
        {
            return Tweener.Vec(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(t, () => t.anchoredPosition.x, x =>
            {
                Vector2 v = t.anchoredPosition;
                v.x = snapping ? System.MathF.Round(x) : x;
                t.anchoredPosition = v;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return Tweener.Float(t, () => t.anchoredPosition.y, y =>
            {
                Vector2 v = t.anchoredPosition;
                v.y = snapping ? System.MathF.Round(y) : y;
                t.anchoredPosition = v;
            }, endValue, duration);
        }

        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            return Tweener.Float(image, () => image.color.a, a =>
            {
                Color c = image.color;
                c.a = a;
                image.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration)
        {
            return Tweener.Float(group, () => group.alpha, a => group.alpha = a, endValue, duration);
        }
    }
}
