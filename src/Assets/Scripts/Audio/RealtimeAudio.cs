using System;
using CSCore.DSP;
using CSCore.SoundIn;
using UnityEngine;

namespace Assets.Scripts.Audio
{
    /// <summary>
    /// Listens to the system's sound output (WASAPI loopback) and hands its spectrum, as
    /// spectrumSize values scaled by the scaling strategy, to the callback on the capture's thread.
    /// </summary>
    public class RealtimeAudio
    {
        private readonly int _spectrumSize;
        private readonly ScalingStrategy _scalingStrategy;
        private readonly Action<float[]> _receiveAudio;
        private readonly float[] _fftBuffer = new float[(int)FftSize.Fft4096];
        private WasapiLoopbackCapture _capture;
        private BasicSpectrumProvider _spectrumProvider;

        public RealtimeAudio(int spectrumSize, ScalingStrategy scalingStrategy, Action<float[]> receiveAudio)
        {
            _spectrumSize = spectrumSize;
            _scalingStrategy = scalingStrategy;
            _receiveAudio = receiveAudio;
        }

        public void StartListen()
        {
            _capture = new WasapiLoopbackCapture();
            _capture.Initialize();
            _spectrumProvider = new BasicSpectrumProvider(_capture.WaveFormat.Channels, _capture.WaveFormat.SampleRate, FftSize.Fft4096);
            _capture.DataAvailable += Capture_DataAvailable;
            _capture.Start();
        }

        public void StopListen()
        {
            _capture.Stop();
            _capture.Dispose();
        }

        private void Capture_DataAvailable(object sender, DataAvailableEventArgs e)
        {
            var samples = new float[e.ByteCount / 4];
            Buffer.BlockCopy(e.Data, e.Offset, samples, 0, samples.Length * 4);
            _spectrumProvider.Add(samples, samples.Length);

            if (_spectrumProvider.GetFftData(_fftBuffer, this))
                _receiveAudio(GetSpectrumPoints());
        }

        /// <summary>
        /// Splits 0 Hz to the Nyquist frequency into spectrumSize equal ranges; each value is the
        /// loudest FFT band of its range. Decibel maps -90 dB to 0 dB onto 0 to 1.
        /// </summary>
        private float[] GetSpectrumPoints()
        {
            var points = new float[_spectrumSize];
            float nyquist = _capture.WaveFormat.SampleRate / 2f;

            for (int i = 0; i < _spectrumSize; i++)
            {
                int from = _spectrumProvider.GetFftBandIndex(nyquist * i / _spectrumSize);
                int to = Math.Max(from + 1, _spectrumProvider.GetFftBandIndex(nyquist * (i + 1) / _spectrumSize));
                float value = 0;
                for (int band = from; band < to; band++)
                    value = Math.Max(value, _fftBuffer[band]);

                switch (_scalingStrategy)
                {
                    case ScalingStrategy.Decibel:
                        value = Mathf.Clamp01((20 * Mathf.Log10(value) + 90) / 90);
                        break;
                    case ScalingStrategy.Sqrt:
                        value = Mathf.Sqrt(value);
                        break;
                }
                points[i] = value;
            }

            return points;
        }
    }
}
