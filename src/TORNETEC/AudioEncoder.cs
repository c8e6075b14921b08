using System;
using UnityEngine;

namespace TORNETEC
{
    /// <summary>
    /// Audio Encoder: packs the audio data it is fed and hands each packet on through
    /// OnDataByteReadyEvent.
    /// </summary>
    public class AudioEncoder : MonoBehaviour
    {
        /// <summary>
        /// The format of the fed data, as written into the header.
        /// </summary>
        public int SampleRate = 44100;
        public int Channels = 2;

        public ushort label = 2001;

        public UnityEventByteArray OnDataByteReadyEvent = new UnityEventByteArray();

        public void FeedAudioData(byte[] audioData)
        {
            // Packet layout: 2-byte label, 4-byte sample rate, 4-byte channels, then the data.
            // For example, 10 ms of 44100 Hz stereo PCM16 gives 2+4+4+1764 = 1774 bytes.
            byte[] dataByte = new byte[2 + 4 + 4 + audioData.Length];
            Buffer.BlockCopy(BitConverter.GetBytes(label), 0, dataByte, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(SampleRate), 0, dataByte, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(Channels), 0, dataByte, 6, 4);
            Buffer.BlockCopy(audioData, 0, dataByte, 10, audioData.Length);

            OnDataByteReadyEvent.Invoke(dataByte);
        }
    }
}
