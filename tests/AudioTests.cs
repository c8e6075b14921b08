using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.Audio;
using Assets.Scripts.Behaviors;
using Assets.Scripts.Extensions;
using Assets.Scripts.ReactiveEffects;
using CSCore.DSP;
using NAudio.Wave;
using TORNETEC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityScripts.Tests
{
    /// <summary>
    /// Audio scripts (jobs 17 to 22). The system sound is a short WAV made here, delivered in real
    /// time by the capture stand-in, so these tests pace their frames with the clock.
    /// </summary>
    public class AudioTests : SceneTest
    {
        /// <summary>
        /// Derived sizes used below: Rate / 10 = 4800 frames is 0.1 s, and Rate / 100 = 480 frames
        /// is one 10 ms chunk.
        /// </summary>
        private const int Rate = 48000;

        /// <summary>Makes stereo float audio at 48 kHz (0.1 s unless given) and names it as the system sound (null: silence).</summary>
        private static void UseWav(Func<int, (float left, float right)> frame, int frames = Rate / 10)
        {
            if (frame == null)
            {
                Environment.SetEnvironmentVariable("LOOPBACK_WAV", null);
                return;
            }
            // Each call makes a new temp folder, so every WAV gets its own path and never
            // overwrites an earlier one.
            string path = Path.Combine(Directory.CreateTempSubdirectory("audio-tests").FullName, "sound.wav");
            using (var writer = new WaveFileWriter(path, WaveFormat.CreateIeeeFloatWaveFormat(Rate, 2)))
            {
                for (int i = 0; i < frames; i++)
                {
                    // Samples are interleaved left then right within each frame. frame is called
                    // twice per index, so it must give the same pair both times.
                    writer.WriteSample(frame(i).left);
                    writer.WriteSample(frame(i).right);
                }
            }
            Environment.SetEnvironmentVariable("LOOPBACK_WAV", path);
        }

        private static (float, float) Tone(int i)
        {
            // 1000 Hz at half amplitude: one period is 48 samples at 48 kHz.
            float s = 0.5f * (float)Math.Sin(2 * Math.PI * 1000 * i / Rate);
            return (s, s);
        }

        /// <summary>Runs frames no faster than real time, for the given time or until the condition holds.</summary>
        private static void RunRealtime(float seconds, Func<bool> until = null)
        {
            var clock = Stopwatch.StartNew();
            float start = Time.time;
            // The 1e-4 margin absorbs float rounding in the summed frame times, so a run of whole
            // steps does not take one extra frame.
            while (Time.time - start < seconds - 1e-4f && (until == null || !until()))
            {
                Scene.RunFrame(Step);
                // Waits for the wall clock to catch up with game time. Capture delivers sound in
                // real time, so frames that ran ahead would find no new audio.
                while (clock.Elapsed.TotalSeconds < Time.time - start)
                    Thread.Sleep(1);
            }
        }

        /// <summary>
        /// The key is held for exactly one frame, so the script sees a single press.
        /// </summary>
        private static void Key(KeyCode key)
        {
            Input.PressKey(key);
            Scene.RunFrame(Step);
            Input.ReleaseKey(key);
        }

        private static audiolistenertoaudiosource ListenerToSource(ConcurrentQueue<byte[]> packets)
        {
            var script = new GameObject("ListenerToSource").AddComponent<audiolistenertoaudiosource>();
            script.sampleRate = Rate;
            script.audioEncoder = script.gameObject.AddComponent<AudioEncoder>();
            script.audioEncoder.OnDataByteReadyEvent.AddListener(packets.Enqueue);
            script.toggleaudioonoff = new GameObject("Toggle").AddComponent<Toggle>();
            script.toggleaudioonoff.isOn = true;
            // isOn was set before this listener was added, so that first set calls nothing. Later
            // sets of isOn are what switch capture in the tests.
            script.toggleaudioonoff.onValueChanged.AddListener(on => script.ToggleCapture());
            return script;
        }

        private static short[] PacketShorts(byte[] packet)
        {
            // Skips the 10-byte header (2-byte label, 4-byte rate, 4-byte channels, as job 18
            // checks) and reads the rest as 16-bit samples. For example, 970 bytes give 480
            // shorts.
            var shorts = new short[(packet.Length - 10) / 2];
            Buffer.BlockCopy(packet, 10, shorts, 0, shorts.Length * 2);
            return shorts;
        }

        private static audiolistenerrecorder Recorder(float thresholdToMin = 0f, float minAmount = 0f, float thresholdToMax = 1f, float maxAmount = 0f)
        {
            var recorder = new GameObject("Recorder").AddComponent<audiolistenerrecorder>();
            // With the default thresholds (0 and 1) and amounts of 0, post-scaling leaves every
            // value as it is.
            recorder.SpectrumSize = 64;
            recorder.ScalingStrategy = ScalingStrategy.Decibel;
            recorder.ThresholdToMin = thresholdToMin;
            recorder.MinAmount = minAmount;
            recorder.ThresholdToMax = thresholdToMax;
            recorder.MaxAmount = maxAmount;
            return recorder;
        }

        /// <summary>Runs a recorder in a folder of its own, as the current one, and gives the files it wrote there.</summary>
        private static string[] Record(Action<audiolistenerrecorder> play)
        {
            string dir = Directory.CreateTempSubdirectory("audio-rec").FullName;
            string cwd = Directory.GetCurrentDirectory();
            // The recorder writes into the current directory. The finally block restores it even
            // if play throws, so later tests don't write into this folder.
            Directory.SetCurrentDirectory(dir);
            try
            {
                play(Recorder());
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
            return Directory.GetFiles(dir);
        }

        /// <summary>Lets the recorder's spectrum fill with 4096 samples of sound, then stops it by destroying it.</summary>
        private static void ListenThenDestroy(audiolistenerrecorder recorder)
        {
            // 0.12 s at 48 kHz is 5760 frames, which is more than the 4096 needed.
            RunRealtime(0.12f);
            UnityEngine.Object.Destroy(recorder.gameObject);
            Scene.RunFrame(Step);
        }

        // Job 17
        [Fact]
        public void PlayOrStopAudio_TogglesItsSource()
        {
            var player = new GameObject("Player").AddComponent<audiomanager>();
            player.audioSource = player.gameObject.AddComponent<AudioSource>();
            // Rate frames at Rate per second make a 1 s stereo clip.
            player.audioSource.clip = AudioClip.Create("Tone", Rate, 2, Rate, false, null, null);
            Run(0.1f);

            player.PlayOrStopAudio();
            Assert.True(player.audioSource.isPlaying);
            player.PlayOrStopAudio();
            Assert.False(player.audioSource.isPlaying);
        }

        // Job 18: the packet carries label, rate and channels before the captured float samples.
        [Fact]
        public void CaptureToEncoder_StreamsLabelledPacketsUntilDestroyed()
        {
            UseWav(i => (0.25f, -0.75f));
            var packets = new ConcurrentQueue<byte[]>();
            var capture = new GameObject("CaptureToEncoder").AddComponent<AudioCaptureToEncoder>();
            capture.audioEncoder = capture.gameObject.AddComponent<AudioEncoder>();
            capture.audioEncoder.SampleRate = Rate;
            capture.audioEncoder.OnDataByteReadyEvent.AddListener(packets.Enqueue);

            RunRealtime(0.5f, () => packets.Count >= 3);
            Assert.True(packets.TryDequeue(out byte[] packet));
            // 10 header bytes + 480 frames × 2 channels × 4 bytes = 3850 bytes, one 10 ms chunk.
            Assert.Equal(10 + Rate / 100 * 2 * 4, packet.Length);
            Assert.Equal(capture.audioEncoder.label, BitConverter.ToUInt16(packet, 0));
            Assert.Equal(Rate, BitConverter.ToInt32(packet, 2));
            Assert.Equal(2, BitConverter.ToInt32(packet, 6));
            // The first float is left and the second is right, so samples are interleaved.
            Assert.Equal(0.25f, BitConverter.ToSingle(packet, 10));
            Assert.Equal(-0.75f, BitConverter.ToSingle(packet, 14));

            UnityEngine.Object.Destroy(capture.gameObject);
            Scene.RunFrame(Step);
            // No packet arrives in the 50 ms after destruction, so capture has stopped and not
            // just paused.
            int count = packets.Count;
            Thread.Sleep(50);
            Assert.Equal(count, packets.Count);
        }

        // Job 19
        [Fact]
        public void ListenerToSource_EncodesPcm16AndPlaysItBack_ToggleSwitchesCaptureAndPlayback()
        {
            UseWav(i => (0.5f, -0.25f));
            var packets = new ConcurrentQueue<byte[]>();
            var script = ListenerToSource(packets);
            AudioSource source = script.GetComponent<AudioSource>();

            RunRealtime(0.15f);
            short[] pcm = PacketShorts(packets.Last());
            // 480 frames × 2 channels = 960 shorts per packet.
            Assert.Equal(Rate / 100 * 2, pcm.Length);
            // 0.5 × 32767 = 16383.5 gives 16383, and -0.25 × 32767 = -8191.75 gives -8191.
            Assert.Equal(new short[] { 16383, -8191 }, pcm.Take(2));
            Assert.True(source.isPlaying);
            // Some captured chunks wait in the queue, so the next frame plays them.
            Thread.Sleep(30);
            Scene.RunFrame(Step);
            var left = new float[Rate / 60];
            var right = new float[Rate / 60];
            source.GetOutputData(left, 0);
            source.GetOutputData(right, 1);
            Assert.Contains(0.5f, left);
            Assert.Contains(-0.25f, right);
            // The channels stay separate and are not mixed.
            Assert.DoesNotContain(0.5f, right);
            // The 2 s clip plays on past its length.
            Run(2.1f);
            Assert.True(source.isPlaying);

            script.toggleaudioonoff.isOn = false;
            Assert.False(source.isPlaying);
            int count = packets.Count;
            RunRealtime(0.05f);
            Assert.Equal(count, packets.Count);

            // The system sound is now a 1 s ramp, so the order of the played samples shows.
            UseWav(i => (i / (float)Rate, -i / (float)Rate), Rate);
            script.toggleaudioonoff.isOn = true;
            RunRealtime(0.2f);
            Assert.True(packets.Count > count);
            Assert.True(source.isPlaying);
            Thread.Sleep(30);
            Scene.RunFrame(Step);
            source.GetOutputData(left, 0);
            source.GetOutputData(right, 1);
            for (int i = 1; i < left.Length; i++)
                Assert.Equal(1f / Rate, left[i] - left[i - 1], 6);
            Assert.Equal(-left.Last(), right.Last());
            // The queue drains: what plays lags what was captured by less than 50 ms.
            short[] ramp = PacketShorts(packets.Last());
            // Length - 2 is the last left sample of the newest packet.
            float captured = ramp[ramp.Length - 2] / 32767f;
            // The ramp rises 1 per second, so a gap of 0.05 in value is a 50 ms lag.
            Assert.InRange(left.Last(), captured - 0.05f, captured);
            script.toggleaudioonoff.isOn = false;
        }

        // Job 19's conversion: scaled by 32767 and truncated towards zero.
        [Theory]
        [InlineData(0.5f, 16383)]
        [InlineData(-0.5f, -16383)]
        [InlineData(1f, 32767)]
        [InlineData(-1f, -32767)]
        [InlineData(0.25f, 8191)]
        public void ListenerToSource_ConvertsFloatToPcm16(float sample, short expected)
        {
            UseWav(i => (sample, sample));
            var packets = new ConcurrentQueue<byte[]>();
            var script = ListenerToSource(packets);

            RunRealtime(0.5f, () => !packets.IsEmpty);
            // Capture is stopped before asserting, so no further packets arrive.
            script.toggleaudioonoff.isOn = false;
            Assert.All(PacketShorts(packets.First()), s => Assert.Equal(expected, s));
        }

        // Job 20: a second start within 2 s of the first is ignored.
        [Fact]
        public void Recorder_Key8StartsKey9StopsATimestampedWav()
        {
            UseWav(i => (0.5f, -0.5f));
            string[] files = Record(recorder =>
            {
                Key(KeyCode.Alpha8);
                RunRealtime(0.3f);
                Key(KeyCode.Alpha9);
                Assert.False(recorder.isrecording);
                Key(KeyCode.Alpha8);
                Scene.RunFrame(Step);
                Assert.False(recorder.isrecording);
            });

            string file = Assert.Single(files);
            Assert.Matches(@"System_Audio_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d-\d{3}\.wav$", file);
            using (var reader = new WaveFileReader(file))
            {
                Assert.Equal(Rate, reader.WaveFormat.SampleRate);
                Assert.Equal(2, reader.WaveFormat.Channels);
                // 0.3 s of real time, widened on both sides for capture timing.
                Assert.InRange(reader.TotalTime.TotalSeconds, 0.2, 1.0);
                ISampleProvider samples = reader.ToSampleProvider();
                var first = new float[2];
                samples.Read(first);
                Assert.Equal(new[] { 0.5f, -0.5f }, first);
            }
        }

        // Key 8 after 2 s closes the running recording before the next; destroying the recorder closes the last.
        [Fact]
        public void Recorder_ARestartOrDestroyCompletesTheRunningWav()
        {
            UseWav(i => (0.5f, -0.5f));
            string[] files = Record(recorder =>
            {
                Key(KeyCode.Alpha8);
                RunRealtime(0.2f);
                // Run advances game time past the 2 s guard without real-time pacing, so little
                // audio is captured. This is why both files stay under 0.5 s.
                Run(2f);
                Key(KeyCode.Alpha8);
                RunRealtime(0.2f);
                UnityEngine.Object.Destroy(recorder.gameObject);
                Scene.RunFrame(Step);
            });

            Assert.Equal(2, files.Length);
            foreach (string file in files)
            {
                using (var reader = new WaveFileReader(file))
                    Assert.InRange(reader.TotalTime.TotalSeconds, 0.1, 0.5);
            }
        }

        // Job 21: a 1000 Hz tone peaks in value 2 of 64 (375 Hz each at 48 kHz); silence is idle.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Recorder_SpectrumOfTheSystemSound(bool tone)
        {
            UseWav(tone ? Tone : null);
            var recorder = Recorder();
            ListenThenDestroy(recorder);

            Assert.Equal(64, recorder.SpectrumData.Length);
            Assert.Equal(!tone, recorder.IsIdle);
            if (tone)
            {
                Assert.Equal(2, Array.IndexOf(recorder.SpectrumData, recorder.SpectrumData.Max()));
                Assert.InRange(recorder.PostScaledEnergy, 0.001f, recorder.PostScaledMax);
            }
            else
            {
                Assert.All(recorder.SpectrumData, v => Assert.Equal(0f, v));
                Assert.Equal(0f, recorder.PostScaledEnergy);
            }
        }

        // Under ThresholdToMin a value moves MinAmount of the way to 0, over ThresholdToMax MaxAmount of
        // the way to 1; MinMax stretches the post-scaled values to 0..1.
        [Theory]
        [InlineData(0.9f, 0.25f, 1f, 0f)]
        [InlineData(0f, 0f, 0.1f, 0.5f)]
        [InlineData(0f, 0f, 1f, 0f)]
        public void Recorder_PostScalesBetweenThresholds(float thresholdToMin, float minAmount, float thresholdToMax, float maxAmount)
        {
            UseWav(Tone);
            var recorder = Recorder(thresholdToMin, minAmount, thresholdToMax, maxAmount);
            ListenThenDestroy(recorder);

            float[] raw = recorder.SpectrumData;
            // For example, with ThresholdToMin 0.9 and MinAmount 0.25, a value of 0.4 becomes 0.3.
            // With ThresholdToMax 0.1 and MaxAmount 0.5, 0.6 becomes 0.8.
            float[] expected = raw.Select(v => v < thresholdToMin ? v * (1 - minAmount) : v > thresholdToMax ? v + (1 - v) * maxAmount : v).ToArray();
            for (int i = 0; i < raw.Length; i++)
                Assert.Equal(expected[i], recorder.PostScaledSpectrumData[i], 5);
            float min = expected.Min(), max = expected.Max();
            Assert.Equal(max, recorder.PostScaledMax, 5);
            for (int i = 0; i < raw.Length; i++)
                Assert.Equal((expected[i] - min) / (max - min), recorder.PostScaledMinMaxSpectrumData[i], 5);
        }

        [Fact]
        public void SpectrumProvider_GivesEachContextOneFftPerBatch()
        {
            // 2 channels, so Add(samples, 4) is two frames.
            var provider = new BasicSpectrumProvider(2, Rate, FftSize.Fft64);
            var buffer = new float[64];
            object a = new object(), b = new object();

            provider.Add(new[] { 1f, 1f, 0.5f, 0.5f }, 4);
            Assert.True(provider.GetFftData(buffer, a));
            Assert.True(provider.GetFftData(buffer, b));
            Array.Fill(buffer, -1f);
            // A second read by the same context before new data gives false and leaves the buffer
            // untouched.
            Assert.False(provider.GetFftData(buffer, a));
            Assert.All(buffer, v => Assert.Equal(-1f, v));

            // Adding zero samples does not count as a new batch.
            provider.Add(new float[2], 0);
            Assert.False(provider.GetFftData(buffer, b));
            // A single left/right frame does count as a new batch.
            provider.Add(0.5f, 0.5f);
            Assert.True(provider.GetFftData(buffer, a));
            provider.Add(new[] { 1f, 1f }, 2);
            Assert.True(provider.GetFftData(buffer, a));
            Assert.True(provider.GetFftData(buffer, b));
        }

        /// <summary>
        /// band = floor(frequency × FFT size / rate). 1000 × 4096 / 44100 = 92.9 gives 92, 1000 ×
        /// 1024 / 48000 = 21.3 gives 21, and 24000 at 48 kHz gives 2048, half the FFT size.
        /// </summary>
        [Theory]
        [InlineData(44100, FftSize.Fft4096, 1000f, 92)]
        [InlineData(48000, FftSize.Fft4096, 0f, 0)]
        [InlineData(48000, FftSize.Fft4096, 24000f, 2048)]
        [InlineData(48000, FftSize.Fft1024, 1000f, 21)]
        public void SpectrumProvider_MapsFrequencyToBand(int sampleRate, FftSize fftSize, float frequency, int band)
        {
            Assert.Equal(band, new BasicSpectrumProvider(2, sampleRate, fftSize).GetFftBandIndex(frequency));
        }

        // Job 22: each strategy reads its value of the recorder; scale = initial + level × intensity.
        [Fact]
        public void ReactiveScale_FollowsTheStrategysLevel_AndColourIsStrong()
        {
            UseWav(Tone);
            var recorder = Recorder(0.3f, 0.5f, 0.6f, 0.5f);
            var effects = new List<ObjectScaleReactiveEffect>();
            // Effects are made in enum declaration order, and the levels array below must follow
            // that same order.
            foreach (AudioVisualizationStrategy strategy in Enum.GetValues(typeof(AudioVisualizationStrategy)))
            {
                var cube = new GameObject(strategy.ToString());
                cube.transform.localScale = new Vector3(1f, 2f, 3f);
                var effect = cube.AddComponent<ObjectScaleReactiveEffect>();
                effect.VisualizationStrategy = strategy;
                effect.AudioSampleIndex = 2;
                effect.ScaleIntensity = new Vector3(2f, 2f, 2f);
                effects.Add(effect);
            }
            var coloured = new GameObject("Coloured");
            Material shared = new Material(Shader.Find("Standard"));
            coloured.AddComponent<MeshRenderer>().sharedMaterial = shared;
            coloured.AddComponent<RandomMaterialColorObject>();

            ListenThenDestroy(recorder);
            Scene.RunFrame(Step);
            float[] levels = { recorder.SpectrumData[2], recorder.PostScaledSpectrumData[2], recorder.PostScaledMinMaxSpectrumData[2], recorder.PostScaledMax, recorder.PostScaledEnergy };
            Assert.True(levels.All(l => l > 0));
            for (int i = 0; i < effects.Count; i++)
            {
                Vector3 scale = effects[i].transform.localScale;
                // The initial x is 1 and z is 3, plus intensity 2 × level.
                Assert.Equal(1f + 2f * levels[i], scale.x, 4);
                Assert.Equal(3f + 2f * levels[i], scale.z, 4);
            }

            Material own = coloured.GetComponent<MeshRenderer>().material;
            Color color = own.GetColor("_Color");
            // Reading material gives this renderer its own copy, so the shared material stays
            // unchanged.
            Assert.NotSame(shared, own);
            // One channel at 1 and one at 0 means a fully saturated colour.
            Assert.Equal(1f, Math.Max(color.r, Math.Max(color.g, color.b)));
            Assert.Equal(0f, Math.Min(color.r, Math.Min(color.g, color.b)));
            Assert.Equal(color, own.GetColor("_EmissionColor"));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(20)]
        public void Shuffle_ReordersTheItems(int count)
        {
            List<int> list = Enumerable.Range(0, count).ToList();
            list.Shuffle();
            Assert.Equal(Enumerable.Range(0, count), list.OrderBy(i => i));
            // One item cannot move. For 20 items, staying in order has odds of 1 in 20! (about 2.4
            // × 10^18), so the check cannot realistically fail.
            Assert.Equal(count < 2, list.SequenceEqual(Enumerable.Range(0, count)));
        }
    }
}
