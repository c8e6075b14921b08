/*
 * Copies a w×h block of pixels from a captured window, starting at (x, y), into a texture shown on
 * this object's renderer every frame. The texture and colour buffer are rebuilt whenever their
 * size no longer matches w and h.
 */
using UnityEngine;

namespace uWindowCapture
{
    public class UwcGetPixelsExample : MonoBehaviour
    {
        [SerializeField]
        private UwcWindowTexture uwcTexture;

        [SerializeField]
        private int x = 100;
        [SerializeField]
        private int y = 100;
        [SerializeField]
        private int w = 64;
        [SerializeField]
        private int h = 32;

        public Texture2D texture;
        private Color32[] colors;

        /// <summary>
        /// Runs every frame so that size edits in the inspector take effect. The buffer always
        /// holds w*h entries, for example 64×32 = 2048, which matches what SetPixels32 expects.
        /// </summary>
        private void CreateTextureIfNeeded()
        {
            if (texture == null ||
                texture.width != w || texture.height != h)
            {
                colors = new Color32[w * h];
                texture = new Texture2D(w, h, TextureFormat.RGBA32, false);
                GetComponent<Renderer>().material.mainTexture = texture;
            }
        }

        private void Start()
        {
            CreateTextureIfNeeded();
        }

        private void Update()
        {
            CreateTextureIfNeeded();

            var window = uwcTexture.window;
            // Skips frames with no window, or with a window whose width is still zero.
            if (window == null || window.width == 0)
            {
                return;
            }

            // Get the specified range of pixels and flip them vertically.
            if (window.GetPixels(colors, x, y, w, h))
            {
                // Assign pixels to texture.
                texture.SetPixels32(colors);
                // Apply is only reached when GetPixels reports success, so a failed read leaves
                // the previous image in place.
                texture.Apply();
            }
        }
    }
}
