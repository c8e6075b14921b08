/*
 * Each frame, lines up the manager's window objects side by side along local x, using each
 * object's x scale as its width.
 */
using UnityEngine;

namespace uWindowCapture
{
    [RequireComponent(typeof(UwcWindowTextureManager))]
    public class UwcHorizontalLayouter : MonoBehaviour
    {
        private UwcWindowTextureManager manager_;

        private void Awake()
        {
            manager_ = GetComponent<UwcWindowTextureManager>();
        }

        private void Update()
        {
            var pos = Vector3.zero;
            foreach (var kv in manager_.windows)
            {
                var tex = kv.Value;
                var texWidth = tex.transform.localScale.x;
                // Moves half a width before placing and half after, so edges touch. For example,
                // widths 2 and 4 give centres at 1 and 4.
                pos += new Vector3(texWidth * 0.5f, 0, 0);
                tex.transform.localPosition = pos;
                pos += new Vector3(texWidth * 0.5f, 0, 0);
            }
        }
    }
}
