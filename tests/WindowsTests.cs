using System.Linq;
using System.Reflection;
using Machine;
using UnityEngine;
using uWindowCapture;
using Xunit;

namespace UnityScripts.Tests
{
    /// <summary>The window-capture examples (jobs 28 to 31) on a desktop whose Terminal window covers part of the Editor.</summary>
    public class WindowsTests : SceneTest
    {
        /// <summary>
        /// Kept as a field so its pixels can be filled before it joins the desktop.
        /// </summary>
        private readonly DesktopWindow editor = new DesktopWindow("Editor", 100, 100, 320, 200, new Color32());
        private readonly UwcWindowTextureManager manager;

        public WindowsTests()
        {
            Desktop.Displays.Add(new DesktopDisplay(0, 0, 1920, 1080, new Color32()));
            // Terminal spans desktop x 50..250 and y 50..150, so it overlaps the Editor over x
            // 100..250 and y 100..150.
            Desktop.Windows.Add(new DesktopWindow("Terminal", 50, 50, 200, 100, new Color32(0, 0, 0, 255)));
            // Red is x / 2 and green is y, so any asserted colour maps back to a window pixel:
            // (100, 80, 200) is local (200, 80).
            for (int y = 0; y < editor.Height; y++)
            {
                for (int x = 0; x < editor.Width; x++)
                    editor.SetPixel(x, y, new Color32((byte)(x / 2), (byte)y, 200, 255));
            }
            Desktop.Windows.Add(editor);
            Desktop.Windows.Add(new DesktopWindow("Browser", 600, 300, 640, 400, new Color32(255, 255, 255, 255)));
            manager = new GameObject("Windows").AddComponent<UwcHorizontalLayouter>().GetComponent<UwcWindowTextureManager>();
            Scene.RunFrame(Step);
        }

        private UwcWindowTexture Texture(string title) { return manager.windows.Values.First(t => t.name == title); }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private T Bound<T>() where T : MonoBehaviour
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            T example = go.AddComponent<T>();
            Set(example, "uwcTexture", Texture("Editor"));
            return example;
        }

        [Fact]
        public void PixelUnderTheCursorColoursTheMaterial()
        {
            Material material = Bound<UwcGetPixelExample>().GetComponent<Renderer>().material;
            // Desktop (300, 180) minus the Editor origin (100, 100) gives local (200, 80).
            Desktop.MoveCursor(300, 180);
            Run(0.1f);
            Assert.Equal(new Color32(100, 80, 200, 255), (Color32)material.color);
        }

        [Fact]
        public void ColourIsKeptWhileAnotherWindowOnTopIsUnderTheCursor()
        {
            Material material = Bound<UwcGetPixelExample>().GetComponent<Renderer>().material;
            Desktop.MoveCursor(300, 180);
            Run(0.1f);
            // (150, 120) lies inside both Terminal and Editor.
            Desktop.MoveCursor(150, 120);
            Run(0.1f);
            Assert.Equal(new Color32(100, 80, 200, 255), (Color32)material.color);
        }

        [Fact]
        public void BlockOfPixelsIsCopiedIntoTheTextureFlipped()
        {
            UwcGetPixelsExample example = Bound<UwcGetPixelsExample>();
            Run(0.1f);
            Color32[] copied = example.texture.GetPixels32();
            // The values imply a 64x32 block at local (100, 100) with rows flipped: row 0 holds
            // local y 131 (100 + 32 - 1), and the last texel holds (163, 100).
            Assert.Equal(new Color32(50, 131, 200, 255), copied[0]);
            Assert.Equal(new Color32(81, 100, 200, 255), copied[31 * 64 + 63]);
            Assert.Same(example.texture, example.GetComponent<Renderer>().material.mainTexture);
        }

        [Fact]
        public void NewSizeRemakesTheTexture()
        {
            UwcGetPixelsExample example = Bound<UwcGetPixelsExample>();
            Run(0.1f);
            Set(example, "w", 10);
            Set(example, "h", 5);
            Run(0.1f);
            Assert.Equal(10 * 5, example.texture.GetPixels32().Length);
            // With h = 5, row 0 is local y 104 (100 + 5 - 1).
            Assert.Equal(new Color32(50, 104, 200, 255), example.texture.GetPixels32()[0]);
            Assert.Same(example.texture, example.GetComponent<Renderer>().material.mainTexture);
        }

