using System;
using System.Reflection;
using Machine;
using UnityEngine;
using uWindowCapture;

namespace Example
{
    /// <summary>Scene "windows": the window-capture examples on a desktop of three windows.</summary>
    public static class WindowsScene
    {
        public static void Run(float seconds)
        {
            if (seconds <= 0f)
                seconds = 2f;
            Desktop.Displays.Add(new DesktopDisplay(0, 0, 1920, 1080, new Color32(0, 0, 64, 255)));
            Desktop.Windows.Add(new DesktopWindow("Terminal", 50, 50, 200, 100, new Color32(0, 0, 0, 255)));
            DesktopWindow editor = new DesktopWindow("Editor", 100, 100, 320, 200, new Color32());
            for (int y = 0; y < editor.Height; y++)
            {
                for (int x = 0; x < editor.Width; x++)
                    editor.SetPixel(x, y, new Color32((byte)(x / 2), (byte)y, 200, 255));
            }
            Desktop.Windows.Add(editor);
            Desktop.Windows.Add(new DesktopWindow("Browser", 600, 300, 640, 400, new Color32(255, 255, 255, 255)));

            UwcWindowTextureManager manager = new GameObject("Windows").AddComponent<UwcHorizontalLayouter>().GetComponent<UwcWindowTextureManager>();
            Scene.RunFrame(Program.Step);
            UwcWindowTexture editorTexture = null;
            foreach (UwcWindowTexture t in manager.windows.Values)
            {
                if (t.name == "Editor")
                    editorTexture = t;
            }

            GameObject pixel = Quad("Pixel");
            UwcGetPixelExample pixelExample = pixel.AddComponent<UwcGetPixelExample>();
            Set(pixelExample, "uwcTexture", editorTexture);
            GameObject pixels = Quad("Pixels");
            UwcGetPixelsExample pixelsExample = pixels.AddComponent<UwcGetPixelsExample>();
            Set(pixelsExample, "uwcTexture", editorTexture);

            Transform from = new GameObject("From").transform, to = new GameObject("To").transform;
            from.position = new Vector3(4.4f, 0.5f, -5f);
            to.position = new Vector3(4.4f, 0.5f, 5f);
            UwcRayCastExample ray = new GameObject("Ray").AddComponent<UwcRayCastExample>();
            Set(ray, "from", from);
            Set(ray, "to", to);
            Set(ray, "layerMask", (LayerMask)~0);

            Action colour = () => Console.WriteLine("cursor " + Desktop.CursorX + "," + Desktop.CursorY + " over "
                + (UwcManager.cursorWindow == null ? "no window" : Desktop.WindowAt(Desktop.CursorX, Desktop.CursorY).Title)
                + ": pixel colour " + (Color32)pixel.GetComponent<Renderer>().material.color);
            Action coords = () => Console.WriteLine("ray to " + to.position + ": window " + Get(ray, "windowCoord") + " desktop " + Get(ray, "desktopCoord"));
            Program.RunFrames(seconds,
                (0.2f, () => Desktop.MoveCursor(150, 120)),
                (0.3f, colour),
                (0.4f, () => Desktop.MoveCursor(300, 180)),
                (0.5f, colour),
                (0.6f, () => Desktop.MoveCursor(1000, 900)),
                (0.7f, colour),
                (0.8f, () =>
                {
                    Color32[] copied = pixelsExample.texture.GetPixels32();
                    Console.WriteLine("copied 64x32 block at 100,100: bottom left " + copied[0] + ", top left " + copied[31 * 64]
                        + ", top right " + copied[31 * 64 + 63]);
                    foreach (UwcWindowTexture t in manager.windows.Values)
                        Console.WriteLine("texture " + t.name + " width " + t.transform.localScale.x.ToString("F2") + " at x " + t.transform.localPosition.x.ToString("F2"));
                    coords();
                }),
                (1.0f, () => to.position = new Vector3(20f, 0.5f, 5f)),
                (1.1f, coords));
        }

        private static GameObject Quad(string name)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            return go;
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static object Get(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
