/*
 * Shuffles a list in place with the Fisher–Yates method, using one Random shared by all calls.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Extensions
{
    public static class ListExtensions
    {
        static System.Random _random = new System.Random();

        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;

            while (n > 1)
            {
                n--;
                // Picking from 0..n inclusive lets an item stay where it is.
                int k = _random.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
