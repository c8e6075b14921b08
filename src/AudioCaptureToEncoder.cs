using Michsky.MUIP;
using UnityEngine;
using TORNETEC;
using CSCore.SoundIn;
using UnityEngine.UI;
using System;
using System.Net.Sockets;
using TMPro;
using UnityEngine.Events;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using Debug = UnityEngine.Debug;
using FMSFU;
using CSCore;
using CSCore.Codecs.WAV;

/// <summary>
/// Streams the system's sound output (WASAPI loopback) to the AudioEncoder from Start until the
/// component is destroyed.
/// </summary>
public class AudioCaptureToEncoder : MonoBehaviour
{
    public AudioEncoder audioEncoder;  // Assign via Inspector
    private WasapiLoopbackCapture capture;

    public int sampleRate = 44100;  // Adjust as needed

    void Start()
    {
        StartCapture();
    }

    private void StartCapture()
    {
        capture = new WasapiLoopbackCapture();
        capture.Initialize();
        Debug.Log(string.Format("Capture Format: {0}-bit, {1} Hz, {2} channels", capture.WaveFormat.BitsPerSample, capture.WaveFormat.SampleRate, capture.WaveFormat.Channels));
        capture.DataAvailable += Capture_DataAvailable;
        capture.Start();
    }

    private void StopCapture()
    {
        // Clearing capture afterwards makes a second call do nothing.
        if (capture != null)
        {
            capture.Stop();
            capture.Dispose();
            capture = null;
        }
    }
    private void Capture_DataAvailable(object sender, DataAvailableEventArgs e)
    {
        // Copies only the valid span into a zero-based array of exactly ByteCount bytes, since
        // FeedAudioData takes a whole array.
        byte[] pcmBuffer = new byte[e.ByteCount];
        Array.Copy(e.Data, e.Offset, pcmBuffer, 0, e.ByteCount);

        // Directly feed PCM data to AudioEncoder
        if (audioEncoder != null)
        {
            audioEncoder.FeedAudioData(pcmBuffer);
        }
    }


    void OnDestroy()
    {
        StopCapture();
    }
}
