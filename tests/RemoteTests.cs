using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using FMSFU;
using Machine;
using Michsky.MUIP;
using TMPro;
using TORNETEC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityScripts.Tests
{
    /// <summary>Remote desktop (jobs 23 to 27): capture, viewer and control, joystick, key tables, server panel.</summary>
    public class RemoteTests : SceneTest
    {
        private static readonly Color32 Blue = new Color32(30, 60, 160, 255);
        private static readonly Color32 White = new Color32(240, 240, 240, 255);
        private FMRemoteDesktopManager capture, control;
        private readonly List<byte[]> controlPackets = new List<byte[]>();

        /// <summary>A 640x360 display, blue with a white top left quarter.</summary>
        private static DesktopDisplay AddDisplay(int x = 0, int y = 0, float scaling = 1f)
        {
            DesktopDisplay display = new DesktopDisplay(x, y, 640, 360, Blue) { Scaling = scaling };
            // The white block is 320x180, the top left quarter of 640x360.
            for (int py = 0; py < 180; py++)
                for (int px = 0; px < 320; px++)
                    display.SetPixel(px, py, White);
            Desktop.Displays.Add(display);
            return display;
        }

        private static FMRemoteDesktopManager Manager(FMRemoteDesktopType type)
        {
            FMRemoteDesktopManager m = new GameObject(type.ToString()).AddComponent<FMRemoteDesktopManager>();
            m.RemoteDesktopType = type;
            return m;
        }

        /// <summary>
        /// As the scene joins them: a camera, a viewer 2 units ahead, the control manager, then the
        /// capture manager wired both ways; runs
        /// until frames have reached the viewer.
        /// </summary>
        private void BuildLinked(FMRemoteDesktopInputType pointer = FMRemoteDesktopInputType.AnyRaycast, int x = 0, int y = 0, float scaling = 1f)
        {
            AddDisplay(x, y, scaling);
            GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            control = Manager(FMRemoteDesktopType.DesktopControl);
            control.DesktopControlSettings.RemotePointerType = pointer;
            GameObject viewer = new GameObject("Viewer");
            viewer.transform.position = new Vector3(0f, 0f, 2f);
            control.DesktopControlSettings.DesktopViewer = viewer.AddComponent<FMRemoteDesktopViewer>();
            // Lets the control manager and viewer run before any frame arrives.
            Run(0.2f);
            capture = Manager(FMRemoteDesktopType.DesktopCapture);
            capture.DesktopCaptureSettings.Resolution = new Vector2(160, 90);
            capture.DesktopCaptureSettings.OnDataByteReadyEvent.AddListener(control.Action_ProcessData);
            // Each control packet is recorded before the capture manager applies it.
            control.DesktopControlSettings.OnRemoteControlDataByteReadyEvent.AddListener(controlPackets.Add);
            control.DesktopControlSettings.OnRemoteControlDataByteReadyEvent.AddListener(capture.Action_ProcessData);
            Run(0.3f);
        }

        /// <summary>The screen point whose ray meets the 16:9 viewer (1 unit tall, 2 ahead) at the UV.</summary>
        private static Vector3 OnViewer(float u, float v)
        {
            float tan = Mathf.Tan(30f * Mathf.Deg2Rad);
            // tan 30 is half of a 60 degree vertical field of view; 960 and 540 are the screen's
            // half sizes. The 16/9 factors cancel, leaving (u - 0.5) / (2 tan). For example, u =
            // 0.25 and v = 0.75 land on remote pixel (160, 90), because v counts up from the
            // bottom.
            return new Vector3(((u - 0.5f) * 16f / 9f / 2f / (tan * 16f / 9f) + 1f) * 960f, ((v - 0.5f) / 2f / tan + 1f) * 540f, 0f);
        }

        /// <summary>
        /// Holds the button for `hold` seconds, then waits 0.1 s. The default total of 0.15 s is
        /// assumed by the double-click test.
        /// </summary>
        private static void Click(float hold = 0.05f)
        {
            Input.SetMouseButton(0, true);
            Run(hold);
            Input.SetMouseButton(0, false);
            Run(0.1f);
        }

        // Job 23: frames at StreamFPS, in the aspect of the display, with the header the viewer reads.
        [Fact]
        public void CaptureStreamsTheDisplayAtStreamFPSWithItsRect()
        {
            // This 100x100 display is Display1, which makes the 400x300 one Display2.
            Desktop.Displays.Add(new DesktopDisplay(0, 0, 100, 100, Blue));
            DesktopDisplay display = new DesktopDisplay(-400, 20, 400, 300, Blue);
            for (int i = 0; i < 40 * 40; i++)
                display.SetPixel(i % 40, i / 40, White);
            Desktop.Displays.Add(display);
            FMRemoteDesktopManager m = Manager(FMRemoteDesktopType.DesktopCapture);
            // Display2 is the second display added, the one at (-400, 20).
            m.DesktopCaptureSettings.FMDesktopTargetDisplay = FMDesktopDisplayID.Display2;
            m.DesktopCaptureSettings.Resolution = new Vector2(160, 90);
            m.DesktopCaptureSettings.StreamFPS = 10;
            m.DesktopCaptureSettings.ChromaSubsampling = FMChromaSubsamplingOption.Chroma444;
            m.DesktopCaptureSettings.PreviewType = GameViewPreviewType.RawImage;
            m.DesktopCaptureSettings.PreviewRawImage = new GameObject("Preview").AddComponent<RawImage>();
            m.DesktopCaptureSettings.PreviewMeshRenderer = new GameObject("Quad").AddComponent<MeshRenderer>();
            m.DesktopCaptureSettings.PreviewMeshRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            List<byte[]> frames = new List<byte[]>();
            m.DesktopCaptureSettings.OnDataByteReadyEvent.AddListener(frames.Add);
            Run(1f);

            // At 10 fps over one second, the range allows for a frame more or less at the
            // boundaries.
            Assert.InRange(frames.Count, 9, 11);
            Assert.Equal(2, m.FMDesktopMonitorCount);
            // The preview shows the stream texture on the one PreviewType names.
            Assert.Same(m.GetStreamTexture, m.DesktopCaptureSettings.PreviewRawImage.texture);
            // With PreviewType RawImage, the mesh renderer's material keeps no texture.
            Assert.Null(m.DesktopCaptureSettings.PreviewMeshRenderer.material.mainTexture);
            GameViewDecoder decoder = new GameObject("Decoder").AddComponent<GameViewDecoder>();
            Rect rect = default;
            decoder.OnReceivedDesktopFrameRectEvent.AddListener(r => rect = r);
            decoder.Action_ProcessImageData(frames[0]);
            Assert.Equal(new Rect(-400, 20, 400, 300), rect);
            Assert.Equal(FMDesktopSystemOS.WIN, decoder.GetFMDesktopSystemOS);
            // The 160x90 resolution keeps the display's 4:3 aspect, which gives 90 * 4 / 3 = 120
            // wide.
            Assert.Equal((120, 90), (decoder.ReceivedTexture.width, decoder.ReceivedTexture.height));
            // White's red 240/255 ≈ 0.94 and blue's 30/255 ≈ 0.12. Texture row 89 is the top
            // because Unity textures start at the bottom.
            Assert.True(decoder.ReceivedTexture.GetPixel(0, 89).r > 0.8f, "the display's top left corner is on the texture's top row");
            Assert.True(decoder.ReceivedTexture.GetPixel(5, 5).r < 0.3f);
        }

        [Theory]
        [InlineData(6001, 93, 23, true)]
        [InlineData(6002, 93, 23, false)]
        [InlineData(6001, 93, 24, false)]
        public void CaptureAppliesOnlyWellFormedControlPacketsOfItsLabel(int label, byte marker, byte end, bool applied)
        {
            FMRemoteDesktopManager m = Manager(FMRemoteDesktopType.DesktopCapture);
            Run(Step);
            // Field 7 holds '▼' for a pointer record or a KeyCode for a key record; field 8 is the
            // key state, where 0 is up. Field 4 = 1 is the right button, field 5 = 1 is down and
            // field 6 = 2 is the click count.
            short[] move = { 12, 34, -1, -1, -1, -1, -1, (short)'▼', -1 };
            short[] click = { 12, 34, -1, -1, 1, 1, 2, (short)'▼', -1 };
            short[] key = { 12, 34, -1, -1, -1, -1, -1, (short)KeyCode.Q, 0 };
            // The label goes out as a little-endian ushort, followed by the marker and start byte.
            // A wrong label (6002) or a wrong end byte (24) must drop the whole packet.
            List<byte> data = new List<byte>(BitConverter.GetBytes((ushort)label)) { marker, 12 };
            foreach (short[] record in new[] { move, click, key })
                foreach (short s in record)
                    data.AddRange(BitConverter.GetBytes(s));
            data.Add(marker);
            data.Add(end);
            m.Action_ProcessData(data.ToArray());
            Assert.Equal(applied ? new[] { "move 12,34", "right down x2 at 12,34", "key Q up" } : new string[0], Desktop.Received);
        }

        // Job 24: the frame on the viewer (texture, aspect), then a click on it reaches the desktop.
        [Fact]
        public void ControlShowsTheStreamAndClicksOnTheViewerReachTheDesktop()
        {
            BuildLinked();
            FMRemoteDesktopViewer viewer = control.DesktopControlSettings.DesktopViewer;
            Assert.Equal(160, control.DesktopControlSettings.ReceivedTexture.width);
            Assert.Same(control.DesktopControlSettings.ReceivedTexture, viewer.ViewerMaterial.mainTexture);
            // The width comes from the 640x360 frame aspect, 16/9 ≈ 1.778.
            Assert.Equal(16f / 9f, viewer.transform.localScale.x, 3);
            Assert.Equal(new Rect(0, 0, 640, 360), control.GetFMRemoteDesktopControl().GetRemoteDesktopInfo);
            Assert.True(control.DesktopControlSettings.IsDesktopFrame);
            Assert.Equal(new Rect(0, 0, 640, 360), control.DesktopControlSettings.GetFMDesktopFrameRect);

            Input.mousePosition = OnViewer(0.25f, 0.75f);
            Run(0.1f);
            Click();
            Input.PressKey(KeyCode.H);
            Run(0.05f);
            Input.ReleaseKey(KeyCode.H);
            Run(0.05f);
            Input.mouseScrollDelta = new Vector2(0f, -1f);
            Run(0.2f);
            Assert.Equal(new[] { "move 160,90", "left down x1 at 160,90", "left up x1 at 160,90", "key H down", "key H up", "scroll -1" }, Desktop.Received);

            // Layout as written: label, marker and start, 18-byte records, marker and end.
            byte[] packet = controlPackets.Find(p => BitConverter.ToInt16(p, 14) == 1);
            Assert.Equal(6 + 18, packet.Length);
            // 6001 is 0x1771, written low byte first, then the marker 93 and the start byte 12.
            Assert.Equal(new byte[] { 0x71, 0x17, 93, 12 }, packet[..4]);
            Assert.Equal(new byte[] { 93, 23 }, packet[^2..]);
            // Each record is nine little-endian shorts from byte 4, so field i sits at 4 + 2i.
            // Fields 4 to 6 are button (0 left, 1 right), state (1 down) and click count, and -1
            // means unused.
            Assert.Equal(new short[] { 160, 90, -1, -1, 0, 1, 1 }, Array.ConvertAll(new[] { 4, 6, 8, 10, 12, 14, 16 }, i => BitConverter.ToInt16(packet, i)));
            // Field 7 starts at byte 18 (4 + 2 * 7); '▼' there marks a record that carries no key.
            Assert.Equal('▼', BitConverter.ToChar(packet, 18));

            // The on-screen keyboard: what is typed goes out as keys with their modifiers, a removed
            // character as Backspace; once closed, nothing.
            Desktop.Received.Clear();
            control.GetFMRemoteDesktopControl().Action_EnableTouchKeyBoard();
            TouchScreenKeyboard.LastOpened.text = "Hi";
            Run(0.2f);
            // Removing a character sends Backspace.
            TouchScreenKeyboard.LastOpened.text = "H";
            Run(0.2f);
            control.GetFMRemoteDesktopControl().Action_DisableTouchKeyBoard();
            // After the keyboard is closed, text changes send nothing.
            TouchScreenKeyboard.LastOpened.text = "Hx";
            Run(0.2f);
            Assert.Equal(new[] { "key LeftShift down", "key H down", "key H up", "key LeftShift up", "key I down", "key I up", "key Backspace down", "key Backspace up" }, Desktop.Received);

            // A bare MJPEG frame is no desktop frame.
            capture.DesktopCaptureSettings.OutputFormat = GameViewOutputFormat.MJPEG;
            capture.DesktopCaptureSettings.OnRawMJPEGReadyEvent.AddListener(control.Action_ProcessMJPEGData);
            Run(0.2f);
            Assert.False(control.DesktopControlSettings.IsDesktopFrame);
        }

        // The slip: a screen-space mouse on the bottom row went to the top row (v = 1 wrapped to 0).
        [Theory]
        [InlineData(0f, 0f, 0, 0, 1f, 0, 359)]
        [InlineData(1920f, 1080f, 0, 0, 1f, 639, 0)]
        [InlineData(960f, 540f, 100, 50, 2f, 260, 140)]
        public void ScreenSpaceMouseMapsToRemotePixels(float mx, float my, int x, int y, float scaling, int rx, int ry)
        {
            // Remote pixel = UV pixel / scaling + display origin. At the centre, 320 / 2 + 100 =
            // 260 and 180 / 2 + 50 = 140. The far corner clamps to 639, 0, not 640.
            BuildLinked(FMRemoteDesktopInputType.ScreenSpace, x, y, scaling);
            Input.mousePosition = new Vector3(mx, my, 0f);
            Run(0.2f);
            Assert.Equal("move " + rx + "," + ry, Desktop.Received[^1]);
        }

        [Theory]
        [InlineData(0.2f, true)]
        [InlineData(0.6f, false)]
        public void TwoClicksWithinHalfASecondSendADoubleClick(float gap, bool isDouble)
        {
            BuildLinked();
            Input.mousePosition = OnViewer(0.5f, 0.5f);
            Run(0.1f);
            Click();
            // Click() takes 0.15 s, so the second press starts `gap` after the first.
            Run(gap - 0.15f);
            Click();
            Assert.Equal(isDouble, Desktop.Received.Contains("left down x2 at 320,180"));
            // Five is the move plus a press and release for each click.
            Assert.Equal(isDouble ? 7 : 5, Desktop.Received.Count);
        }

        [Fact]
        public void VirtualKeyTypesItsKeyAndModifierAndVirtualMouseClicks()
        {
            BuildLinked();
            Input.mousePosition = OnViewer(0.75f, 0.25f);
            Run(0.1f);
            Click();
            Desktop.Received.Clear();
            foreach (float x in new[] { -0.5f, 0.5f })
            {
                GameObject button = new GameObject("Button");
                button.transform.position = new Vector3(x, -0.8f, 2f);
                button.transform.localScale = new Vector3(0.2f, 0.2f, 0.05f);
                button.AddComponent<Collider>();
                if (x < 0f)
                    button.AddComponent<FMRemoteDesktopVirtualKey>().Character = '?';
                else
                    button.AddComponent<FMRemoteDesktopVirtualMouse>().MouseButton = 1;
            }
            float tan = Mathf.Tan(30f * Mathf.Deg2Rad);
            foreach (float x in new[] { -0.5f, 0.5f })
            {
                // A button at height -0.8 and depth 2 projects to 540 - 0.4 / tan * 540 (-0.8 / 2
                // = -0.4).
                Input.mousePosition = new Vector3(960f + x / 2f / tan * 540f, 540f - 0.4f / tan * 540f, 0f);
                // More than half a second between the two clicks, so they are not taken as a
                // double click.
                Run(0.6f);
                Click();
            }
            // The key goes to the last clicked point, which the click also reaches; the virtual mouse
            // button clicks there beside the mouse's own left click.
            Assert.Equal(new[] { "key RightShift down", "key Slash down", "left down x1 at 480,270", "key Slash up", "key RightShift up", "left up x1 at 480,270",
                "right down x1 at 480,270", "left down x1 at 480,270", "right up x1 at 480,270", "left up x1 at 480,270" }, Desktop.Received);
        }

        [Fact]
        public void TrackpadDragMovesTheRemotePointer()
        {
            BuildLinked();
            GameObject pad = new GameObject("Trackpad");
            pad.transform.position = new Vector3(0f, -1f, 2f);
            pad.AddComponent<MeshCollider>().sharedMesh = new Mesh
            {
                vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
                uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) },
                triangles = new[] { 0, 2, 1, 2, 3, 1 },
            };
            pad.AddComponent<FMRemoteDesktopVirtualTrackpad>().Sensitivity = 100f;
            Input.mousePosition = OnViewer(0.5f, 0.5f);
            Run(0.1f);
            float tan = Mathf.Tan(30f * Mathf.Deg2Rad);
            Input.mousePosition = new Vector3(960f, 540f - 0.5f / tan * 540f, 0f);
            Input.SetMouseButton(0, true);
            Run(0.05f);
            // A shift of 0.1 / tan * 540 pixels is 0.2 units at depth 2. That is a fifth of the
            // 1-unit pad, and at Sensitivity 100 it gives 20 remote pixels: 320 becomes 340.
            Input.mousePosition = new Vector3(960f + 0.1f / tan * 540f, 540f - 0.5f / tan * 540f, 0f);
            Run(0.2f);
            // A drag of a fifth of the pad to the right: 20 remote pixels.
            Assert.Equal("move 340,180", Desktop.Received[^1]);
        }

        // Job 25: a joystick's simulated click goes to where its ray meets the viewer.
        [Fact]
        public void JoystickClickLandsWhereItsRayMeetsTheViewer()
        {
            BuildLinked(FMRemoteDesktopInputType.JoystickRaycastOnly);
            GameObject stick = new GameObject("Joystick");
            stick.transform.position = new Vector3(0.4f, -0.2f, 1.5f);
            FMRemoteDesktopJoystick joystick = stick.AddComponent<FMRemoteDesktopJoystick>();
            // A click asked for before a manager is assigned does not block the later ones.
            joystick.SimulateLeftMouseButtonClick = true;
            Run(0.1f);
            joystick.TargetRemoteDesktopManager = control;
            // A click on something other than a viewer leaves the joystick's last clicked viewer unset.
            GameObject wall = new GameObject("Wall");
            // At x = 3 the wall lies beyond the viewer's half width of 16/18 units.
            wall.transform.position = new Vector3(3f, -0.2f, 2f);
            wall.transform.localScale = new Vector3(0.2f, 0.2f, 0.05f);
            wall.AddComponent<Collider>();
            stick.transform.position = new Vector3(3f, -0.2f, 1.5f);
            joystick.SimulateLeftMouseButtonClick = true;
            Run(0.6f);
            Assert.Null(joystick.GetLastClickedFMRemoteDesktopViewer);
            Desktop.Received.Clear();
            stick.transform.position = new Vector3(0.4f, -0.2f, 1.5f);
            joystick.SimulateLeftMouseButtonClick = true;
            Run(0.3f);
            // The ray hits the viewer at (0.4, -0.2). That gives u = 0.4 / (16/9) + 0.5 = 0.725
            // and x = 464, and v = 0.3 and y = (1 - 0.3) * 360 = 252. Only the first three entries
            // are checked.
            Assert.Equal(new[] { "move 464,252", "left down x1 at 464,252", "left up x1 at 464,252" }, Desktop.Received.GetRange(0, 3));
            Assert.Same(control.DesktopControlSettings.DesktopViewer, joystick.GetLastClickedFMRemoteDesktopViewer);

            // A virtual key the ray clicks is typed in joystick-only mode too.
            GameObject key = new GameObject("Key");
            key.transform.position = new Vector3(-0.5f, -0.8f, 2f);
            key.transform.localScale = new Vector3(0.2f, 0.2f, 0.05f);
            key.AddComponent<Collider>();
            key.AddComponent<FMRemoteDesktopVirtualKey>().Character = 'k';
            stick.transform.position = new Vector3(-0.5f, -0.8f, 1.5f);
            Desktop.Received.Clear();
            joystick.SimulateLeftMouseButtonClick = true;
            Run(0.3f);
            Assert.Equal(new[] { "key K down", "key K up" }, Desktop.Received.FindAll(r => r.StartsWith("key")));
        }

        [Fact]
        public void MouseInputSendsDownHeldUpAndIdle()
        {
            FMMouseInput input = new GameObject("Button").AddComponent<FMMouseInput>();
            List<int> events = new List<int>();
            input.OnInputGetKeyEvent.AddListener(events.Add);
            Run(Step);
            Input.SetMouseButton(0, true);
            Run(3 * Step);
            Input.SetMouseButton(0, false);
            Run(3 * Step);
            // 1 is down, 3 held, 2 up and 0 idle. Idle follows the release once and is not
            // repeated on every frame.
            Assert.Equal(new[] { 1, 3, 3, 2, 0 }, events);
        }

        // Job 26: the key tables and the keys to double-check.
        [Theory]
        [InlineData('a', new[] { KeyCode.A })]
        [InlineData('A', new[] { KeyCode.A, KeyCode.LeftShift })]
        [InlineData('!', new[] { KeyCode.Alpha1, KeyCode.RightShift })]
        [InlineData('\n', new[] { KeyCode.Return })]
        public void AsciiTableGivesTheKeyThenItsModifiers(char c, KeyCode[] keys)
        {
            // The key comes first, then its modifiers.
            Assert.Equal(keys, FMRemoteDesktopPacket.RemoteKeyCode_Dictionary_ASCII[c]);
        }

        [Fact]
        public void PlatformKeyTablesAndTheMacFilter()
        {
            Assert.Equal(0x41, (int)FMRemoteDesktopPacket.RemoteKeyCode_WIN.A);
            Assert.Equal(91, (int)FMRemoteDesktopPacket.RemoteKeyCode_WIN.LeftCommand);
            Assert.Equal(0, (int)FMRemoteDesktopPacket.RemoteKeyCode_OSX.A);
            Assert.Equal((56, 57), ((int)FMRemoteDesktopPacket.RemoteKeyCode_OSX.LeftShift, (int)FMRemoteDesktopPacket.RemoteKeyCode_OSX.CapsLock));
            Assert.Equal((114, 123), ((int)FMRemoteDesktopPacket.RemoteKeyCode_WIN.F3, (int)FMRemoteDesktopPacket.RemoteKeyCode_WIN.F12));
            List<KeyCode> filter = FMRemoteDesktopPacket.MacMissingKeyCodesFilter();
            Assert.Contains(KeyCode.LeftShift, filter);
            Assert.Contains(KeyCode.Alpha1, filter);
            Assert.DoesNotContain(KeyCode.A, filter);
            Assert.DoesNotContain(KeyCode.None, filter);
            Assert.DoesNotContain(KeyCode.Mouse0, filter);

            // A listed key that Input reports with no OnGUI event (as on macOS) is sent once; one
            // that OnGUI reports is not sent twice.
            BuildLinked();
            // Input reports the key but OnGUI gets no event. A key that OnGUI also reports
            // (Return) must still go out once.
            Input.SetKeyWithoutEvent(KeyCode.LeftShift, true);
            Run(0.1f);
            Input.SetKeyWithoutEvent(KeyCode.LeftShift, false);
            Run(0.1f);
            Input.PressKey(KeyCode.Return);
            Run(0.1f);
            Input.ReleaseKey(KeyCode.Return);
            Run(0.2f);
            Assert.Equal(new[] { "key LeftShift down", "key LeftShift up", "key Return down", "key Return up" }, Desktop.Received);
        }

        // Job 27: the server's control panel.
        private static mainmodule Panel(FMRemoteDesktopManager target)
        {
            GameObject panel = new GameObject("ControlPanel");
            mainmodule m = panel.AddComponent<mainmodule>();
            m.myipaddress = panel.AddComponent<TMP_Text>();
            m.fmnm = panel.AddComponent<FMNetworkManager>();
            m.fmrdm = target;
            m.servertoggle = panel.AddComponent<Toggle>();
            m.servertoggle.onValueChanged.AddListener(on => m.startstopserver());
            m.displayCDD = panel.AddComponent<CustomDropdown>();
            m.chromaCDD = panel.AddComponent<CustomDropdown>();
            m.portinput = panel.AddComponent<TMP_InputField>();
            (Slider slider, TMP_Text text) Make(float max, Action changed)
            {
                Slider s = new GameObject("Slider").AddComponent<Slider>();
                s.maxValue = max;
                s.onValueChanged.AddListener(v => changed());
                return (s, new GameObject("Label").AddComponent<TMP_Text>());
            }
            (m.qualityslider, m.qualityslidervalue) = Make(100, m.changestreamquality);
            (m.desktopfps, m.desktopfpsvalue) = Make(60, m.changesfps);
            (m.colorreduction, m.colorreductionvalue) = Make(2, m.changecolorreduction);
            return m;
        }

        [Theory]
        [InlineData("1025", 1025, "1025")]
        [InlineData("1024", 3333, "3333")]
        [InlineData("49151", 3333, "3333")]
        [InlineData("", 3333, "3333")]
        public void PortTextIsCheckedBeforeItIsSet(string text, int port, string shown)
        {
            mainmodule m = Panel(Manager(FMRemoteDesktopType.DesktopCapture));
            m.portinput.text = text;
            m.setserverport();
            Assert.Equal(port, m.fmnm.ServerSettings.ServerListenPort);
            Assert.Equal(shown, m.portinput.text);
        }

        [Fact]
        public void PanelPushesSettingsStartsAndStopsTheServerAndResets()
        {
            FMRemoteDesktopManager target = Manager(FMRemoteDesktopType.DesktopCapture);
            mainmodule m = Panel(target);
            Run(Step);
            // Either a dotted IPv4 address or the fallback text.
            Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$|^Local IP Address Not Found$", m.myipaddress.text);
            m.qualityslider.value = 40;
            m.desktopfps.value = 12;
            m.colorreduction.value = 2;
            // The display index counts from zero, so 2 selects Display3.
            m.toggletargetdisplay(2);
            m.togglechromasampling(3);
            FMRemoteDesktopCaptureSettings s = target.DesktopCaptureSettings;
            Assert.Equal((40, 12f, 2, FMDesktopDisplayID.Display3, FMChromaSubsamplingOption.Chroma440), (s.Quality, s.StreamFPS, s.ColorReductionLevel, s.FMDesktopTargetDisplay, s.ChromaSubsampling));

            m.portinput.text = "40322";
            m.setserverport();
            m.servertoggle.isOn = true;
            Assert.True(m.fmnm.Initialised);
            // Binding the port fails while the server listens on it.
            Assert.Throws<SocketException>(() => new UdpClient(new IPEndPoint(IPAddress.Loopback, 40322)).Dispose());
            m.servertoggle.isOn = false;
            Assert.False(m.fmnm.Initialised);
            // Succeeds only if stopping the server released the port.
            new UdpClient(new IPEndPoint(IPAddress.Loopback, 40322)).Dispose();

            m.Resettodefault();
            Assert.Equal((100, 60f, 0, FMDesktopDisplayID.Display1, FMChromaSubsamplingOption.Chroma420), (s.Quality, s.StreamFPS, s.ColorReductionLevel, s.FMDesktopTargetDisplay, s.ChromaSubsampling));
        }
    }
}
