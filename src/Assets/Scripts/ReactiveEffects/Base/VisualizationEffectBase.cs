using Assets.Scripts.Audio;
using UnityEngine;

namespace Assets.Scripts.ReactiveEffects.Base
{
    /// <summary>
    /// Base of the audio-reactive effects: reads the level that VisualizationStrategy names from
    /// the scene's audiolistenerrecorder.
    /// </summary>
    public class VisualizationEffectBase : MonoBehaviour
    {
        public AudioVisualizationStrategy VisualizationStrategy;

        /// <summary>
        /// The band read by the strategies that take one value of the spectrum arrays.
        /// </summary>
        public int AudioSampleIndex;

        private audiolistenerrecorder _audio;

        public virtual void Start()
        {
            _audio = FindObjectOfType<audiolistenerrecorder>();
        }

        public float GetAudioData()
        {
            switch (VisualizationStrategy)
            {
                case AudioVisualizationStrategy.Raw:
                    return _audio.SpectrumData[AudioSampleIndex];
                case AudioVisualizationStrategy.PostScaled:
                    return _audio.PostScaledSpectrumData[AudioSampleIndex];
                case AudioVisualizationStrategy.PostScaledMinMax:
                    return _audio.PostScaledMinMaxSpectrumData[AudioSampleIndex];
                case AudioVisualizationStrategy.PostScaledMax:
                    return _audio.PostScaledMax;
                default:
                    return _audio.PostScaledEnergy;
            }
        }
    }
}
