using System.Collections.Generic;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions
{
    /// <summary>
    /// Items with weights; GetRandom picks one with a chance proportional to its weight.
    /// </summary>
    public class WeightedList<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly List<float> _weights = new List<float>();

        public int Count => _items.Count;

        public void Add(T item, float weight)
        {
            _items.Add(item);
            _weights.Add(weight);
        }

        /// <summary>
        /// Picks an item by weight (uniformly when no weight is positive); with remove set, the
        /// picked item leaves the list. The list must not be empty.
        /// </summary>
        public T GetRandom(bool remove)
        {
            float total = 0f;
            foreach (var weight in _weights)
            {
                total += weight > 0f ? weight : 0f;
            }

            // Without positive weights the uniform pick stands; otherwise the roll walks the weights.
            int index = UnityEngine.Random.Range(0, _items.Count);
            float roll = UnityEngine.Random.Range(0f, total);
            for (int i = 0; i < _weights.Count; i++)
            {
                if (_weights[i] <= 0f)
                {
                    continue;
                }

                index = i;
                roll -= _weights[i];
                if (roll < 0f)
                {
                    break;
                }
            }

            var item = _items[index];
            if (remove)
            {
                _items.RemoveAt(index);
                _weights.RemoveAt(index);
            }

            return item;
        }
    }
}
