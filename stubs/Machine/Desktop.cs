// Stand-in for the machine's desktop (not a real one): a Windows desktop whose displays, windows,
// pixels and cursor the scene gives, and which records the pointer and key input applied to it.
using System.Collections.Generic;
using UnityEngine;

namespace Machine
{
    /// <summary>A picture of width by height pixels, row by row from the top row down.</summary>
    public class DesktopPicture
    {
        public int X, Y, Width, Height;
        public Color32[] Pixels;

        public DesktopPicture(int x, int y, int width, int height, Color32 fill)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Pixels = new Color32[width * height];
            for (int i = 0; i < Pixels.Length; i++)
                Pixels[i] = fill;
        }

        /// <summary>The pixel at (x, y) from the picture's top left corner.</summary>
        public Color32 GetPixel(int x, int y) { return Pixels[y * Width + x]; }

        public void SetPixel(int x, int y, Color32 color) { Pixels[y * Width + x] = color; }
    }

    /// <summary>A display: its place on the desktop, its size in pixels and its scaling.</summary>
    public sealed class DesktopDisplay : DesktopPicture
    {
        public float Scaling = 1f;

        public DesktopDisplay(int x, int y, int width, int height, Color32 fill) : base(x, y, width, height, fill) { }
    }

    /// <summary>A window on the desktop, placed in desktop pixels.</summary>
    public sealed class DesktopWindow : DesktopPicture
    {
        public string Title;

        public DesktopWindow(string title, int x, int y, int width, int height, Color32 fill) : base(x, y, width, height, fill)
        {
            Title = title;
        }
    }

    public static class Desktop
    {
        public static readonly List<DesktopDisplay> Displays = new List<DesktopDisplay>();
        /// <summary>The windows, the topmost first.</summary>
        public static readonly List<DesktopWindow> Windows = new List<DesktopWindow>();
        /// <summary>Each input applied to the desktop, as text, in order.</summary>
        public static readonly List<string> Received = new List<string>();
        public const string OS = "Windows";
        public static int CursorX, CursorY;

        /// <summary>The topmost window under the desktop point, or null.</summary>
        public static DesktopWindow WindowAt(int x, int y)
        {
            foreach (DesktopWindow w in Windows)
            {
                if (x >= w.X && x < w.X + w.Width && y >= w.Y && y < w.Y + w.Height)
                    return w;
            }
            return null;
        }

        public static void MoveCursor(int x, int y)
        {
            CursorX = x;
            CursorY = y;
            Received.Add("move " + x + "," + y);
        }

        /// <summary>A mouse button ("left", "right" or "middle") going down or up, with its click count.</summary>
        public static void MouseButton(string button, bool down, int clicks)
        {
            Received.Add(button + (down ? " down" : " up") + " x" + clicks + " at " + CursorX + "," + CursorY);
        }

        public static void Scroll(int delta) { Received.Add("scroll " + delta); }

        public static void Key(KeyCode key, bool down) { Received.Add("key " + key + (down ? " down" : " up")); }

        /// <summary>Empties the desktop: no displays, windows or recorded input, the cursor at 0,0.</summary>
        public static void Reset()
        {
            Displays.Clear();
            Windows.Clear();
            Received.Clear();
            CursorX = 0;
            CursorY = 0;
        }
    }
}
