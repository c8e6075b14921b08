// Replacement for the CSCore audio library (not CSCore): keeps the latest mono samples and gives their spectrum (FFT by NAudio).
using System;
using NAudio.Dsp;

namespace CSCore.DSP
{
    /// <summary>
    /// Mixes added samples to mono and keeps the last FftSize of them. Add may run on one thread
    /// (e.g. a capture's) while GetFftData runs on another.
    /// </summary>
    public class FftProvider
    {
        private readonly object _sync = new object();
        private readonly int _channels;
        private readonly int _fftSize;
        private readonly int _exponent;
        private readonly float[] _samples;
        private readonly Complex[] _fftBuffer;
        private int _writeIndex;
        private bool _newData;

        public FftProvider(int channels, FftSize fftSize)
        {
            if (channels < 1)
                throw new ArgumentOutOfRangeException("channels");
            if (!Enum.IsDefined(typeof(FftSize), fftSize))
                throw new ArgumentOutOfRangeException("fftSize");

            _channels = channels;
            _fftSize = (int)fftSize;
            _exponent = (int)Math.Round(Math.Log(_fftSize, 2));
            _samples = new float[_fftSize];
            _fftBuffer = new Complex[_fftSize];
            FftSize = fftSize;
        }

        public FftSize FftSize { get; }

        /// <summary>Adds count interleaved samples (whole frames only); each frame is averaged to one mono value.</summary>
        public void Add(float[] samples, int count)
        {
            if (samples == null)
                throw new ArgumentNullException("samples");
            if (count < 0 || count > samples.Length)
                throw new ArgumentOutOfRangeException("count");

            count -= count % _channels;
            lock (_sync)
            {
                for (int i = 0; i < count; i += _channels)
                {
                    float sum = 0;
                    for (int c = 0; c < _channels; c++)
                        sum += samples[i + c];
                    Store(sum / _channels);
                }
            }
        }

        /// <summary>Adds one stereo frame, averaged to one mono value.</summary>
        public void Add(float left, float right)
        {
            lock (_sync)
                Store((left + right) / 2);
        }

        /// <summary>
        /// Fills the first FftSize values of the buffer with the magnitudes of the FFT bins of the
        /// last FftSize mono samples (Hann window, scaled by 1/FftSize); returns whether samples
        /// were added since the previous call.
        /// </summary>
        public bool GetFftData(float[] fftResultBuffer)
        {
            if (fftResultBuffer == null)
                throw new ArgumentNullException("fftResultBuffer");
            if (fftResultBuffer.Length < _fftSize)
                throw new ArgumentException("The buffer must hold at least FftSize values.", "fftResultBuffer");

            lock (_sync)
            {
                // Oldest sample first, so the window lies over the samples in time order.
                for (int i = 0; i < _fftSize; i++)
                {
                    float sample = _samples[(_writeIndex + i) % _fftSize];
                    _fftBuffer[i].X = (float)(sample * FastFourierTransform.HannWindow(i, _fftSize));
                    _fftBuffer[i].Y = 0;
                }
                FastFourierTransform.FFT(true, _exponent, _fftBuffer);
                for (int i = 0; i < _fftSize; i++)
                    fftResultBuffer[i] = (float)Math.Sqrt(_fftBuffer[i].X * _fftBuffer[i].X + _fftBuffer[i].Y * _fftBuffer[i].Y);

                bool result = _newData;
                _newData = false;
                return result;
            }
        }

        private void Store(float value)
        {
            _samples[_writeIndex] = value;
            _writeIndex = (_writeIndex + 1) % _fftSize;
            _newData = true;
        }
    }
}
