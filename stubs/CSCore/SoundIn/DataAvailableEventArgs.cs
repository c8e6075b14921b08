// Replacement for the CSCore audio library (not CSCore): a chunk of captured audio, as handed to DataAvailable.
using System;

namespace CSCore.SoundIn
{
    public class DataAvailableEventArgs : EventArgs
    {
        public DataAvailableEventArgs(byte[] data, int offset, int byteCount, WaveFormat format)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (format == null)
                throw new ArgumentNullException("format");
            if (offset < 0 || byteCount < 0 || offset + byteCount > data.Length)
                throw new ArgumentOutOfRangeException("byteCount");

            Data = data;
            Offset = offset;
            ByteCount = byteCount;
            Format = format;
        }

        /// <summary>The bytes of the chunk are Data[Offset .. Offset + ByteCount).</summary>
        public byte[] Data { get; }
        public int Offset { get; }
        public int ByteCount { get; }
        public WaveFormat Format { get; }
    }
}
