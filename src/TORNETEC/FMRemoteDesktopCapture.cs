using System;
using Machine;
using UnityEngine;

namespace TORNETEC
{
	public class FMRemoteDesktopCapture
	{
		public class FMRemoteDesktopCaptureComponent : MonoBehaviour
		{
			[HideInInspector]public FMRemoteDesktopManager Manager;
			[HideInInspector]public FMRemoteDesktopCaptureSettings Settings { get { return Manager.DesktopCaptureSettings; } }

			public int FMDesktopMonitorCount { get { return Desktop.Displays.Count; } }

			private GameViewEncoder encoder = new GameViewEncoder();
			public GameViewEncoder Encoder { get { return encoder; } }

			private float streamTimer = 0f;

			private void Update()
			{
				// A StreamFPS of 0 streams nothing.
				if (Settings.StreamFPS <= 0f) return;
				float interval = 1f / Settings.StreamFPS;
				streamTimer += Time.deltaTime;
				if (streamTimer + 0.0001f < interval) return;
				streamTimer = Mathf.Max(0f, streamTimer - interval);

				CaptureAndEncode();
			}

			private void CaptureAndEncode()
			{
				int displayIndex = (int)Settings.FMDesktopTargetDisplay;
				if (displayIndex >= Desktop.Displays.Count) return;
				DesktopDisplay display = Desktop.Displays[displayIndex];

				// Keeps the height and fits the width to the display, e.g. 1600x900 becomes 1200x900
				// for a 4:3 display.
				if (Settings.MatchScreenAspect)
					Settings.Resolution.x = Mathf.Round(Settings.Resolution.y * display.Width / display.Height);

				byte[] dataByte = Encoder.Action_EncodeDesktop(display, Settings, Manager.label);
				Manager.dataLength = dataByte.Length;
				if (Settings.PreviewType == GameViewPreviewType.RawImage && Settings.PreviewRawImage != null) Settings.PreviewRawImage.texture = Encoder.GetStreamTexture;
				if (Settings.PreviewType == GameViewPreviewType.MeshRenderer && Settings.PreviewMeshRenderer != null) Settings.PreviewMeshRenderer.material.mainTexture = Encoder.GetStreamTexture;
				switch (Settings.OutputFormat)
				{
					case GameViewOutputFormat.FMMJPEG:
						Settings.OnDataByteReadyEvent.Invoke(dataByte);
						break;
					case GameViewOutputFormat.MJPEG:
						Settings.OnRawMJPEGReadyEvent.Invoke(dataByte);
						break;
					case GameViewOutputFormat.RAWRGB24:
						Settings.OnRawRGB24ReadyEvent.Invoke(dataByte);
						break;
				}
			}

			#region Remote Control Packets
			private const byte packetMarker = 93;
			private const byte packetStart = 12;
			private const byte packetEnd = 23;
			private static readonly string[] mouseButtonNames = { "left", "right", "middle" };

			/// <summary>
			/// Applies the control packets that FMRemoteDesktopControl writes: 2-byte label, marker
			/// and start byte, 18-byte records, then marker and end byte. Other data is ignored.
			/// </summary>
			public void Action_DecodeData(byte[] _byteData)
			{
				if (_byteData.Length < 24 || (_byteData.Length - 6) % 18 != 0) return;
				if (BitConverter.ToUInt16(_byteData, 0) != Manager.label) return;
				if (_byteData[2] != packetMarker || _byteData[3] != packetStart || _byteData[_byteData.Length - 2] != packetMarker || _byteData[_byteData.Length - 1] != packetEnd) return;

				for (int byteCounter = 4; byteCounter < _byteData.Length - 2; byteCounter += 18)
					ApplyRemotePacket(_byteData, byteCounter);
			}

			/// <summary>
			/// One record: mouse x, y, scroll x, y, mouse key, mouse key state, click count, keyboard
			/// key and key state, 2 bytes each. A keyboard key other than '▼' is a key event;
			/// otherwise the pointer moves to the record's position, then scrolls unless the scroll is
			/// (-1,-1), or else presses (state 1) or releases (0) its mouse key (-1 for none).
			/// </summary>
			private void ApplyRemotePacket(byte[] _byteData, int i)
			{
				short mouseX = BitConverter.ToInt16(_byteData, i);
				short mouseY = BitConverter.ToInt16(_byteData, i + 2);
				short scrollX = BitConverter.ToInt16(_byteData, i + 4);
				short scrollY = BitConverter.ToInt16(_byteData, i + 6);
				short mouseKey = BitConverter.ToInt16(_byteData, i + 8);
				short mouseKeyState = BitConverter.ToInt16(_byteData, i + 10);
				short mouseClick = BitConverter.ToInt16(_byteData, i + 12);
				char keyboardKey = BitConverter.ToChar(_byteData, i + 14);
				short keyState = BitConverter.ToInt16(_byteData, i + 16);

				if (keyboardKey != '▼')
				{
					Desktop.Key((KeyCode)keyboardKey, keyState == 1);
					return;
				}

				if (mouseX != Desktop.CursorX || mouseY != Desktop.CursorY)
					Desktop.MoveCursor(mouseX, mouseY);
				if (scrollX != -1 || scrollY != -1)
					Desktop.Scroll(scrollY);
				else if (mouseKey >= 0 && mouseKey <= 2 && mouseKeyState >= 0)
					Desktop.MouseButton(mouseButtonNames[mouseKey], mouseKeyState == 1, mouseClick);
			}
			#endregion
		}
	}
}
