using Michsky.MUIP;
using UnityEngine;
using TORNETEC;
using CSCore.SoundIn;
using UnityEngine.UI;
using System;
using System.Net.Sockets;
using TMPro;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using Debug = UnityEngine.Debug;
using FMSFU;
using CSCore;
using CSCore.Codecs.WAV;
using System.IO;

[RequireComponent(typeof(AudioSource))]
public class audiolistenertoaudiosource : MonoBehaviour
{
    public AudioEncoder audioEncoder;  // Assign via Inspector
    private WasapiLoopbackCapture capture;
    private AudioSource audioSource;

    public Toggle toggleaudioonoff;
    public TMP_Text togglestat;

    // Buffer for storing audio data
    private float[] audioDataBuffer;
    public int sampleRate = 44100;  // Adjust as needed

    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        // Initialize the buffer based on some desired length
        audioDataBuffer = new float[sampleRate * 2];  // Example: 1 second of stereo data

        InitializeAudioSource();

        StartCapture();
    }

    private void InitializeAudioSource()
    {
        // Create an AudioClip that will be played continuously
        AudioClip clip = AudioClip.Create("DynamicAudio", audioDataBuffer.Length, 2, sampleRate, true, OnAudioRead, OnAudioSetPosition);
        audioSource.clip = clip;
        audioSource.loop = true;
        audioSource.Play();
    }

    private void Update()
    {
       
    }

    private void StartCapture()
    {
        capture = new WasapiLoopbackCapture();
        capture.Initialize();
        Debug.Log(string.Format("Capture Format: {0}-bit, {1} Hz, {2} channels", capture.WaveFormat.BitsPerSample, capture.WaveFormat.SampleRate, capture.WaveFormat.Channels));

        capture.DataAvailable += Capture_DataAvailable;
        capture.Start();
    }

    void OnDestroy()
    {
        StopCapture();
    }

    private void StopCapture()
    {
        if (capture != null)
        {
            capture.Stop();
            capture.Dispose();
            capture = null;
        }
    }

    public void ToggleCapture()
    {
        if (toggleaudioonoff.isOn == true)
        {
            // Builds a new capture each time, so a running one is stopped first.
            StopCapture();
            StartCapture();
            audioSource.Play();
        }
        else
        {
            StopCapture();
            audioSource.Stop();
        }
    }

    private void Capture_DataAvailable(object sender, DataAvailableEventArgs e)
    {
        Debug.Log(string.Format("Data Available: {0} bytes", e.ByteCount));
        // Convert the raw data to float

        float[] floatData = ConvertByteToFloat32(e.Data, e.Offset, e.ByteCount);
        foreach (float sample in floatData) audioDataQueue.Enqueue(sample);

        byte[] pcmBuffer = ConvertFloatArrayToPCM16(floatData);

        // Directly feed PCM data to AudioEncoder
        if (audioEncoder != null)
        {
            audioEncoder.FeedAudioData(pcmBuffer);
        }
    }

    private byte[] ConvertFloatArrayToPCM16(float[] floatArray)
    {
        List<byte> pcmData = new List<byte>();

        foreach (float sample in floatArray)
        {
            // Scales by 32767 and truncates, so 0.5 becomes 16383.
            byte[] sampleBytes = BitConverter.GetBytes((short)(sample * short.MaxValue));
            pcmData.AddRange(sampleBytes);
        }

        return pcmData.ToArray();
    }

    private ConcurrentQueue<float> audioDataQueue = new ConcurrentQueue<float>();

    // This function will be called by Unity when it needs more audio data
    private void OnAudioRead(float[] data)
    {
        // Taking the smaller count never writes past data. The rest is filled with silence, so an
        // empty queue plays silence rather than old samples.
        int numSamples = Math.Min(data.Length, audioDataQueue.Count);

        for (int i = 0; i < numSamples; i++)
        {
            audioDataQueue.TryDequeue(out data[i]);
        }

        // If there's not enough audio data, fill the rest of the buffer with silence
        for (int i = numSamples; i < data.Length; i++)
        {
            data[i] = 0.0f;
        }
    }

    private void OnAudioSetPosition(int newPosition)
    {
    }

    private float[] ConvertByteToFloat32(byte[] byteArray, int offset, int byteCount)
    {
        int numSamples = byteCount / 4; // 4 bytes per float
        float[] floatSamples = new float[numSamples];

        for (int i = 0; i < numSamples; i++)
        {
            floatSamples[i] = System.BitConverter.ToSingle(byteArray, offset + i * 4);
        }

        return floatSamples;
    }


}
