using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnityScripts.Tests
{
    /// <summary>Starts each test on an empty scene, with the tween library's worker pools emptied.</summary>
    public abstract class SceneTest : IDisposable
    {
        protected const float Step = 1f / 60f;

        protected SceneTest()
        {
            Scene.Clear();
            Machine.Desktop.Reset();
            ValdeVan.Lerp.InactiveLerpV.Clear();
            ValdeVan.Lerp.InactiveLerpS.Clear();
            ValdeVan.Lerp.InactiveLerpT.Clear();
        }

        /// <summary>Runs frames at the fixed step for the given time.</summary>
        protected static void Run(float seconds)
        {
            float end = Time.time + seconds - 1e-4f;
            while (Time.time < end)
                Scene.RunFrame(Step);
        }

        public void Dispose() { Scene.Clear(); }
    }
}
