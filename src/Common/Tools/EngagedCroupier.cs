using System.Collections.Generic;
using System.Linq;

namespace Common.Tools
{
    /// <summary>
    /// Weighted draw over the items in list order. An item missing from the distribution weighs
    /// 0; when no item has weight, every item weighs the same.
    /// </summary>
    public class EngagedCroupier<T> : ICroupier<T>
    {
        private readonly IDictionary<T, int> _distribution;
        private readonly IRandom _random;

        public EngagedCroupier(IDictionary<T, int> distribution, IRandom random)
        {
            _distribution = distribution;
            _random = random;
        }

        public T RollTheDice(List<T> items)
        {
            var weights = items.Select(item => _distribution.TryGetValue(item, out var weight) && weight > 0 ? weight : 0).ToList();
            var total = weights.Sum();
            if (total <= 0)
            {
                return items[_random.Next(items.Count)];
            }

            var roll = _random.Next(total);
            for (var i = 0; i < items.Count; i++)
            {
                if (roll < weights[i])
                {
                    return items[i];
                }
                roll -= weights[i];
            }
            return items[items.Count - 1];
        }
    }
}
