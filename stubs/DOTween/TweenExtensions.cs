// Stands in for DOTween's tween settings and control extensions (DG.Tweening.TweenSettingsExtensions,
// TweenExtensions): chain setters that return the tween, and Play / Kill.

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Holds the ease; the stand-in plays every ease linear.</summary>
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        /// <summary>Plays the tween <paramref name="loops"/> times; -1 loops forever.</summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.Loops = loops;
            tween.LoopType = loopType;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.Delay = delay;
            return tween;
        }

        /// <summary>Called once, when the tween starts playing after its delay.</summary>
        public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnStartCallback = action;
            return tween;
        }

        /// <summary>Called once, when the tween reaches its end (not when it is killed).</summary>
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnCompleteCallback = action;
            return tween;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T tween) where T : Tween
        {
            tween.IsPlaying = true;
            return tween;
        }

        /// <summary>
        /// Stops the tween where it is; with <paramref name="complete"/> it first jumps to its end
        /// and fires OnComplete. A null or finished tween is left alone.
        /// </summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            if (tween == null || !tween.IsActive) return;
            if (complete && tween.Loops >= 0) tween.Goto(tween.FullDuration);
            tween.IsActive = false;
        }
    }
}
