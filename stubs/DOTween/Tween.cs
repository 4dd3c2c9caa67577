// Stands in for DOTween's tween types (DG.Tweening.Tween, Tweener, Sequence): a tween is moved to a
// time position by its owner (the TweenRunner, or the sequence it was appended to) and renders the
// value for that position, handling delay, loops, OnStart and OnComplete. Easing is linear.

namespace DG.Tweening
{
    using System;
    using System.Collections.Generic;

    public abstract class Tween
    {
        private const double Epsilon = 1e-5;

        private bool _started;

        internal object Target;
        internal float Delay;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease;
        internal TweenCallback OnStartCallback;
        internal TweenCallback OnCompleteCallback;
        /// <summary>Cleared when the tween is killed or has completed.</summary>
        internal bool IsActive = true;
        internal bool IsPlaying = true;
        /// <summary>Set when the tween is part of a sequence, which then moves it.</summary>
        internal bool IsNested;
        internal bool IsCompleted;
        /// <summary>Time played so far, delay included.</summary>
        internal double Position;

        /// <summary>Length of one loop, without the delay.</summary>
        internal abstract float Duration { get; }

        internal double FullDuration => Loops < 0 ? double.PositiveInfinity : Delay + (double)Duration * Loops;

        internal virtual bool TargetDestroyed => Target is UnityEngine.Object unityObject && unityObject == null;

        /// <summary>Reads the start values; called once, when the delay has passed.</summary>
        protected abstract void Startup();

        /// <summary>Applies the state at the given time inside one loop.</summary>
        protected abstract void Render(double loopTime);

        /// <summary>
        /// Moves the tween to the given time since it began playing. Returns true once it has
        /// completed (OnComplete has then fired, once).
        /// </summary>
        internal bool Goto(double position)
        {
            Position = position;
            if (IsCompleted) return true;
            if (position < Delay) return false;
            if (!_started)
            {
                _started = true;
                Startup();
                OnStartCallback?.Invoke();
            }

            double played = position - Delay;
            double duration = Duration;
            bool done = Loops >= 0 && played >= duration * Loops - Epsilon;
            int loop;
            double loopTime;
            if (done)
            {
                loop = Math.Max(Loops, 1) - 1;
                loopTime = duration;
            }
            else if (duration <= 0)
            {
                loop = 0;
                loopTime = duration;
            }
            else
            {
                loop = (int)(played / duration);
                loopTime = played - loop * duration;
            }

            Render(LoopType == LoopType.Yoyo && loop % 2 == 1 ? duration - loopTime : loopTime);
            if (done)
            {
                IsCompleted = true;
                OnCompleteCallback?.Invoke();
            }

            return done;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _endValue;
        private readonly float _duration;
        private readonly Func<T, T, float, T> _lerp;
        private T _startValue;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _duration = duration;
            _lerp = lerp;
        }

        internal override float Duration => _duration;

        protected override void Startup()
        {
            _startValue = _getter();
        }

        protected override void Render(double loopTime)
        {
            _setter(_lerp(_startValue, _endValue, _duration <= 0 ? 1f : (float)(loopTime / _duration)));
        }
    }

    /// <summary>
    /// Plays its parts on one timeline: each appended part starts when the parts before it end.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(double start, Tween tween)> _parts = new List<(double, Tween)>();

        internal Sequence()
        {
        }

        internal override float Duration
        {
            get
            {
                double end = 0;
                foreach (var part in _parts) end = Math.Max(end, part.start + part.tween.FullDuration);
                return (float)end;
            }
        }

        internal override bool TargetDestroyed
        {
            get
            {
                foreach (var part in _parts)
                    if (part.tween.TargetDestroyed) return true;
                return false;
            }
        }

        public Sequence Append(Tween tween)
        {
            double start = Duration;
            tween.IsNested = true;
            _parts.Add((start, tween));
            return this;
        }

        protected override void Startup()
        {
        }

        protected override void Render(double loopTime)
        {
            foreach (var part in _parts)
                if (loopTime >= part.start && part.tween.IsActive)
                    part.tween.Goto(loopTime - part.start);
        }
    }
}
