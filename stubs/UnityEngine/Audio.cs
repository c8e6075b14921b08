// Stand-in for the Unity engine (not Unity): audio sources, clips and the listener. Nothing is heard: a playing
// source pulls its clip's samples through the clip's PCM reader frame by frame, as many as the frame's time holds.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        internal PCMReaderCallback reader;
        internal PCMSetPositionCallback setPosition;

        /// <summary>Length in sample frames (one sample for every channel).</summary>
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>The reader is called as the clip plays, streamed or not.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
                throw new ArgumentException("Length, channels and frequency of a clip must be larger than 0");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, reader = pcmreadercallback, setPosition = pcmsetpositioncallback };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private int position;
        private double due;
        private float[] output = new float[0];
        private int outputChannels = 1;

        public bool isPlaying { get; private set; }

        /// <summary>Plays the clip from its start; does nothing without a clip.</summary>
        public void Play()
        {
            if (clip == null)
                return;
            position = 0;
            due = 0;
            isPlaying = true;
            if (clip.setPosition != null)
                clip.setPosition(0);
        }

        public void Stop() { isPlaying = false; }

        /// <summary>The last samples of one channel that the source played (zeros before them).</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            int frames = output.Length / outputChannels;
            int skip = frames - samples.Length;
            for (int i = 0; i < samples.Length; i++)
                samples[i] = i + skip >= 0 ? output[(i + skip) * outputChannels + channel] : 0f;
        }

        // At the clip's end a looping source goes back to its start; another one stops.
        private void Update()
        {
            if (!isPlaying || clip == null)
                return;
            due += Time.deltaTime * clip.frequency;
            int frames = (int)due;
            due -= frames;
            while (frames > 0 && isPlaying)
            {
                int n = Math.Min(frames, clip.samples - position);
                output = new float[n * clip.channels];
                outputChannels = clip.channels;
                if (clip.reader != null)
                    clip.reader(output);
                position += n;
                frames -= n;
                if (position >= clip.samples)
                {
                    position = 0;
                    isPlaying = loop;
                    if (loop && clip.setPosition != null)
                        clip.setPosition(0);
                }
            }
        }
    }

    /// <summary>Stands for the scene's ears; it holds nothing here.</summary>
    public sealed class AudioListener : Behaviour { }
}
