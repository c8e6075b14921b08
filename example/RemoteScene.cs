using System;
using FMSFU;
using Machine;
using Michsky.MUIP;
using TMPro;
using TORNETEC;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Scene "remote": a 640x360 desktop streamed by a capture manager to a control manager whose
    /// viewer the camera looks at; clicks, a double click, scroll, typed keys, a virtual key,
    /// joystick clicks and text typed on the on-screen keyboard go back to the desktop; the server's
    /// control panel sets the port and the capture settings and starts and stops the server.
    /// </summary>
    public static class RemoteScene
    {
        public static void Run(float seconds)
        {
            // A zero or negative length falls back to 4.5 s, which leaves room after the last
            // event at 4.2 s.
            if (seconds <= 0f)
                seconds = 4.5f;

            // The desktop: a blue display with a white window in its top left quarter.
            DesktopDisplay display = new DesktopDisplay(0, 0, 640, 360, new Color32(30, 60, 160, 255));
            // Rows 0 to 179 and columns 0 to 319 are half of each axis of 640x360, so the white
            // covers one quarter.
            for (int y = 0; y < 180; y++)
                for (int x = 0; x < 320; x++)
                    display.SetPixel(x, y, new Color32(240, 240, 240, 255));
            Desktop.Displays.Add(display);

            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();

            // The capture side comes on once the viewer side is ready, as a client connecting.
            GameObject captureObject = new GameObject("DesktopCapture");
            // Inactive until 0.3 s, so the capture starts only after the control side and the
            // viewer exist.
            captureObject.SetActive(false);
            FMRemoteDesktopManager capture = captureObject.AddComponent<FMRemoteDesktopManager>();
            capture.RemoteDesktopType = FMRemoteDesktopType.DesktopCapture;
            // Captured at 320x180, half the display on each axis.
            capture.DesktopCaptureSettings.Resolution = new Vector2(320, 180);

            FMRemoteDesktopManager control = new GameObject("DesktopControl").AddComponent<FMRemoteDesktopManager>();
            control.RemoteDesktopType = FMRemoteDesktopType.DesktopControl;
            GameObject viewerObject = new GameObject("Viewer");
            viewerObject.transform.position = new Vector3(0f, 0f, 2f);
            control.DesktopControlSettings.DesktopViewer = viewerObject.AddComponent<FMRemoteDesktopViewer>();

            // The events as the inspector wires them: frames to the viewer, control packets back.
            capture.DesktopCaptureSettings.OnDataByteReadyEvent.AddListener(control.Action_ProcessData);
            // The two listeners close the loop: frames go to control and control packets go back
            // to capture.
            control.DesktopControlSettings.OnRemoteControlDataByteReadyEvent.AddListener(capture.Action_ProcessData);
            int frames = 0;
            string firstFrame = "";
            control.DesktopControlSettings.OnReceivedDesktopFrameRectEvent.AddListener(rect =>
            {
                // Only the first received frame is described; the later ones are just counted.
                if (frames++ == 0)
                {
                    Texture2D t = (Texture2D)control.DesktopControlSettings.ReceivedTexture;
                    // Texture rows start at the bottom in Unity, so (0, height-1) is the top left
                    // pixel and (width-1, 0) is the bottom right.
                    firstFrame = t.width + "x" + t.height + " (top left " + (Color32)t.GetPixel(0, t.height - 1) + ", bottom right " + (Color32)t.GetPixel(t.width - 1, 0) + "), desktop rect " + rect;
                }
            });

            // A virtual 'A' key below the viewer; a joystick, out of reach of the viewer until it is
            // used, with a button input.
            GameObject key = new GameObject("VirtualKeyA");
            // 0.8 below the viewer's centre, at the same depth of 2.
            key.transform.position = new Vector3(0f, -0.8f, 2f);
            key.transform.localScale = new Vector3(0.2f, 0.2f, 0.05f);
            key.AddComponent<Collider>();
            key.AddComponent<FMRemoteDesktopVirtualKey>().Character = 'A';
            GameObject stick = new GameObject("Joystick");
            // At depth 0.5 the joystick stays out of the viewer's way until 2.9 s, when it is
            // moved to 1.5.
            stick.transform.position = new Vector3(0.4f, -0.2f, 0.5f);
            FMRemoteDesktopJoystick joystick = stick.AddComponent<FMRemoteDesktopJoystick>();
            joystick.TargetRemoteDesktopManager = control;
            FMMouseInput button = stick.AddComponent<FMMouseInput>();
            // This button input is wired to the joystick's right-mouse ray action below.
            button.MouseIndex = 1;
            button.OnInputGetKeyEvent.AddListener(joystick.Action_TriggerRayWithMouseRight);

            // The server's control panel.
            GameObject panel = new GameObject("ControlPanel");
            mainmodule module = panel.AddComponent<mainmodule>();
            module.myipaddress = panel.AddComponent<TMP_Text>();
            module.fmnm = panel.AddComponent<FMNetworkManager>();
            module.fmrdm = capture;
            module.servertoggle = panel.AddComponent<Toggle>();
            module.displayCDD = panel.AddComponent<CustomDropdown>();
            module.portinput = panel.AddComponent<TMP_InputField>();
            // Each slider calls its module handler on every value change, so the values set at
            // 0.35 s push quality 50, 15 fps and colour reduction 1 into the capture settings.
            module.qualityslider = Slider(panel, 10, 100, module.changestreamquality);
            module.qualityslidervalue = panel.AddComponent<TMP_Text>();
            module.desktopfps = Slider(panel, 0, 60, module.changesfps);
            module.desktopfpsvalue = panel.AddComponent<TMP_Text>();
            module.colorreduction = Slider(panel, 0, 2, module.changecolorreduction);
            module.colorreductionvalue = panel.AddComponent<TMP_Text>();
            module.chromaCDD = panel.AddComponent<CustomDropdown>();
            // Flipping the toggle calls startstopserver; 3.6 s turns it on and 3.8 s turns it off.
            module.servertoggle.onValueChanged.AddListener(on => module.startstopserver());

            // The field text is printed again after setserverport to show any change the call
            // makes to it. The 2.3 s point is the screen centre of a 1920x1080 screen lowered by
            // 0.4 / tan 30° of the half height, which is where the key 0.8 below at depth 2
            // appears. A click at 1.3 s and another at 1.45 s make the double click.
            Program.RunFrames(seconds,
                (0.2f, () => { module.portinput.text = "8080"; module.setserverport(); Console.WriteLine("port text 8080 -> " + module.fmnm.ServerSettings.ServerListenPort); }),
                (0.25f, () => { module.portinput.text = "80"; module.setserverport(); Console.WriteLine("port text 80 -> " + module.fmnm.ServerSettings.ServerListenPort + " (text now " + module.portinput.text + ")"); }),
                (0.3f, () => captureObject.SetActive(true)),
                (0.35f, () => { module.qualityslider.value = 50; module.desktopfps.value = 15; module.colorreduction.value = 1; module.toggletargetdisplay(0); module.togglechromasampling(1); }),
                (0.6f, () => Input.mousePosition = OnViewer(0.25f, 0.75f)),
                (0.7f, () => Input.SetMouseButton(0, true)),
                (0.75f, () => Input.SetMouseButton(0, false)),
                (1.0f, () => Input.mousePosition = OnViewer(0.75f, 0.25f)),
                (1.3f, () => Input.SetMouseButton(0, true)),
                (1.35f, () => Input.SetMouseButton(0, false)),
                (1.45f, () => Input.SetMouseButton(0, true)),
                (1.5f, () => Input.SetMouseButton(0, false)),
                (1.7f, () => Input.mouseScrollDelta = new Vector2(0f, 1f)),
                (1.9f, () => Input.PressKey(KeyCode.H)),
                (1.95f, () => Input.ReleaseKey(KeyCode.H)),
                (2.0f, () => Input.PressKey(KeyCode.I)),
                (2.05f, () => Input.ReleaseKey(KeyCode.I)),
                (2.3f, () => { Input.mousePosition = new Vector3(960f, 540f - 0.4f / Mathf.Tan(30f * Mathf.Deg2Rad) * 540f, 0f); Input.SetMouseButton(0, true); }),
                (2.4f, () => Input.SetMouseButton(0, false)),
                (2.9f, () => { Input.mousePosition = Vector3.zero; stick.transform.position = new Vector3(0.4f, -0.2f, 1.5f); joystick.SimulateLeftMouseButtonClick = true; }),
                (3.3f, () => button.SimulateClick = true),
                (3.6f, () => { module.portinput.text = "40321"; module.setserverport(); module.servertoggle.isOn = true; PrintServer(module); }),
                (3.8f, () => { module.servertoggle.isOn = false; PrintServer(module); }),
                (3.9f, () => module.Resettodefault()),
                (4.0f, () => { control.GetFMRemoteDesktopControl().Action_EnableTouchKeyBoard(); TouchScreenKeyboard.LastOpened.text = "Hi!"; }),
                (4.1f, () => TouchScreenKeyboard.LastOpened.text = "Hi"),
                (4.2f, () => control.GetFMRemoteDesktopControl().Action_DisableTouchKeyBoard()));

            Console.WriteLine("this machine: " + module.myipaddress.text);
            Console.WriteLine("frames received: " + frames + ", first " + firstFrame + ", remote OS " + control.GetFMRemoteDesktopControl().Decoder.GetFMDesktopSystemOS);
            Console.WriteLine("desktop received:");
            // Every input the desktop took, in order of arrival.
            foreach (string input in Desktop.Received)
                Console.WriteLine("  " + input);
            FMRemoteDesktopCaptureSettings s = capture.DesktopCaptureSettings;
            // Read after Resettodefault at 3.9 s, so this shows the reset values, not the ones set
            // at 0.35 s.
            Console.WriteLine("capture settings after reset: " + s.FMDesktopTargetDisplay + ", quality " + s.Quality + ", " + s.StreamFPS + " fps, colour reduction " + s.ColorReductionLevel + ", " + s.ChromaSubsampling);
        }

        private static Slider Slider(GameObject panel, float min, float max, Action changed)
        {
            Slider slider = new GameObject("Slider").AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            // The slider value is dropped because changed takes no argument.
            slider.onValueChanged.AddListener(v => changed());
            return slider;
        }

        /// <summary>The screen point whose ray meets the 16:9 viewer, 1 unit tall and 2 units ahead, at the given UV.</summary>
        private static Vector3 OnViewer(float u, float v)
        {
            // This assumes a 60° vertical field of view. A plane 1 unit tall at distance 2 reaches
            // ±0.5 / (2 tan 30°) in normalised height. Example: v = 0.75 gives 0.25 / 2 / 0.577 =
            // 0.217, which lands at 0.608 of the screen height.
            float tan = Mathf.Tan(30f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(((u - 0.5f) * 16f / 9f / 2f / (tan * aspect) + 1f) * Screen.width / 2f, ((v - 0.5f) / 2f / tan + 1f) * Screen.height / 2f, 0f);
        }

        private static void PrintServer(mainmodule module)
        {
            // Initialised tells whether the server really started, independent of the toggle.
            Console.WriteLine("server on port " + module.fmnm.ServerSettings.ServerListenPort + ": " + (module.fmnm.Initialised ? "started" : "stopped") + ", toggle " + (module.servertoggle.isOn ? "on" : "off"));
        }
    }
}
