using System.Collections;
using System.Collections.Generic;
using CSCore.SoundIn;
using UnityEngine;
using CSCore.Codecs.WAV;
using System;
using System.Runtime.CompilerServices;
using Debug = UnityEngine.Debug;
using Assets.Scripts.Audio;
/// <summary>
/// Records the system's sound output (WASAPI loopback) to a timestamped WAV file; key 8 starts
/// recording and key 9 stops it.
/// </summary>
public class audiolistenerrecorder : MonoBehaviour
{
    private int outputRate = 44100;
    private string fileName = @"D:\VROMPR\PRIVIDEX\Captures\recTest.wav";
    int headerSize = 44; //default for uncompressed wav
    private WasapiLoopbackCapture CaptureInstance = new WasapiLoopbackCapture();

    private int bufferSize;
    private int numBuffers;
    private bool recOutput;
    private System.IO.FileStream fileStream;
    public AudioListener mainlistener;

    private const int EnergyAverageCount = 100;
    private RealtimeAudio _realtimeAudio;

    public int SpectrumSize;

    public ScalingStrategy ScalingStrategy;

    public float[] SpectrumData;

    public float[] PostScaledSpectrumData;

    public float[] PostScaledMinMaxSpectrumData;

    public float PostScaledMax;

    public float PostScaledEnergy;

    public bool IsIdle;

    public float ThresholdToMin;
    public float MinAmount;
    public float ThresholdToMax;
    public float MaxAmount;

    WasapiLoopbackCapture _capture;
    WaveWriter _waveWriter;
    List<float> _postScaleAverages = new List<float>();

    public bool switcho;
    public bool isrecording;
    WaitForEndOfFrame frameEnd = new WaitForEndOfFrame();

    void Start()
    {
        SpectrumData = new float[SpectrumSize];
        PostScaledSpectrumData = new float[SpectrumSize];
        PostScaledMinMaxSpectrumData = new float[SpectrumSize];
        _realtimeAudio = new RealtimeAudio(SpectrumSize, ScalingStrategy, ReceiveAudio);
        _realtimeAudio.StartListen();
    }

    void OnDestroy()
    {
        _realtimeAudio.StopListen();
        // A recording still running is stopped, so its file is completed and closed.
        if (isrecording == true)
        {
            isrecording = false;
            StopCaptureSpeakersToWave();
        }
    }

    // Runs on the capture's thread for each spectrum. Values under ThresholdToMin move towards 0
    // by MinAmount, values over ThresholdToMax towards 1 by MaxAmount; MinMax stretches the result
    // to 0..1.
    private void ReceiveAudio(float[] spectrum)
    {
        float min = float.MaxValue, max = 0, sum = 0;
        for (int i = 0; i < spectrum.Length; i++)
        {
            float value = spectrum[i];
            SpectrumData[i] = value;
            value = value < ThresholdToMin ? Mathf.Lerp(value, 0, MinAmount) : value > ThresholdToMax ? Mathf.Lerp(value, 1, MaxAmount) : value;
            PostScaledSpectrumData[i] = value;
            min = Math.Min(min, value);
            max = Math.Max(max, value);
            sum += value;
        }
        for (int i = 0; i < spectrum.Length; i++)
            PostScaledMinMaxSpectrumData[i] = max > min ? (PostScaledSpectrumData[i] - min) / (max - min) : 0;
        PostScaledMax = max;
        IsIdle = max <= 0;

        _postScaleAverages.Add(sum / spectrum.Length);
        if (_postScaleAverages.Count > EnergyAverageCount)
            _postScaleAverages.RemoveAt(0);
        float energy = 0;
        foreach (float average in _postScaleAverages)
            energy += average;
        PostScaledEnergy = energy / _postScaleAverages.Count;
    }
    void Update()
    {
        Debug.Log("CSCORE isrecording" + isrecording);
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            Debug.Log("CSCORE START CAPTURE");
            // switcho blocks a second start for 2 seconds, and the timer below clears it. A later
            // start first stops the running recording, closing its file.
            if (switcho != true)
            {
                if (isrecording == true)
                {
                    StopCaptureSpeakersToWave();
                }
                isrecording = true;
                StartCoroutine(CaptureSpeakersToWave());
                switcho = true;
                ValdeVan.Lerp.Trigger(2f, () =>
                {
                    switcho = false;
                });
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            Debug.Log("CSCORE STOP CAPTURE");
            // Stopping is ignored unless a recording was started.
            if (isrecording == true)
            {
                isrecording = false;
                StopCaptureSpeakersToWave();
            }
        }
    }

    public string formatfiledetailstamp(string filename, int width, int height)
    {
        // Local time to the millisecond keeps successive captures from sharing a file name.
        string newfilename = "System_Audio" + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".wav";
        return newfilename;
    }
    public IEnumerator CaptureSpeakersToWave()
    {
        yield return frameEnd;
        _capture = new WasapiLoopbackCapture();
        _capture.Initialize();

        string fileName = "D:\\PRIVIDEXDesktop\\" + formatfiledetailstamp("", 0, 0);
        // Must follow Initialize, because the writer takes the capture's WaveFormat for its
        // header.
        _waveWriter = new WaveWriter(fileName, _capture.WaveFormat);

        // Each chunk is written before the stop check, so the last delivered chunk still reaches
        // the file.
        _capture.DataAvailable += (s, e) =>
        {
            _waveWriter.Write(e.Data, e.Offset, e.ByteCount);
            if (isrecording == false)
            {
                Debug.Log("CSCORE EVENT CAPTURE STOP");
                _capture.Stop();
            }
        };
        _capture.Start();

        // Covers a stop requested before the capture started.
        if (isrecording == false)
        {
            StopCaptureSpeakersToWave();
        }

        yield return null;
    }
    public void StopCaptureSpeakersToWave()
    {
        Debug.Log("CSCORE STOPPED BUTTON PRRESSED");
        // _capture is still null when the stop comes in the same frame as the first start.
        _capture?.Stop();
        _capture?.Dispose();
        if (_waveWriter != null)
        {
            // Disposing the writer closes the file; it runs after the capture has stopped so no
            // chunk is written into a closed writer.
            _waveWriter.Dispose();
        }
    }
}
