// Replacement for the uWindowCapture window-capture library (not the library itself): a window shown
// on a quad (1 unit per 100 pixels, uv 0..1) with a mesh collider, and the ray cast onto such quads.
using UnityEngine;

namespace uWindowCapture
{
    public struct UwcWindowTextureRayCastResult
    {
        public bool hit;
        public Vector3 position;
        public Vector3 normal;
        /// <summary>Where the ray hit, 0 to 1 from the window's top left corner.</summary>
        public Vector2 windowCoord;
        /// <summary>Where the ray hit, 0 to 1 from the desktop's top left corner (the displays together).</summary>
        public Vector2 desktopCoord;
    }

    public class UwcWindowTexture : MonoBehaviour
    {
        public const float PixelsPerUnit = 100f;
        public UwcWindow window;
        private Texture2D texture;
        private Color32[] pixels;

        private void Awake()
        {
            Mesh quad = new Mesh
            {
                vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) },
                uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) },
                triangles = new[] { 0, 3, 2, 0, 2, 1 },
            };
            gameObject.AddComponent<MeshFilter>().sharedMesh = quad;
            gameObject.AddComponent<MeshCollider>().sharedMesh = quad;
            gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
        }

        /// <summary>Sizes the quad to the window and copies the window's pixels into its texture (the manager calls it at once too).</summary>
        internal void Update()
        {
            if (window == null || window.width == 0 || window.height == 0)
                return;
            transform.localScale = new Vector3(window.width / PixelsPerUnit, window.height / PixelsPerUnit, 1f);
            if (texture == null || texture.width != window.width || texture.height != window.height)
            {
                texture = new Texture2D(window.width, window.height);
                pixels = new Color32[window.width * window.height];
                GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
            }
            window.GetPixels(pixels, 0, 0, window.width, window.height);
            texture.SetPixels32(pixels);
            texture.Apply();
        }

        /// <summary>Casts a ray through the physics onto window textures and turns the hit into window and desktop coordinates.</summary>
        public static UwcWindowTextureRayCastResult RayCast(Vector3 from, Vector3 dir, float distance, LayerMask layerMask)
        {
            RaycastHit hit;
            if (!Physics.Raycast(new Ray(from, dir), out hit, distance, layerMask))
                return new UwcWindowTextureRayCastResult();
            UwcWindowTexture texture = hit.collider.GetComponent<UwcWindowTexture>();
            if (texture == null || texture.window == null)
                return new UwcWindowTextureRayCastResult();
            UwcWindow w = texture.window;
            Vector2 windowCoord = new Vector2(hit.textureCoord.x, 1f - hit.textureCoord.y);
            int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
            foreach (Machine.DesktopDisplay d in Machine.Desktop.Displays)
            {
                left = Mathf.Min(left, d.X);
                top = Mathf.Min(top, d.Y);
                right = Mathf.Max(right, d.X + d.Width);
                bottom = Mathf.Max(bottom, d.Y + d.Height);
            }
            Vector2 desktopCoord = new Vector2(
                (w.x + windowCoord.x * w.width - left) / (right - left),
                (w.y + windowCoord.y * w.height - top) / (bottom - top));
            return new UwcWindowTextureRayCastResult { hit = true, position = hit.point, normal = hit.normal, windowCoord = windowCoord, desktopCoord = desktopCoord };
        }
    }
}
