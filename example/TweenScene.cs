using System;
using UnityEngine;

namespace Example
{
    /// <summary>Scene "tween": the tween library's four demo scripts.</summary>
    public static class TweenScene
    {
        public static void Run(float seconds)
        {
            if (seconds <= 0f)
                seconds = 10f;
            GameObject demo1 = new GameObject("LerpVDemo1");
            Light[] lights = new Light[5];
            for (int i = 0; i < lights.Length; i++)
                lights[i] = new GameObject("Light" + (i + 1)).AddComponent<Light>();
            LerpVDemo1 d1 = demo1.AddComponent<LerpVDemo1>();
            d1.Example1 = lights[0];
            d1.Example2 = lights[1];
            d1.Example3 = lights[2];
            d1.Example4 = lights[3];
            d1.Example5 = lights[4];
            Program.RunFrames(seconds, (0f, () => { }));
            Console.WriteLine(string.Join(" ", Array.ConvertAll(lights, l => l.intensity.ToString("F2"))));
        }
    }
}