        [Fact]
        public void BlockLeavingTheWindowLeavesTheTextureAsItWas()
        {
            UwcGetPixelsExample example = Bound<UwcGetPixelsExample>();
            // A block from x 300 runs past the 320-pixel width, so the texture keeps its default
            // all-zero texels.
            Set(example, "x", 300);
            Run(0.1f);
            Assert.All(example.texture.GetPixels32(), c => Assert.Equal(new Color32(), c));
        }

        [Fact]
        public void WindowTexturesLieSideBySideByTheirWidths()
        {
            Run(0.1f);
            // Scale is width / 100, and each centre sits at the running sum of the earlier widths
            // plus half its own, with no gap: 2 + 3.2 / 2 = 3.6.
            Assert.Equal(new[] { 2f, 3.2f, 6.4f }, manager.windows.Values.Select(t => t.transform.localScale.x), new FloatNear());
            Assert.Equal(new[] { 1f, 3.6f, 8.4f }, manager.windows.Values.Select(t => t.transform.localPosition.x), new FloatNear());
        }

        [Fact]
        public void LayoutFollowsWindowsClosingAndOpening()
        {
            GameObject terminal = Texture("Terminal").gameObject;
            // Index 0 is Terminal, the first window added.
            Desktop.Windows.RemoveAt(0);
            Desktop.Windows.Add(new DesktopWindow("Notes", 0, 0, 100, 100, new Color32()));
            Run(0.1f);
            // Unity's overloaded == reports a destroyed object as null.
            Assert.True(terminal == null);
            Assert.Equal(new[] { "Editor", "Browser", "Notes" }, manager.windows.Values.Select(t => t.name));
            // Editor 3.2 / 2 = 1.6; Browser 3.2 + 6.4 / 2 = 6.4; Notes 9.6 + 0.5 = 10.1.
            Assert.Equal(new[] { 1.6f, 6.4f, 10.1f }, manager.windows.Values.Select(t => t.transform.localPosition.x), new FloatNear());
        }

        private UwcRayCastExample Ray(Vector3 from, Vector3 to, int layerMask)
        {
            UwcRayCastExample ray = new GameObject("Ray").AddComponent<UwcRayCastExample>();
            Transform a = new GameObject("From").transform, b = new GameObject("To").transform;
            a.position = from;
            b.position = to;
            Set(ray, "from", a);
            Set(ray, "to", b);
            Set(ray, "layerMask", (LayerMask)layerMask);
            return ray;
        }

        [Fact]
        public void RayOntoAWindowGivesWindowAndDesktopCoordinates()
        {
            // A second display at -1920 widens the desktop to 3840, offsetting x by 1920.
            Desktop.Displays.Add(new DesktopDisplay(-1920, 0, 1920, 1080, new Color32()));
            UwcRayCastExample ray = Ray(new Vector3(4.4f, 0.5f, -5f), new Vector3(4.4f, 0.5f, 5f), ~0);
            Run(0.1f);
            // The Editor quad spans x 2.0..5.2, so 4.4 gives (4.4 - 2) / 3.2 = 0.75; y is measured
            // from the top edge.
            Assert.Equal(new Vector2(0.75f, 0.25f), Get<Vector2>(ray, "windowCoord"), (a, b) => a == b);
            // Window pixel (240, 50) plus the origin (100, 100) gives desktop (340, 150).
            Assert.Equal(new Vector2((1920 + 340) / 3840f, 150 / 1080f), Get<Vector2>(ray, "desktopCoord"), (a, b) => a == b);
        }

        [Theory]
        [InlineData(20f, 0.5f, 5f, ~0, false)]
        [InlineData(4.4f, 0.5f, -5f, ~0, false)]
        [InlineData(4.4f, 0.5f, 5f, 0, false)]
        [InlineData(4.4f, 0.5f, 5f, ~0, true)]
        public void RayMissingAWindowGivesMinusOne(float toX, float toY, float toZ, int layerMask, bool boxInFront)
        {
            if (boxInFront)
                new GameObject("Box").AddComponent<Collider>().transform.position = new Vector3(4.4f, 0.5f, -2f);
            UwcRayCastExample ray = Ray(new Vector3(4.4f, 0.5f, -5f), new Vector3(toX, toY, toZ), layerMask);
            Run(0.1f);
            Assert.Equal(new Vector2(-1f, -1f), Get<Vector2>(ray, "windowCoord"));
            Assert.Equal(new Vector2(-1f, -1f), Get<Vector2>(ray, "desktopCoord"));
        }

        private sealed class FloatNear : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 1e-4f; }
            /// <summary>
            /// A constant hash keeps near-equal values from being split by hash.
            /// </summary>
            public int GetHashCode(float f) { return 0; }
        }
    }
}
