// Stand-in for Unity's Animator and legacy Animation components: they hold their parameters and
// play no clips, so no animation event is ever raised.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds the parameters set on it. A trigger is a bool parameter: SetTrigger sets it, ResetTrigger
    /// clears it, GetBool reads it.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        public void SetTrigger(string name) => _bools[name] = true;
        public void ResetTrigger(string name) => _bools[name] = false;
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out var b) && b;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var f) ? f : 0f;
        public void SetInteger(string name, int value) => _ints[name] = value;
        public int GetInteger(string name) => _ints.TryGetValue(name, out var i) ? i : 0;

        /// <summary>
        /// Moves the parameter towards <paramref name="value"/> by the step <paramref name="deltaTime"/>,
        /// closing the gap with time constant <paramref name="dampTime"/>.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            if (dampTime <= 0f)
            {
                SetFloat(name, value);
                return;
            }

            float current = GetFloat(name);
            SetFloat(name, current + (value - current) * (1f - (float)Math.Exp(-deltaTime / dampTime)));
        }

        /// <summary>Would start the state; no clip is played.</summary>
        public void Play(string stateName)
        {
        }
    }

    /// <summary>The legacy Animation component; it holds no clips, so Play plays nothing and returns false.</summary>
    public class Animation : Behaviour
    {
        public bool Play(string animation) => false;
    }
}
