// The host's part: the engine would load a scene; here each scene is built in code (objects,
// components, what an inspector would set, the player's clicks and keys at given times) and its
// frames are run at a fixed time step. Usage: dotnet run --project example -- <scene> [seconds]
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public const float Step = 1f / 60f;

        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "";
            Type type = Type.GetType("Example." + CultureInfo.InvariantCulture.TextInfo.ToTitleCase(scene) + "Scene");
            if (type == null)
            {
                Console.WriteLine("usage: dotnet run --project example -- <tween|rts|audio|remote|windows> [seconds]");
                return 1;
            }
            float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 0f;
            type.GetMethod("Run", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { seconds });
            return 0;
        }

        /// <summary>Runs frames at the fixed step until the time is reached, calling each action once its time comes.</summary>
        public static void RunFrames(float seconds, params (float at, Action act)[] timeline)
        {
            bool[] done = new bool[timeline.Length];
            while (Time.time < seconds)
            {
                for (int i = 0; i < timeline.Length; i++)
                {
                    if (!done[i] && Time.time >= timeline[i].at)
                    {
                        done[i] = true;
                        timeline[i].act();
                    }
                }
                Scene.RunFrame(Step);
            }
        }
    }
}
