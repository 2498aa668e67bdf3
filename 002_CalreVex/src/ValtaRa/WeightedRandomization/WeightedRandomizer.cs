using System.Collections.Generic;

namespace ValtaRa.WeightedRandomization
{
    /// <summary>
    /// Picks values with probability proportional to their weight (weights of 0 or less are never
    /// picked). A non-zero seed gives its own repeatable sequence; seed 0 draws from UnityEngine.Random.
    /// </summary>
    public class WeightedRandomizer<T>
    {
        private readonly List<T> values;
        private readonly Dictionary<T, int> weights;
        private readonly System.Random random;

        public WeightedRandomizer(int capacity, int seed = 0)
        {
            values = new List<T>(capacity);
            weights = new Dictionary<T, int>(capacity);
            if (seed != 0)
                random = new System.Random(seed);
        }

        public void AddOrUpdateValue(T value, int weight)
        {
            if (!weights.ContainsKey(value))
                values.Add(value);
            weights[value] = weight;
        }

        public int GetWeight(T value)
        {
            return weights.TryGetValue(value, out int weight) ? weight : 0;
        }

        /// <summary>default(T) when no value has a positive weight.</summary>
        public T GetRandom()
        {
            int total = 0;
            foreach (T value in values)
                total += System.Math.Max(0, weights[value]);
            if (total <= 0)
                return default;
            int roll = random != null ? random.Next(total) : UnityEngine.Random.Range(0, total);
            foreach (T value in values)
            {
                roll -= System.Math.Max(0, weights[value]);
                if (roll < 0)
                    return value;
            }
            return default;
        }
    }
}
