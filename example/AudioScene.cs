using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Scripts.Audio;
using Assets.Scripts.Behaviors;
using Assets.Scripts.ReactiveEffects;
using NAudio.Wave;
using TORNETEC;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Scene "audio": the system sound (the WAV file named by LOOPBACK_WAV, else a 1 s tone of
    /// 1000 Hz made here) captured into two encoders, played back, recorded, and shown as a level.
    /// </summary>
    public static class AudioScene
    {
        public static void Run(float seconds)
        {
            // A zero or negative length falls back to 3 s.
            if (seconds <= 0f)
                seconds = 3f;
            string dir = Directory.CreateTempSubdirectory("audio-scene").FullName;
            // The tone is made only when LOOPBACK_WAV is unset or empty. The variable is then
            // pointed at the new file, so every later read of it, including the capture's, sees
            // the tone.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LOOPBACK_WAV")))
            {
                string wav = Path.Combine(dir, "tone.wav");
                // 48000 Hz, two channels, IEEE float: 48000 frames make the 1 s the log line
                // claims.
                using (var writer = new WaveFileWriter(wav, WaveFormat.CreateIeeeFloatWaveFormat(48000, 2)))
                {
                    for (int i = 0; i < 48000; i++)
                    {
                        // At 1000 Hz and 48000 samples a second one cycle is 48 samples. The 0.5
                        // amplitude keeps the peaks at half of full scale.
                        float s = 0.5f * (float)Math.Sin(2 * Math.PI * 1000 * i / 48000);
                        // The same sample goes to the left and then the right channel, since
                        // frames are interleaved.
                        writer.WriteSample(s);
                        writer.WriteSample(s);
                    }
                }
                // Set only after the using block has closed the writer, so the file is complete
                // before anything opens it.
                Environment.SetEnvironmentVariable("LOOPBACK_WAV", wav);
                Console.WriteLine("audio: LOOPBACK_WAV unset, made a 1 s tone of 1000 Hz: " + wav);
            }
            int rate;
            // The encoders take the file's own rate; for the generated tone that is 48000.
            using (var wavReader = new WaveFileReader(Environment.GetEnvironmentVariable("LOOPBACK_WAV")))
                rate = wavReader.WaveFormat.SampleRate;
            // The recorder writes its file into the working directory.
            Directory.SetCurrentDirectory(dir);

            // The capture delivers in real time, so the frames keep pace with the clock.
            var clock = Stopwatch.StartNew();
            Scene.BeforeUpdate += () =>
            {
                // Each frame waits until the wall clock has reached the game time, so the frames
                // never run ahead of the real-time capture.
                while (clock.Elapsed.TotalSeconds < Time.time)
                    Thread.Sleep(1);
            };

            var player = new GameObject("Player").AddComponent<audiomanager>();
            player.audioSource = player.gameObject.AddComponent<AudioSource>();
            // 48000 samples, two channels, 48000 Hz, not streamed: a 1 s clip with no reader
            // callbacks.
            player.audioSource.clip = AudioClip.Create("Tone", 48000, 2, 48000, false, null, null);

            // Slot 0 counts packets from the capture-to-encoder path and slot 1 from the
            // listener-to-source path. Interlocked keeps the counts exact if the listeners fire
            // off the main thread.
            int[] packets = new int[2];
            var toEncoder = new GameObject("CaptureToEncoder").AddComponent<AudioCaptureToEncoder>();
            toEncoder.audioEncoder = toEncoder.gameObject.AddComponent<AudioEncoder>();
            toEncoder.audioEncoder.SampleRate = rate;
            toEncoder.audioEncoder.OnDataByteReadyEvent.AddListener(data => Interlocked.Increment(ref packets[0]));

            var toSource = new GameObject("ListenerToSource").AddComponent<audiolistenertoaudiosource>();
            toSource.audioEncoder = toSource.gameObject.AddComponent<AudioEncoder>();
            toSource.sampleRate = rate;
            // The component's rate and its encoder's rate are both set to the file's rate.
            toSource.audioEncoder.SampleRate = rate;
            toSource.audioEncoder.OnDataByteReadyEvent.AddListener(data => Interlocked.Increment(ref packets[1]));
            toSource.toggleaudioonoff = new GameObject("Toggle").AddComponent<Toggle>();
            // Set before the listener is attached, so this first value does not call
            // ToggleCapture. Only the later changes at 1 s and 1.5 s toggle the capture.
            toSource.toggleaudioonoff.isOn = true;
            toSource.toggleaudioonoff.onValueChanged.AddListener(on => toSource.ToggleCapture());

            var recorder = new GameObject("Recorder").AddComponent<audiolistenerrecorder>();
            recorder.SpectrumSize = 64;
            recorder.ScalingStrategy = ScalingStrategy.Decibel;
            recorder.ThresholdToMin = 0.2f;
            recorder.MinAmount = 0.5f;
            recorder.ThresholdToMax = 0.8f;
            recorder.MaxAmount = 0.5f;

            var cube = new GameObject("Cube");
            cube.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            cube.AddComponent<RandomMaterialColorObject>();
            var effect = cube.AddComponent<ObjectScaleReactiveEffect>();
            effect.VisualizationStrategy = AudioVisualizationStrategy.PostScaledMax;
            effect.ScaleIntensity = new Vector3(1f, 1f, 1f);
            Console.WriteLine("audio: cube colour " + cube.GetComponent<MeshRenderer>().material.GetColor("_Color"));

            Action scale = () => Console.WriteLine("audio: t=" + Time.time.ToString("F1") + " cube scale " + cube.transform.localScale);
            AudioSource playback = toSource.GetComponent<AudioSource>();
            Action counts = () => Console.WriteLine("audio: packets capture-to-encoder " + packets[0] + ", listener-to-source " + packets[1]
                + "; playback isPlaying " + playback.isPlaying);
            // Play starts at 0.2 s and stops at 0.4 s. The counts at 1 s, 1.5 s and 2 s bracket
            // the period with the toggle off. The recordings are listed at 2.2 s, after the Alpha9
            // press and release.
            Program.RunFrames(seconds,
                (0.2f, () => { player.PlayOrStopAudio(); Console.WriteLine("audio: player isPlaying " + player.audioSource.isPlaying); }),
                (0.4f, () => { player.PlayOrStopAudio(); Console.WriteLine("audio: player isPlaying " + player.audioSource.isPlaying); }),
                (0.5f, () => Input.PressKey(KeyCode.Alpha8)),
                (0.6f, () => Input.ReleaseKey(KeyCode.Alpha8)),
                (1f, scale),
                (1f, counts),
                (1f, () => toSource.toggleaudioonoff.isOn = false),
                (1.5f, counts),
                (1.5f, () => toSource.toggleaudioonoff.isOn = true),
                (2f, scale),
                (2f, counts),
                (2f, () => Input.PressKey(KeyCode.Alpha9)),
                (2.1f, () => Input.ReleaseKey(KeyCode.Alpha9)),
                (2.2f, () =>
                {
                    // The recorder writes into the working directory, which was set to dir, so its
                    // files are searched there.
                    foreach (string file in Directory.GetFiles(dir, "*System_Audio_*.wav"))
                    {
                        using (var reader = new WaveFileReader(file))
                            Console.WriteLine("audio: recorded " + Path.GetFileName(file) + ", " + reader.TotalTime.TotalSeconds.ToString("F2") + " s");
                    }
                }),
                (seconds - 0.1f, scale));
            counts();
        }
    }
}
