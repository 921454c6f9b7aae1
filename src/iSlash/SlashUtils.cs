using System.Collections.Generic;

namespace iSlash
{
    public static class SlashUtils
    {
        /// <summary>
        /// Fisher-Yates shuffle in place, drawing from the engine's seedable generator.
        /// </summary>
        public static void Shuffle<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
    }
}
