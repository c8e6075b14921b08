// Stand-in for the Unity engine (not Unity): Texture2D's JPEG and PNG coding, handed on to
// StbImageSharp (decoding) and StbImageWriteSharp (JPEG encoding).
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public sealed partial class Texture2D
    {
        /// <summary>Replaces the texture's size and pixels with the decoded image (JPEG or PNG); false if it is not one.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (System.Exception)
            {
                return false;
            }
            Reinitialize(image.Width, image.Height);
            Color32[] decoded = new Color32[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    decoded[y * image.Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            }
            SetPixels32(decoded);
            return true;
        }

        /// <summary>The texture as a JPEG at the given quality (1 to 100).</summary>
        public byte[] EncodeToJPG(int quality)
        {
            Color32[] source = GetPixels32();
            byte[] rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = source[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    rgba[i] = c.r;
                    rgba[i + 1] = c.g;
                    rgba[i + 2] = c.b;
                    rgba[i + 3] = c.a;
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, Mathf.Clamp(quality, 1, 100));
                return stream.ToArray();
            }
        }
    }
}
