using System.Collections.Generic;
using Assets.Scripts.Extensions;
using UnityEngine;

namespace Assets.Scripts
{
    public static class Globals
    {
        /// <summary>
        /// A fully saturated, bright colour of random hue: one channel full, one empty and the
        /// third anywhere between.
        /// </summary>
        public static Color GetRandomStrongColor()
        {
            var channels = new List<float> { 1f, 0f, Random.Range(0f, 1f) };
            channels.Shuffle();
            return new Color(channels[0], channels[1], channels[2]);
        }
    }
}
