// Replacement for the CSCore audio library (not CSCore): writes raw audio bytes to a WAV file (through NAudio's WaveFileWriter).
using System;
using NAudio.Wave;

namespace CSCore.Codecs.WAV
{
    public class WaveWriter : IDisposable
    {
        private WaveFileWriter _writer;

        public WaveWriter(string fileName, CSCore.WaveFormat format)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            if (format == null)
                throw new ArgumentNullException("format");

            NAudio.Wave.WaveFormat naudioFormat = format.WaveFormatTag == AudioEncoding.IeeeFloat && format.BitsPerSample == 32
                ? NAudio.Wave.WaveFormat.CreateIeeeFloatWaveFormat(format.SampleRate, format.Channels)
                : new NAudio.Wave.WaveFormat(format.SampleRate, format.BitsPerSample, format.Channels);
            _writer = new WaveFileWriter(fileName, naudioFormat);
        }

        /// <summary>Appends buffer[offset .. offset + count) to the file's data.</summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            if (_writer == null)
                throw new ObjectDisposedException("WaveWriter");
            _writer.Write(buffer, offset, count);
        }

        /// <summary>Completes the WAV header and closes the file.</summary>
        public void Dispose()
        {
            if (_writer != null)
            {
                _writer.Dispose();
                _writer = null;
            }
        }
    }
}
