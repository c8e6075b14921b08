using System;
using Machine;
using UnityEngine;

namespace TORNETEC
{
	/// <summary>
	/// Turns a desktop display's picture into stream data: scaled to the stream resolution, colour
	/// reduced, chroma subsampled and encoded as JPEG.
	/// </summary>
	public class GameViewEncoder
	{
		/// <summary>
		/// FMMJPEG header before the JPEG: label (2 bytes), desktop rect x, y, width and height (2
		/// bytes each), monitor scaling (4-byte float) and OS (1 byte).
		/// </summary>
		public const int HeaderSize = 15;

		private Texture2D streamTexture;
		public Texture GetStreamTexture { get { return streamTexture; } }

		/// <summary>
		/// Encodes the display in the settings' OutputFormat: FMMJPEG (header and JPEG), MJPEG (bare
		/// JPEG) or RAWRGB24 (3 bytes a pixel, from the bottom row up).
		/// </summary>
		public byte[] Action_EncodeDesktop(DesktopDisplay display, FMRemoteDesktopCaptureSettings settings, ushort label)
		{
			int width = Mathf.Max(1, (int)settings.Resolution.x);
			int height = Mathf.Max(1, (int)settings.Resolution.y);
			if (streamTexture == null || streamTexture.width != width || streamTexture.height != height)
				streamTexture = new Texture2D(width, height, TextureFormat.RGB24, false);

			// Nearest pixel; the texture's rows run from the bottom up, the display's from the top down.
			Color32[] pixels = new Color32[width * height];
			int mask = 0xFF << (settings.ColorReductionLevel * 2);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Color32 c = display.GetPixel(x * display.Width / width, (height - 1 - y) * display.Height / height);
					// Level 1 keeps 6 bits a channel, level 2 keeps 4.
					pixels[y * width + x] = new Color32((byte)(c.r & mask), (byte)(c.g & mask), (byte)(c.b & mask), 255);
				}
			}
			Subsample(pixels, width, height, settings.ChromaSubsampling);
			streamTexture.SetPixels32(pixels);

			if (settings.OutputFormat == GameViewOutputFormat.RAWRGB24)
			{
				byte[] rgb = new byte[width * height * 3];
				for (int i = 0; i < pixels.Length; i++)
				{
					rgb[i * 3] = pixels[i].r;
					rgb[i * 3 + 1] = pixels[i].g;
					rgb[i * 3 + 2] = pixels[i].b;
				}
				return rgb;
			}

			byte[] jpg = streamTexture.EncodeToJPG(settings.Quality);
			if (settings.OutputFormat == GameViewOutputFormat.MJPEG)
				return jpg;

			byte[] data = new byte[HeaderSize + jpg.Length];
			Buffer.BlockCopy(BitConverter.GetBytes(label), 0, data, 0, 2);
			Buffer.BlockCopy(BitConverter.GetBytes((short)display.X), 0, data, 2, 2);
			Buffer.BlockCopy(BitConverter.GetBytes((short)display.Y), 0, data, 4, 2);
			Buffer.BlockCopy(BitConverter.GetBytes((short)display.Width), 0, data, 6, 2);
			Buffer.BlockCopy(BitConverter.GetBytes((short)display.Height), 0, data, 8, 2);
			Buffer.BlockCopy(BitConverter.GetBytes(display.Scaling), 0, data, 10, 4);
			data[14] = (byte)(Desktop.OS == "Windows" ? FMDesktopSystemOS.WIN : Desktop.OS == "macOS" ? FMDesktopSystemOS.OSX : FMDesktopSystemOS.LINUX);
			Buffer.BlockCopy(jpg, 0, data, HeaderSize, jpg.Length);
			return data;
		}

		/// <summary>
		/// Shares the colour (Cb, Cr) of each block of pixels, keeping each pixel's brightness (Y).
		/// </summary>
		private static void Subsample(Color32[] pixels, int width, int height, FMChromaSubsamplingOption option)
		{
			int bw = option == FMChromaSubsamplingOption.Chroma422 || option == FMChromaSubsamplingOption.Chroma420 ? 2 : 1;
			int bh = option == FMChromaSubsamplingOption.Chroma440 || option == FMChromaSubsamplingOption.Chroma420 ? 2 : 1;
			if (bw == 1 && bh == 1) return;

			for (int by = 0; by < height; by += bh)
			{
				for (int bx = 0; bx < width; bx += bw)
				{
					float cb = 0f, cr = 0f;
					int n = 0;
					for (int y = by; y < Mathf.Min(by + bh, height); y++)
					{
						for (int x = bx; x < Mathf.Min(bx + bw, width); x++, n++)
						{
							Color32 c = pixels[y * width + x];
							cb += -0.168736f * c.r - 0.331264f * c.g + 0.5f * c.b;
							cr += 0.5f * c.r - 0.418688f * c.g - 0.081312f * c.b;
						}
					}
					cb /= n;
					cr /= n;
					for (int y = by; y < Mathf.Min(by + bh, height); y++)
					{
						for (int x = bx; x < Mathf.Min(bx + bw, width); x++)
						{
							Color32 c = pixels[y * width + x];
							float l = 0.299f * c.r + 0.587f * c.g + 0.114f * c.b;
							pixels[y * width + x] = new Color32(ToByte(l + 1.402f * cr), ToByte(l - 0.344136f * cb - 0.714136f * cr), ToByte(l + 1.772f * cb), 255);
						}
					}
				}
			}
		}

		private static byte ToByte(float v) { return (byte)Mathf.Clamp(Mathf.RoundToInt(v), 0, 255); }
	}
}
