/*
 * Computes FFT data from incoming audio samples and hands each result to each caller context at
 * most once per batch of new samples.
 */
using CSCore.DSP;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Audio
{
    public class BasicSpectrumProvider : FftProvider, ISpectrumProvider
    {
        private readonly int _sampleRate;
        private readonly List<object> _contexts = new List<object>();

        public BasicSpectrumProvider(int channels, int sampleRate, FftSize fftSize)
            : base(channels, fftSize)
        {
            if (sampleRate <= 0)
                throw new ArgumentOutOfRangeException("sampleRate");

            _sampleRate = sampleRate;
        }

        /// <summary>
        /// Maps a frequency to a bin by its share of the Nyquist rate times half the FFT size; e.g.
        /// 1000 Hz at 44100 Hz with 4096 points gives 1000/22050*2048, about 92.9, truncated to 92.
        /// </summary>
        public int GetFftBandIndex(float frequency)
        {
            var fftSize = (int)FftSize;
            var f = _sampleRate / 2.0;

            // ReSharper disable once PossibleLossOfFraction
            return (int)((frequency / f) * (fftSize / 2));
        }

        public bool GetFftData(float[] fftResultBuffer, object context)
        {
            // A context that has already read since the last Add gets false, and its buffer is
            // left untouched.
            if (_contexts.Contains(context))
                return false;

            _contexts.Add(context);
            GetFftData(fftResultBuffer);
            return true;
        }

        /// <summary>
        /// Clearing the contexts lets every reader fetch again; these methods hide rather than
        /// override the base Add, so calls through an FftProvider reference do not clear them.
        /// </summary>
        public new void Add(float[] samples, int count)
        {
            base.Add(samples, count);
            if (count > 0)
                _contexts.Clear();
        }

        /// <summary>
        ///     Adds the specified sample and pass it to the fftBuffer.
        /// </summary>
        /// <param name="left">The left value.</param>
        /// <param name="right">The right value.</param>
        public new void Add(float left, float right)
        {
            base.Add(left, right);
            _contexts.Clear();
        }
    }
}
