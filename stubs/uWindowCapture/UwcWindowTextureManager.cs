// Replacement for the uWindowCapture window-capture library (not the library itself): one window
// texture object per desktop window, made as windows appear and destroyed as they go.
using System.Collections.Generic;
using Machine;
using UnityEngine;

namespace uWindowCapture
{
    public class UwcWindowTextureManager : MonoBehaviour
    {
        public readonly Dictionary<UwcWindow, UwcWindowTexture> windows = new Dictionary<UwcWindow, UwcWindowTexture>();

        private void Update()
        {
            List<UwcWindow> live = new List<UwcWindow>();
            foreach (DesktopWindow d in Desktop.Windows)
            {
                UwcWindow window = UwcManager.Find(d);
                live.Add(window);
                if (windows.ContainsKey(window))
                    continue;
                GameObject go = new GameObject(d.Title);
                go.transform.SetParent(transform, false);
                UwcWindowTexture texture = go.AddComponent<UwcWindowTexture>();
                texture.window = window;
                texture.Update();
                windows.Add(window, texture);
            }
            foreach (UwcWindow gone in new List<UwcWindow>(windows.Keys))
            {
                if (!live.Contains(gone))
                {
                    Destroy(windows[gone].gameObject);
                    windows.Remove(gone);
                }
            }
        }
    }
}
