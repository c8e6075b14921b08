// Replacement for the CSCore audio library (not CSCore): the FFT lengths an FftProvider accepts.
namespace CSCore.DSP
{
    public enum FftSize
    {
        Fft64 = 64,
        Fft128 = 128,
        Fft256 = 256,
        Fft512 = 512,
        Fft1024 = 1024,
        Fft2048 = 2048,
        Fft4096 = 4096,
        Fft8192 = 8192,
        Fft16384 = 16384,
    }
}
