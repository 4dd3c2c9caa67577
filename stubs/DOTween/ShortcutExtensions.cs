// Stands in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions) on Transform and
// Material: tweens of a property with the object as target, and DOKill by target.

namespace DG.Tweening
{
    using System.Linq;
    using UnityEngine;

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create(() => target.localScale, value => target.localScale = value, endValue, duration, LerpVector, target);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOAxis(target, true, 0, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOAxis(target, true, 1, endValue, duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return DOAxis(target, true, 2, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create(() => target.localPosition, value => target.localPosition = value, endValue, duration, LerpVector, target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOAxis(target, false, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOAxis(target, false, 1, endValue, duration);
        }

        /// <summary>Turns the local rotation to the given euler angles along the shortest way.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create(() => target.localRotation, value => target.localRotation = value,
                Quaternion.Euler(endValue), duration, Quaternion.Slerp, target);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Tweener tween = DOTween.To(() => target.color, value => target.color = value, endValue, duration);
            tween.Target = target;
            return tween;
        }

        /// <summary>Kills the playing tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var tweens = TweenRunner.Tweens.Where(tween => tween.IsActive && ReferenceEquals(tween.Target, target)).ToList();
            foreach (Tween tween in tweens) tween.Kill(complete);
            return tweens.Count;
        }

        /// <summary>
        /// Blends in a straight line whatever ease SetEase stored, so every shortcut tween in this
        /// stub moves at an even speed, unlike DOTween, which applies the chosen ease curve.
        /// </summary>
        private static Vector3 LerpVector(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        /// <summary>Tweens one axis (0 x, 1 y, 2 z) of the local scale or position, leaving the others.</summary>
        private static Tweener DOAxis(Transform target, bool scale, int axis, float endValue, float duration)
        {
            return DOTween.Create(() =>
            {
                Vector3 vector = scale ? target.localScale : target.localPosition;
                return axis == 0 ? vector.x : axis == 1 ? vector.y : vector.z;
            }, value =>
            {
                Vector3 vector = scale ? target.localScale : target.localPosition;
                if (axis == 0) vector.x = value;
                else if (axis == 1) vector.y = value;
                else vector.z = value;
                if (scale) target.localScale = vector;
                else target.localPosition = vector;
            }, endValue, duration, (a, b, t) => a + (b - a) * t, target);
        }
    }
}
