// Stands in for DOTween's hidden updater component: a MonoBehaviour on a "[DOTween]" GameObject
// kept by DontDestroyOnLoad, created on the first tween (again if the engine destroyed it), which
// moves every live tween by Time.deltaTime in its Update.

namespace DG.Tweening
{
    using System.Collections.Generic;
    using UnityEngine;

    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _instance;

        private readonly List<Tween> _tweens = new List<Tween>();

        /// <summary>The tweens the current runner plays (appended parts are moved by their sequence).</summary>
        internal static IEnumerable<Tween> Tweens => _instance == null ? new List<Tween>() : _instance._tweens;

        internal static T Register<T>(T tween) where T : Tween
        {
            if (_instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenRunner>();
            }

            _instance._tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            // Tweens created by callbacks during this pass start on the next frame.
            int count = _tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween tween = _tweens[i];
                if (!tween.IsActive || tween.IsNested || !tween.IsPlaying) continue;
                if (tween.TargetDestroyed)
                {
                    tween.IsActive = false;
                    continue;
                }

                if (tween.Goto(tween.Position + deltaTime)) tween.IsActive = false;
            }

            _tweens.RemoveAll(tween => !tween.IsActive || tween.IsNested);
        }
    }
}
