// Stands in for DOTween's entry point (DG.Tweening.DOTween) and its delegates and enums: creates
// value tweens and sequences, which the hidden TweenRunner plays on the player loop.

namespace DG.Tweening
{
    using UnityEngine;

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    /// <summary>
    /// The easing curves the callers name. Every one plays linear in the stand-in.
    /// </summary>
    public enum Ease
    {
        InQuad,
        InOutQuad,
        InOutCubic,
        OutBounce
    }

    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Odd loops play backwards, from the end value to the start value.</summary>
        Yoyo
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, (a, b, t) =>
                new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        }

        /// <summary>
        /// Tweens only the alpha of a colour; the other channels are read back on every step.
        /// </summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, value =>
            {
                Color color = getter();
                color.a = value;
                setter(color);
            }, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return TweenRunner.Register(new Sequence());
        }

        internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            System.Func<T, T, float, T> lerp, object target = null)
        {
            return TweenRunner.Register(new TweenerCore<T>(getter, setter, endValue, duration, lerp) { Target = target });
        }
    }
}
