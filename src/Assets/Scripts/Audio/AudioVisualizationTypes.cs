/*
 * Declares the visualization and scaling choices for spectrum data as zero-based enums, and an
 * interface for reading FFT data and band indices.
 */
namespace Assets.Scripts.Audio
{
    public enum AudioVisualizationStrategy
    {
        Raw = 0,
        PostScaled = 1,
        PostScaledMinMax = 2,
        PostScaledMax = 3,
        PostScaledEnergy = 4,
    }

    internal interface ISpectrumProvider
    {
        bool GetFftData(float[] fftBuffer, object context);
        int GetFftBandIndex(float frequency);
    }

    public enum ScalingStrategy
    {
        Decibel = 0,
        Linear = 1,
        Sqrt = 2,
    }
}
