// Replacement for the CSCore audio library (not CSCore): the description of a stream of audio samples.
using System;

namespace CSCore
{
    /// <summary>The sample encoding of a WaveFormat; the values are the WAV format tags.</summary>
    public enum AudioEncoding
    {
        Pcm = 0x0001,
        IeeeFloat = 0x0003,
    }

    public class WaveFormat
    {
        public WaveFormat(int sampleRate, int bits, int channels, AudioEncoding encoding)
        {
            if (sampleRate < 1)
                throw new ArgumentOutOfRangeException("sampleRate");
            if (bits < 1)
                throw new ArgumentOutOfRangeException("bits");
            if (channels < 1)
                throw new ArgumentOutOfRangeException("channels");

            SampleRate = sampleRate;
            BitsPerSample = bits;
            Channels = channels;
            WaveFormatTag = encoding;
        }

        public int SampleRate { get; }
        public int BitsPerSample { get; }
        public int Channels { get; }
        public AudioEncoding WaveFormatTag { get; }

        /// <summary>Bytes per frame (one sample for every channel).</summary>
        public int BlockAlign => Channels * BitsPerSample / 8;
    }
}
