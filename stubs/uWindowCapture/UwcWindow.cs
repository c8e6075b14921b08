// Replacement for the uWindowCapture window-capture library (not the library itself): a captured
// window, its place on the desktop and its pixels (x, y from its top left corner).
using Machine;
using UnityEngine;

namespace uWindowCapture
{
    public class UwcWindow
    {
        internal readonly DesktopWindow desktop;

        internal UwcWindow(DesktopWindow desktop) { this.desktop = desktop; }

        public int x { get { return desktop.X; } }
        public int y { get { return desktop.Y; } }
        public int width { get { return desktop.Width; } }
        public int height { get { return desktop.Height; } }

        /// <summary>The pixel at (x, y), clear when outside the window.</summary>
        public Color32 GetPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
                return new Color32();
            return desktop.GetPixel(x, y);
        }

        /// <summary>Copies the w by h block at (x, y) into colors, bottom row first as a texture keeps it;
        /// false (colors untouched) when the block leaves the window or colors is too short.</summary>
        public bool GetPixels(Color32[] colors, int x, int y, int w, int h)
        {
            if (colors == null || w <= 0 || h <= 0 || x < 0 || y < 0 || x + w > width || y + h > height || colors.Length < w * h)
                return false;
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                    colors[(h - 1 - row) * w + col] = desktop.GetPixel(x + col, y + row);
            }
            return true;
        }
    }
}
