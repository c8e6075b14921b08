using UnityEngine;

namespace uWindowCapture
{
    public class UwcGetPixelExample : MonoBehaviour
    {
        [SerializeField]
        private UwcWindowTexture uwcTexture;

        private Material material_;

        private void Start()
        {
            // .material gives this renderer its own copy, so the colour change leaves the shared
            // material asset untouched.
            material_ = GetComponent<Renderer>().material;
        }

        private void Update()
        {
            var window = uwcTexture.window;
            if (window == null) { return; }

            // Samples only while the cursor is over the captured window, so the offsets below
            // normally fall inside it.
            if (UwcManager.cursorWindow == window)
            {
                // Get cursor position.
                var cursor = Lib.GetCursorPosition();

                // Calcurate window coord.
                int x = cursor.x - window.x;
                int y = cursor.y - window.y;

                // Get pixel which cursor is on and assign it to the material color.
                material_.color = window.GetPixel(x, y);
            }
        }
    }
}
