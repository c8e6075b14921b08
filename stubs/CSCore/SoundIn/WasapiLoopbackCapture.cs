// Replacement for the CSCore audio library (not CSCore): WasapiLoopbackCapture, the capture of the system's sound output.
// Stand-in for the machine's sound device (CSCore's WASAPI loopback capture): plays the WAV file named by LOOPBACK_WAV, as 32-bit float, in step with time; silence where none is set.
using System;
using System.Diagnostics;
using System.Threading;
using NAudio.Wave;

namespace CSCore.SoundIn
{
    /// <summary>
    /// Raises DataAvailable on a background thread with 10 ms chunks of interleaved 32-bit float
    /// samples. The WAV file is opened by Initialize and loops when it ends. Stop may be called
    /// from inside a DataAvailable handler; called from elsewhere, it waits for a running handler.
    /// </summary>
    public class WasapiLoopbackCapture : IDisposable
    {
        private const int ChunkMilliseconds = 10;
        // A backlog beyond this is dropped, as a device's buffer overruns when it is not read.
        private const int MaxBacklogMilliseconds = 500;

        private readonly object _sync = new object();
        private WaveFileReader _reader;
        private ISampleProvider _samples;
        private Run _run;
        private bool _disposed;

        public event EventHandler<DataAvailableEventArgs> DataAvailable;

        /// <summary>The format of the delivered data; null until Initialize.</summary>
        public CSCore.WaveFormat WaveFormat { get; private set; }

        public void Initialize()
        {
            lock (_sync)
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);
                if (_run != null)
                    throw new InvalidOperationException("Initialize cannot be called while capturing.");

                CloseFile();
                WaveFormat = null;
                string path = Environment.GetEnvironmentVariable("LOOPBACK_WAV");
                if (string.IsNullOrEmpty(path))
                {
                    WaveFormat = new CSCore.WaveFormat(48000, 32, 2, AudioEncoding.IeeeFloat);
                    return;
                }

                var reader = new WaveFileReader(path);
                try
                {
                    _samples = reader.ToSampleProvider();
                }
                catch
                {
                    reader.Dispose();
                    throw;
                }
                _reader = reader;
                WaveFormat = new CSCore.WaveFormat(reader.WaveFormat.SampleRate, 32, reader.WaveFormat.Channels, AudioEncoding.IeeeFloat);
            }
        }

        /// <summary>Starts delivering; does nothing while already capturing.</summary>
        public void Start()
        {
            lock (_sync)
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);
                if (WaveFormat == null)
                    throw new InvalidOperationException("Initialize must be called before Start.");
                if (_run != null)
                    return;

                var run = new Run { Format = WaveFormat };
                run.Thread = new Thread(() => Deliver(run)) { IsBackground = true, Name = "WasapiLoopbackCapture" };
                _run = run;
                run.Thread.Start();
            }
        }

        /// <summary>Once Stop returns, no further DataAvailable is raised; does nothing when not capturing.</summary>
        public void Stop()
        {
            Run run;
            lock (_sync)
            {
                run = _run;
                if (run == null)
                    return;
                run.Stopped = true;
                _run = null;
            }
            if (Thread.CurrentThread != run.Thread)
                run.Thread.Join();
        }

        public void Dispose()
        {
            Stop();
            lock (_sync)
            {
                _disposed = true;
                CloseFile();
            }
        }

        private void Deliver(Run run)
        {
            CSCore.WaveFormat format = run.Format;
            int chunkFrames = Math.Max(1, format.SampleRate * ChunkMilliseconds / 1000);
            long maxBacklog = (long)format.SampleRate * MaxBacklogMilliseconds / 1000;
            var floats = new float[chunkFrames * format.Channels];
            var clock = Stopwatch.StartNew();
            long sent = 0;
            try
            {
                while (!run.Stopped)
                {
                    long pending = (long)(clock.Elapsed.TotalSeconds * format.SampleRate) - sent;
                    if (pending < chunkFrames)
                    {
                        Thread.Sleep(Math.Max(1, (int)Math.Ceiling((chunkFrames - pending) * 1000.0 / format.SampleRate)));
                        continue;
                    }
                    if (pending > maxBacklog)
                        sent += pending - chunkFrames;

                    lock (_sync)
                    {
                        if (run.Stopped)
                            break;
                        Fill(floats);
                    }
                    var data = new byte[floats.Length * sizeof(float)];
                    Buffer.BlockCopy(floats, 0, data, 0, data.Length);
                    sent += chunkFrames;
                    if (run.Stopped)
                        break;
                    DataAvailable?.Invoke(this, new DataAvailableEventArgs(data, 0, data.Length, format));
                }
            }
            catch (Exception e)
            {
                // As with a failing device, the capture ends; the thread must not take the process down.
                Console.Error.WriteLine("WasapiLoopbackCapture stopped: " + e);
                lock (_sync)
                {
                    run.Stopped = true;
                    if (_run == run)
                        _run = null;
                }
            }
        }

        /// <summary>Fills the buffer from the file, going back to its start at the end; silence without a file. Runs under _sync.</summary>
        private void Fill(float[] buffer)
        {
            int filled = 0;
            bool rewound = false;
            while (_samples != null && filled < buffer.Length)
            {
                int read = _samples.Read(buffer.AsSpan(filled));
                if (read > 0)
                {
                    filled += read;
                    rewound = false;
                }
                else if (rewound)
                {
                    break; // the file holds no samples
                }
                else
                {
                    _reader.Position = 0;
                    rewound = true;
                }
            }
            Array.Clear(buffer, filled, buffer.Length - filled);
        }

        private void CloseFile()
        {
            if (_reader != null)
            {
                _reader.Dispose();
                _reader = null;
                _samples = null;
            }
        }

        private sealed class Run
        {
            public CSCore.WaveFormat Format;
            public Thread Thread;
            public volatile bool Stopped;
        }
    }
}
