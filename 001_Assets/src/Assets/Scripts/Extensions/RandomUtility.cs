// Weighted random choice (used to pick the login bonus character by its weight).
using System.Linq;

namespace Jallalio
{
    public static class RandomUtility
    {
        public static int GetIndex(int[] weights)
        {
            var value = UnityEngine.Random.Range(0, weights.Sum());
            for (int i = 0; i < weights.Length; i++)
            {
                if (value < weights[i])
                {
                    return i;
                }
                value -= weights[i];
            }
            return weights.Length - 1;
        }
    }
}
