/*
 * Turns received desktop frames into a textured viewer, and turns local mouse, keyboard, raycast
 * and touch-keyboard input into binary control messages for the remote desktop. Enabling the
 * component starts a packet-sending coroutine at once and creates the frame decoder 0.1 s later.
 * The decoder's frame-rect event records the remote rect, monitor scaling and OS, sizes the
 * viewer, and sets the flag without which no input is queued. Each frame, Update refreshes three
 * button states, OnGUI queues key events and runs a Repaint-time check for missed keys, and
 * LateUpdate raycasts, drains virtual keys and queues mouse events. About 20 times a second the
 * coroutine frames the whole packet queue into one byte array and raises the settings' data-ready
 * event, while disabling, destroying or quitting stops coroutines, destroys the decoder and clears
 * the queues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TORNETEC
{
	public class FMRemoteDesktopControl
	{
		/// <summary>
		/// The component reads every setting through Manager, and Update already reads the pointer
		/// type through Settings, so Manager must be assigned before the first Update runs.
		/// </summary>
		public class FMRemoteDesktopControlComponent : MonoBehaviour
		{
			[HideInInspector]public FMRemoteDesktopManager Manager;
			/// <summary>
			/// Settings is read through Manager on each access, so edits to the manager's settings
			/// object are seen at once here; the decoder only sees them on the next sync pass.
			/// </summary>
			[HideInInspector]public FMRemoteDesktopControlSettings Settings { get { return Manager.DesktopControlSettings; } }

			private void DebugLog(string inputString) { Manager.DebugLog(inputString); }

			/// <summary>
			/// mainCam is used for placing the viewer and mainCamera for raycasting; each is looked
			/// up from Camera.main when it is null.
			/// </summary>
			private UnityEngine.Camera mainCam;
			private UnityEngine.Camera mainCamera;
			/// <summary>
			/// These ratios and frustum sizes are recomputed on frame-rect events and are only used
			/// to size the desktop viewer.
			/// </summary>
			private float textureRatio = 1f;
			private float screenRatio = 1f;
			private float distance = 1f;
			private float frustumHeight = 1f;
			private float frustumWidth = 1f;

			#region GameViewDecoder
			private GameViewDecoder decoder;
			public GameViewDecoder Decoder { get { return decoder; } }
			/// <summary>
			/// Called by name through Invoke 0.1 s after StartAll, so a decoder exists only from
			/// then on; code that can run earlier, like Action_ProcessImageData, checks Decoder for
			/// null.
			/// </summary>
			public void InitGameViewDecoder()
			{
				// If the component was disabled before the delayed call fired, no decoder is
				// created.
				if (!enabled) return;

				// The decoder takes its first values from the current settings; later changes
				// reach it only through SyncSettingsCOR.
				decoder = GameViewDecoder.InitAndCreate(Manager.gameObject, Manager.MatColorAdjustment, 	
					Settings.FastMode,
					Settings.AsyncMode,
					Settings.DecoderDelay,
					Settings.Mono,
					Settings.DecodedFilterMode,
					Settings.DecodedWrapMode,
					Settings.Sharpen,
					Settings.DeNoise,
					Settings.PreviewType,
					Settings.PreviewRawImage,
					Settings.PreviewMeshRenderer,
					Manager.label
				);
				decoder.hideFlags = HideFlags.HideInInspector;
				// These subscriptions are the only way frames and remote-desktop info get here;
				// without the rect listener foundRemoteDesktopInfo stays false and all input
				// queuing is skipped.
				decoder.OnReceivedTextureEvent.AddListener(RegisterOnReceivedTextureEvent);
				decoder.OnReceivedDesktopFrameRectEvent.AddListener(RegisterOnReceivedDesktopFrameRectEvent);
				// Syncing starts only once a decoder exists, since SyncSettings writes to it
				// without a null check.
				StartCoroutine(SyncSettingsCOR());
			}

			/// <summary>
			/// Makes the desktop viewer a child of the main camera just inside the far clip plane
			/// and computes the frustum size there. Example: far clip 1000 and field of view 60
			/// give distance 990 and frustum height 2*990*tan(30°) ≈ 1143.2; on a 16:9 screen the
			/// width is about 2032.4.
			/// </summary>
			private void MainCamMapping()
			{
				if (mainCam == null) mainCam = Camera.main;

				screenRatio = (float)Screen.width / (float)Screen.height;
				// The 0.99 factor keeps the viewer slightly in front of the far clip plane so the
				// camera does not clip it away.
				distance = mainCam.farClipPlane * 0.99f;
				frustumHeight = 2.0f * distance * Mathf.Tan(mainCam.fieldOfView * 0.5f * Mathf.Deg2Rad); //frustum height at targeted distance.
				frustumWidth = frustumHeight * screenRatio;

				if (Settings.GetDesktopViewer != null)
				{
					// SetParent keeps the world position by default, so the next line resets the
					// local position to straight ahead on the camera's axis.
					Settings.GetDesktopViewer.transform.SetParent(mainCam.transform);
					Settings.GetDesktopViewer.transform.localPosition = new Vector3(0f, 0f, distance);
				}
			}

			private void RegisterOnReceivedTextureEvent(Texture ReceivedTexture)
			{
				// A desktop frame's rect event follows and sets this back to true; a bare MJPEG frame has none.
				Settings.isDesktopFrame = false;
				Settings.OnReceivedTextureEvent.Invoke(ReceivedTexture);
				// Listeners run before ReceivedTexture is stored.
				Settings.ReceivedTexture = ReceivedTexture;
			}

			/// <summary>
			/// Every desktop frame's rect refreshes the remote rect, monitor scaling and OS used by
			/// input conversion and re-scales the viewer, so changes on the remote side are picked
			/// up frame by frame.
			/// </summary>
			private void RegisterOnReceivedDesktopFrameRectEvent(Rect inputRect)
			{
				Settings.fmDesktopFrameRect = inputRect;
				Settings.isDesktopFrame = true;
				Settings.OnReceivedDesktopFrameRectEvent.Invoke(inputRect);

				remoteDesktopInfo = inputRect;
				remoteDesktopMonitorScaling = decoder.GetFMDesktopMonitorScaling;
				fmDesktopSystemOS = decoder.GetFMDesktopSystemOS;

				if (Settings.DesktopViewerAutoAspectRatio != FMRemoteDesktopViewerAutoAspectRatio.NoScaling)
				{
					// Example for the fixed-ratio modes: a 1920x1080 rect gives textureRatio
					// 1.778, so LockVertical with scale y 1 sets x to 1.778, and LockHorizontal
					// with scale x 2 sets y to 1.125.
					textureRatio = remoteDesktopInfo.width / remoteDesktopInfo.height;
					Vector3 scale = Settings.GetDesktopViewer.transform.localScale;
					switch (Settings.DesktopViewerAutoAspectRatio)
					{
						case FMRemoteDesktopViewerAutoAspectRatio.LockVertical:
							scale.x = scale.y * textureRatio;
							break;
						case FMRemoteDesktopViewerAutoAspectRatio.LockHorizontal:
							scale.y = scale.x / textureRatio;
							break;
						case FMRemoteDesktopViewerAutoAspectRatio.InsideFarClipPlane:
							MainCamMapping();
							float auto_w = frustumHeight * textureRatio;
							float auto_h = frustumWidth / textureRatio;
							// InsideFarClipPlane fits the texture inside the frustum: if the
							// screen is wider than the texture, height fills and width shrinks,
							// else width fills. Example: a 2032.4 x 1143.2 frustum on 16:9 with a
							// 4:3 texture gives 1524.3 x 1143.2.
							scale = screenRatio > textureRatio ? new Vector3(auto_w, frustumHeight, 1f) : new Vector3(frustumWidth, auto_h, 1f);
							break;
						case FMRemoteDesktopViewerAutoAspectRatio.StretchFarClipPlane:
							MainCamMapping();
							// StretchFarClipPlane fills the whole frustum and ignores the
							// texture's aspect ratio.
							scale = new Vector3(frustumWidth, frustumHeight, 1f);
							break;
						case FMRemoteDesktopViewerAutoAspectRatio.NoScaling:
						default:
							break;
					}
					if (Settings.GetDesktopViewer != null) Settings.GetDesktopViewer.transform.localScale = scale;
				}

				// The viewer gets the decoder's texture again on each desktop frame.
				if(Settings.GetDesktopViewer!=null)
					Settings.GetDesktopViewer.SetTexture(decoder.ReceivedTexture);

				// Set last, after the rect, scaling and OS fields, which input conversion and the
				// packet builders read once this flag is true.
				foundRemoteDesktopInfo = true;
			}

			/// <summary>
			/// Realtime waits ignore Time.timeScale, so syncing goes on while the game is paused;
			/// the null yield adds one more frame before each sync.
			/// </summary>
			private IEnumerator SyncSettingsCOR()
			{
				// The loop also ends when StopAll stops every coroutine.
				while (!stopSync)
				{
					yield return new WaitForSecondsRealtime(1f);
					yield return null;

					SyncSettings();
				}
			}

			/// <summary>
			/// Copies the decoder-facing settings and the manager's label about once a second, so
			/// runtime edits to Settings reach the decoder with up to about a second's delay.
			/// </summary>
			private void SyncSettings()
			{
				decoder.FastMode = Settings.FastMode;
				decoder.AsyncMode = Settings.AsyncMode;
				decoder.DecoderDelay = Settings.DecoderDelay;
				decoder.Mono = Settings.Mono;
				decoder.DecodedFilterMode = Settings.DecodedFilterMode;
				decoder.DecodedWrapMode = Settings.DecodedWrapMode;
				decoder.Sharpen = Settings.Sharpen;
				decoder.DeNoise = Settings.DeNoise;
				decoder.PreviewType = Settings.PreviewType;
				decoder.PreviewRawImage = Settings.PreviewRawImage;
				decoder.PreviewMeshRenderer = Settings.PreviewMeshRenderer;
				decoder.label = Manager.label;
			}
			#endregion

			/// <summary>
			/// The initialised flag is a long so Interlocked can read and write it. It starts at 0,
			/// so the first OnEnable starts everything and a second one returns at once.
			/// </summary>
			long _initialised = 0;
			/// <summary>
			/// Convert.ToInt64 stores 1 for true and 0 for false, which is what the getter compares
			/// against.
			/// </summary>
			private bool initialised { get { return System.Threading.Interlocked.Read(ref _initialised) == 1; } set { System.Threading.Interlocked.Exchange(ref _initialised, Convert.ToInt64(value)); } }
			/// <summary>
			/// Starts true, and StartAll clears it before the sync coroutine can begin.
			/// </summary>
			private bool stopSync = true;

			/// <summary>
			/// A disable followed by destroy calls StopAll twice; StartAll is guarded by the
			/// initialised flag.
			/// </summary>
			private void OnEnable() { StartAll(); }
			private void OnDisable() { StopAll(); }
			private void OnApplicationQuit () { StopAll(); }
			private void OnDestroy() { StopAll(); }

			private void StopAll()
			{
				// Clearing initialised lets the next OnEnable start everything again.
				initialised = false;
				stopSync = true;
				// This also stops SyncSettingsCOR and InvokeEventsCheckerCOR.
				StopAllCoroutines();

				// The next InitGameViewDecoder creates a new decoder and stores it in the same
				// field.
				Destroy(decoder);

				StopAll_RemoteMouseKeyInput();
			}

			private void StartAll()
			{
				if (initialised) return;
				initialised = true;
				stopSync = false;

				// Invoke finds the method by this string, so it must match the method's name.
				Invoke("InitGameViewDecoder", 0.1f);
	
				// Packet sending starts at once, but every enqueue path returns early until the
				// first frame rect sets foundRemoteDesktopInfo, so the queue stays empty until
				// then.
				StartAll_RemoteMouseKeyInput();
			}

			private FMRemoteDesktopInputType remotePointerType { get { return Settings.RemotePointerType; } }
			private bool enableRemoteMouse { get { return Settings.EnableRemoteMouse; } }
			private bool enableRemoteKeyboard { get { return Settings.EnableRemoteKeyboard; } }
			private readonly System.Array keyCodesReference = System.Enum.GetValues(typeof(KeyCode));
			/// <summary>
			/// Filled from FMRemoteDesktopPacket.MacMissingKeyCodesFilter on start when empty;
			/// CheckMissingKeys scans it in list order and recovers only the first match.
			/// </summary>
			private List<KeyCode> doubleCheckKeyCodes = new List<KeyCode>();
			private void AddDoubleCheckKeyCodes()
			{
				doubleCheckKeyCodes = FMRemoteDesktopPacket.MacMissingKeyCodesFilter();
			}
			/// <summary>
			/// Case-insensitive substring test on the enum name, used to leave out key codes whose
			/// names contain "mouse", such as Mouse0.
			/// </summary>
			private bool keyContains(KeyCode inputKey, string inputString) { return inputKey.ToString().ToLower().Contains(inputString); }
			/// <summary>
			/// Mouse, scroll and key packets share this one queue, so the remote side receives them
			/// in the order they were made.
			/// </summary>
			private Queue<FMRemoteDesktopPacket.RemotePacket> AppendQueueRemotePacket = new Queue<FMRemoteDesktopPacket.RemotePacket>();
			private Vector2 currentRemoteMouse = new Vector2(0f, 0f);
			private Vector2 lastRemoteMouse = new Vector2(0f, 0f);
			private Vector2 lastRemoteMouseClicked = new Vector2(0f, 0f);
			private Rect remoteDesktopInfo = new Rect(0f, 0f, 0f, 0f);
			private float remoteDesktopMonitorScaling = 1f;
			/// <summary>
			/// Seconds between position-only updates, roughly 30 a second.
			/// </summary>
			private static float remoteMouseUpdateThreshold = 0.03333f;
			/// <summary>
			/// Gate for every enqueue path and for ConvertUVToRemoteMouse; only the frame-rect
			/// handler sets it, and nothing in this component clears it.
			/// </summary>
			private bool foundRemoteDesktopInfo;
			private FMDesktopSystemOS fmDesktopSystemOS;
			
			//workaround, process two frame delay, to prevent mouse event getting overwritten too fast.
			private int ignoreAutoRefreshMouseEventCount = 2;
			/// <summary>
			/// Per-button state for buttons 0 to 2: 0 none, 1 pressed this frame, 2 released this
			/// frame, 3 held. UpdateDesktopMouse turns 1 into 3 and 2 into 0 on the next frame.
			/// </summary>
			private int[] remoteMouseEvent = new int[3];

			//Mouse click timer, check the delay between button down and button up to evaluate double click.
			private FMMouseClickTimer[] mouseClickTimers = new FMMouseClickTimer[] { new FMMouseClickTimer(), new FMMouseClickTimer(), new FMMouseClickTimer() };
			/// <summary>
			/// Seconds allowed between the first and second press of a button for the pair to count
			/// as a double click.
			/// </summary>
			private float doubleClickThreshold = 0.5f;

			//Used to double-check keyboard down and keyboard up events.
			private bool foundKeyDown = false;
			/// <summary>
			/// Set by UpdateKeyboardInput when GUI events deliver a key down or up this frame, and
			/// cleared by CheckMissingKeys at Repaint.
			/// </summary>
			private bool foundKeyUp = false;

			//Queue for multiple virtual key setting is a must, otherwise the events might overwrite.
			private Queue<FMRemoteDesktopPacket.RemoteKeyEvent> AppendQueueVirtualKeys = new Queue<FMRemoteDesktopPacket.RemoteKeyEvent>();

			private Vector2 lastLocalMousePosition = new Vector2(0f, 0f);
			private Vector2 currentLocalMousePosition = new Vector2(0f, 0f);

			/// <summary>
			/// Ends the loop in InvokeEventsCheckerCOR when set.
			/// </summary>
			private bool stop = false;
			private Vector2 mouseScrollDelta = new Vector2(0f, 0f);

			/// <summary>
			/// Recovers at most one key per frame that no GUI key event reported: a new press finds
			/// the first listed key held down, and otherwise, if no key up was seen, the first
			/// listed key released this frame. Returns true when both events were seen or a key was
			/// recovered.
			/// </summary>
			private bool CheckMissingKeys()
			{
				bool anyMissing = false;
				if (enableRemoteKeyboard)
				{
					if (foundKeyDown && foundKeyUp)
					{
						anyMissing = true;
					}
					else
					{
						// Input.anyKeyDown is true only in the frame a key or mouse button went
						// down; mouse key codes are then left out by the name test.
						if (Input.anyKeyDown && !foundKeyDown)
						{
							foreach (KeyCode _keyCode in doubleCheckKeyCodes)
							{
								if (Input.GetKey(_keyCode) && !keyContains(_keyCode, "mouse"))
								{
									// EnqueueKey returns -1 when it queues nothing, so anyMissing
									// is true only if the key really went into the queue.
									anyMissing = EnqueueKey(_keyCode, EventType.KeyDown) != -1;
									break;
								}
							}
						}
						else if (!foundKeyUp)
						{
							foreach (KeyCode _keyCode in doubleCheckKeyCodes)
							{
								// GetKeyUp is true only in the frame of release.
								if (Input.GetKeyUp(_keyCode) && !keyContains(_keyCode, "mouse"))
								{
									anyMissing = EnqueueKey(_keyCode, EventType.KeyUp) != -1;
									break;
								}
							}
						}
					}

					// Cleared on every Repaint check so each frame's detection starts fresh; with
					// the remote keyboard off they are left as they are.
					foundKeyDown = false;
					foundKeyUp = false;
				}
				return anyMissing;
			}

			#region Last Clicked Desktop Viewer
			private FMRemoteDesktopViewer selectedDesktopViewer;
			/// <summary>
			/// Falls back to the settings' viewer until a raycast has clicked a viewer.
			/// </summary>
			public FMRemoteDesktopViewer GetLastClickedDesktopViewer { get { return selectedDesktopViewer != null ? selectedDesktopViewer : Settings.GetDesktopViewer; } }
			#endregion

			#region Keyboard Input Functions
			/// <summary>
			/// Moves the pointer on the last clicked viewer by a delta in remote pixels, turned
			/// into UV and clamped to 0..1. Example: delta (96, -54) on a 1920x1080 rect moves the
			/// UV by (0.05, -0.05).
			/// </summary>
			private void MoveRemoteMouse(Vector2 inputDelta)
			{
				if (!foundRemoteDesktopInfo) return;

				Vector2 temp_pos = GetLastClickedDesktopViewer.RaycastPoint;

				temp_pos += new Vector2(inputDelta.x / remoteDesktopInfo.width, inputDelta.y / remoteDesktopInfo.height);
				temp_pos.x = Mathf.Clamp(temp_pos.x, 0f, 1f);
				temp_pos.y = Mathf.Clamp(temp_pos.y, 0f, 1f);

				GetLastClickedDesktopViewer.RaycastPoint = temp_pos;
			}

			private void SetRemoteMousePosition(Vector2 inputViewerPoint)
			{
				lastRemoteMouse = ConvertUVToRemoteMouse(inputViewerPoint);
			}

			private void SetRemoteMouseLastClick(Vector2 inputViewerPoint)
			{
				// Stored already converted to remote pixels; EnqueueRemoteKey and the virtual
				// mouse use it as their event position.
				lastRemoteMouseClicked = ConvertUVToRemoteMouse(inputViewerPoint);
			}

			private void SetSelectedRemoteDesktopViewer(FMRemoteDesktopViewer inputViewer)
			{
				selectedDesktopViewer = inputViewer;
			}		

			public Rect GetRemoteDesktopInfo { get { return remoteDesktopInfo; } }
			public float GetRemoteDesktopMonitorScaling { get { return remoteDesktopMonitorScaling; } }

			/// <summary>
			/// Clamps the UV to 0..1, scales it by the rect size, divides by monitor scaling,
			/// offsets by the rect origin, rounds, and caps at the last column or row. Returns (-1,
			/// -1) before any rect has arrived.
			/// </summary>
			private Vector2 ConvertUVToRemoteMouse(Vector2 inputUVPoint)
			{
				if (!foundRemoteDesktopInfo) return new Vector2(-1f, -1f);

				Vector2 temp_pos = inputUVPoint;

				//get uv values within 0-1.
				temp_pos.x = Mathf.Clamp(temp_pos.x, 0f, 1f);
				temp_pos.y = Mathf.Clamp(temp_pos.y, 0f, 1f);

				//convert uv values to remote mouse.
				temp_pos.x *= remoteDesktopInfo.width;
				// Example: a rect at (0, 0) of 3840x2160 with scaling 2 and UV (0.5, 0.25) gives
				// 1920, 540, then 960, 270 after the division.
				temp_pos.y *= remoteDesktopInfo.height;
				temp_pos.x /= remoteDesktopMonitorScaling;
				temp_pos.y /= remoteDesktopMonitorScaling;
				temp_pos.x += remoteDesktopInfo.x;
				temp_pos.y += remoteDesktopInfo.y;

				//round final values; a uv of exactly 1 stays on the last column or row.
				temp_pos.x = Mathf.Min(Mathf.RoundToInt(temp_pos.x), Mathf.RoundToInt(remoteDesktopInfo.x + remoteDesktopInfo.width / remoteDesktopMonitorScaling) - 1);
				temp_pos.y = Mathf.Min(Mathf.RoundToInt(temp_pos.y), Mathf.RoundToInt(remoteDesktopInfo.y + remoteDesktopInfo.height / remoteDesktopMonitorScaling) - 1);

				return temp_pos;
			}
			
			/// <summary>
			/// Also stores the result in currentRemoteMouse. Screen space maps Unity's bottom-left
			/// mouse origin to 0..1 with y flipped so 0 is the top; raycast modes read the
			/// settings' viewer point. Any other pointer type converts (-1, -1), which clamps to
			/// the rect origin.
			/// </summary>
			private Vector2 GetRemoteMousePosition()
			{
				Vector2 viewerPoint = new Vector2(-1f, -1f);
				if (remotePointerType == FMRemoteDesktopInputType.ScreenSpace)
				{
					viewerPoint = (Vector2)Input.mousePosition;
					viewerPoint.x = viewerPoint.x / Screen.width;
					viewerPoint.y = 1f - viewerPoint.y / Screen.height;
				}
				else if (
						remotePointerType == FMRemoteDesktopInputType.AnyRaycast ||
						remotePointerType == FMRemoteDesktopInputType.ScreenRaycastOnly ||
						remotePointerType == FMRemoteDesktopInputType.JoystickRaycastOnly)
				{
					viewerPoint = Settings.GetDesktopViewer.RaycastPoint;
				}

				return currentRemoteMouse = ConvertUVToRemoteMouse(viewerPoint);
			}

			/// <summary>
			/// Public entry for outside input: indexes outside 0..2 are ignored and event IDs
			/// follow the 0 to 3 meaning of remoteMouseEvent.
			/// </summary>
			public void SetRemoteMouseEvent(int inputMouseIndex, int inputEventID)
			{
				if (inputMouseIndex < 0 || inputMouseIndex > 2) return;
				remoteMouseEvent[inputMouseIndex] = inputEventID;	
				// The event is protected for one update step per button, one whole update, so
				// external callers' down or up states are not promoted to drag or cleared at once.
				ignoreAutoRefreshMouseEventCount = 3;
			}


			/// <summary>
			/// Acts on the closest hit: a viewer gets its UV pointer updated and, on a button 0
			/// press, becomes the selected viewer; otherwise a trackpad, virtual key or virtual
			/// mouse under the ray is driven. A distance of 0 means an unlimited cast. Returns the
			/// world hit point, or zero when nothing is hit.
			/// </summary>
			private Vector3 RaycastPointer(Ray inputRay, float inputDistance = 0f)
			{
				Vector3 hitPos = new Vector3(0f, 0f, 0f);
				if(inputDistance==0f)	
				{ 
					if (Physics.Raycast(inputRay, out RaycastHit hit))
					{
						GameObject viewerObject = hit.collider.gameObject;
						// Unity gives a real texture coordinate only for MeshCollider hits and
						// zero for other collider types.
						Vector2 hitTexCoord = hit.textureCoord;
						hitPos = hit.point;

						if (viewerObject.TryGetComponent<FMRemoteDesktopViewer>(out FMRemoteDesktopViewer _viewer))
						{
							Vector2 remoteMouseLastClick = _viewer.SetViewerRaycastPointUV(hitTexCoord, GetMouseButtonDown(0));
							if (GetMouseButtonDown(0))
							{
								SetSelectedRemoteDesktopViewer(_viewer);
								SetRemoteMouseLastClick(remoteMouseLastClick);
							}
							_viewer.LastRemoteDesktopControl = this;
						}
						else
						{
							// Virtual devices react only to button 0, and only in frames where its
							// state is press, release or held.
							if (GetMouseButton(0))
							{
								if (viewerObject.TryGetComponent<FMRemoteDesktopVirtualTrackpad>(out FMRemoteDesktopVirtualTrackpad _trackpad))
								{
									_trackpad.SetRaycastPoint(hitTexCoord, GetMouseButtonEvent(0));

									if (GetMouseButtonPressed(0))
									{
										Vector2 touchDelta = _trackpad.GetDeltaPosition;
										touchDelta.y *= -1f;

										MoveRemoteMouse(touchDelta);
										// Clearing all three button states keeps a trackpad press
										// from also being sent by CheckMouseEvents as a click or
										// drag.
										ResetMouseButton();
									}
								}
								else if (viewerObject.TryGetComponent<FMRemoteDesktopVirtualKey>(out FMRemoteDesktopVirtualKey _key))
								{
									KeyCode[] keyCodes = _key.Action_RaycastHitKey(GetMouseButtonDown(0));

									if (GetMouseButtonDown(0))
									{
										// On a key press the viewer's pointer jumps back to its
										// last clicked point, so typed keys land where the user
										// last clicked.
										GetLastClickedDesktopViewer.RaycastPoint = GetLastClickedDesktopViewer.RaycastPointLastClicked;
										SetRemoteMouseLastClick(GetLastClickedDesktopViewer.RaycastPointLastClicked);

										//KeyDown.
										for (int i = 1; i < keyCodes.Length; i++)
											EnqueueVirtualKeyDown(keyCodes[i]);
										// Entries after index 0 go down before keyCodes[0], and on
										// release keyCodes[0] goes up first. Example: {A,
										// LeftShift} sends Shift down, A down, then A up, Shift
										// up. The array needs at least one entry.
										EnqueueVirtualKeyDown(keyCodes[0]);

									}
									else if (GetMouseButtonUp(0))
									{
										//KeyUp.
										EnqueueVirtualKeyUp(keyCodes[0]);
										for (int i = 1; i < keyCodes.Length; i++)
											EnqueueVirtualKeyUp(keyCodes[i]);
									}
								}
								else if (viewerObject.TryGetComponent<FMRemoteDesktopVirtualMouse>(out FMRemoteDesktopVirtualMouse _virtualMouse))
								{
									// Returns the virtual mouse button index; values other than 0,
									// 1 and 2 queue nothing below.
									int virtualMouseButton = _virtualMouse.Action_RaycastVirtualMouse(GetMouseButtonPressed(0));

									if (GetMouseButtonDown(0))
									{
										// Unlike the virtual key case, the current pointer becomes
										// the last clicked point, and the press is queued there
										// with click count 1.
										GetLastClickedDesktopViewer.RaycastPointLastClicked = GetLastClickedDesktopViewer.RaycastPoint;
										SetRemoteMouseLastClick(GetLastClickedDesktopViewer.RaycastPointLastClicked);

										switch (virtualMouseButton)
										{
											case 0:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.LeftMouseDown, 1);
												break;
											case 1:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.RightMouseDown, 1);
												break;
											case 2:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.OtherMouseDown, 1);
												break;
										}
									}
									else if (GetMouseButtonUp(0))
									{
										// The release is queued at the stored last-click position,
										// even if the pointer has moved since the press.
										switch (virtualMouseButton)
										{
											case 0:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.LeftMouseUp, 1);
												break;
											case 1:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.RightMouseUp, 1);
												break;
											case 2:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.OtherMouseUp, 1);
												break;
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// Same handling as the unlimited cast above, with the ray cut off at
					// inputDistance.
					if (Physics.Raycast(inputRay.origin, inputRay.direction, out RaycastHit hit, inputDistance))
					{
						GameObject viewerObject = hit.collider.gameObject;
						Vector2 hitTexCoord = hit.textureCoord;
						hitPos = hit.point;

						if (viewerObject.TryGetComponent<FMRemoteDesktopViewer>(out FMRemoteDesktopViewer _viewer))
						{
							Vector2 remoteMouseLastClick = _viewer.SetViewerRaycastPointUV(hitTexCoord, GetMouseButtonDown(0));
							if (GetMouseButtonDown(0))
							{
								SetSelectedRemoteDesktopViewer(_viewer);
								SetRemoteMouseLastClick(remoteMouseLastClick);
							}
							_viewer.LastRemoteDesktopControl = this;
						}
						else
						{
							if (GetMouseButton(0))
							{
								if (viewerObject.TryGetComponent<FMRemoteDesktopVirtualTrackpad>(out FMRemoteDesktopVirtualTrackpad _trackpad))
								{
									_trackpad.SetRaycastPoint(hitTexCoord, GetMouseButtonEvent(0));

									if (GetMouseButtonPressed(0))
									{
										Vector2 touchDelta = _trackpad.GetDeltaPosition;
										touchDelta.y *= -1f;

										MoveRemoteMouse(touchDelta);
										ResetMouseButton();
									}
								}
								else if (viewerObject.TryGetComponent<FMRemoteDesktopVirtualKey>(out FMRemoteDesktopVirtualKey _key))
								{
									KeyCode[] keyCodes = _key.Action_RaycastHitKey(GetMouseButtonDown(0));

									if (GetMouseButtonDown(0))
									{
										GetLastClickedDesktopViewer.RaycastPoint = GetLastClickedDesktopViewer.RaycastPointLastClicked;
										SetRemoteMouseLastClick(GetLastClickedDesktopViewer.RaycastPointLastClicked);

										for (int i = 1; i < keyCodes.Length; i++)
											EnqueueVirtualKeyDown(keyCodes[i]);
										EnqueueVirtualKeyDown(keyCodes[0]);
									}
									else if (GetMouseButtonUp(0))
									{
										EnqueueVirtualKeyUp(keyCodes[0]);
										for (int i = 1; i < keyCodes.Length; i++)
											EnqueueVirtualKeyUp(keyCodes[i]);
									}
								}
								else if (viewerObject.TryGetComponent<FMRemoteDesktopVirtualMouse>(out FMRemoteDesktopVirtualMouse _virtualMouse))
								{
									int virtualMouseButton = _virtualMouse.Action_RaycastVirtualMouse(GetMouseButtonPressed(0));

									if (GetMouseButtonDown(0))
									{
										GetLastClickedDesktopViewer.RaycastPointLastClicked = GetLastClickedDesktopViewer.RaycastPoint;
										SetRemoteMouseLastClick(GetLastClickedDesktopViewer.RaycastPointLastClicked);

										switch (virtualMouseButton)
										{
											case 0:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.LeftMouseDown, 1);
												break;
											case 1:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.RightMouseDown, 1);
												break;
											case 2:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.OtherMouseDown, 1);
												break;
										}
									}
									else if (GetMouseButtonUp(0))
									{
										switch (virtualMouseButton)
										{
											case 0:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.LeftMouseUp, 1);
												break;
											case 1:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.RightMouseUp, 1);
												break;
											case 2:
												EnqueueMouseButton(lastRemoteMouseClicked, FMMouseEventType.OtherMouseUp, 1);
												break;
										}
									}
								}
							}
						}
					}
				}
				return hitPos;
			}

			/// <summary>
			/// Only AnyRaycast and ScreenRaycastOnly cast from the main camera through the mouse
			/// position; the camera is kept after the first non-null lookup.
			/// </summary>
			private void RaycastWithMainCam()
			{				
				if (remotePointerType == FMRemoteDesktopInputType.AnyRaycast || remotePointerType == FMRemoteDesktopInputType.ScreenRaycastOnly)
				{
					if(mainCamera == null) mainCamera = Camera.main;

					if (mainCamera != null)
					{
						Vector3 mousePosition = Input.mousePosition;
						// A mouse position of exactly (0, 0, 0) is skipped and no ray is cast that
						// frame.
						if (mousePosition != Vector3.zero)
						{
							Ray ray = mainCamera.ScreenPointToRay(mousePosition);
							RaycastPointer(ray);
						}
					}
				}
			}
			/// <summary>
			/// Call this function to send raycast to the screen.
			/// </summary>
			/// <param name="inputRay">Input ray.</param>
			public Vector3 RaycastWithJoystick(Ray inputRay, float inputDistance) 
			{
				// Public entry for rays from outside; it works only in AnyRaycast or
				// JoystickRaycastOnly and returns zero otherwise. Pass 0 for inputDistance to cast
				// without a length limit.
				if(remotePointerType == FMRemoteDesktopInputType.AnyRaycast || remotePointerType == FMRemoteDesktopInputType.JoystickRaycastOnly) 
				{
					return RaycastPointer(inputRay, inputDistance);
				}
				return new Vector3(0f,0f,0f);
			}

			/// <summary>
			/// The next UpdateDesktopMouse fills the fresh array from Input again.
			/// </summary>
			private void ResetMouseButton() { remoteMouseEvent = new int[3] { 0, 0, 0 }; }

			/// <summary>
			/// Get the current mouse event.
			/// </summary>
			/// <param name="inputButtonID">Input button ID.</param>
			private int GetMouseButtonEvent(int inputButtonID) { return remoteMouseEvent[inputButtonID]; }
			/// <summary>
			/// These read remoteMouseEvent directly, so indexes outside 0..2 throw
			/// IndexOutOfRangeException. Pressed means press or held; GetMouseButton means any
			/// non-zero state, release included.
			/// </summary>
			public bool GetMouseButtonDown(int inputButtonID) { return remoteMouseEvent[inputButtonID] == 1; }
			private bool GetMouseButtonUp(int inputButtonID) { return remoteMouseEvent[inputButtonID] == 2; }
			private bool GetMouseButtonDrag(int inputButtonID) { return remoteMouseEvent[inputButtonID] == 3; }
			private bool GetMouseButtonPressed(int inputButtonID) { return remoteMouseEvent[inputButtonID] == 1 || remoteMouseEvent[inputButtonID] == 3; }
			private bool GetMouseButton(int inputButtonID) { return remoteMouseEvent[inputButtonID] > 0; }
		
			/// <summary>
			/// For each button, on a second release within the threshold, queues an extra press and
			/// release with click count 2, on top of the single events CheckMouseEvents already
			/// sent. Example: press at 0.0 s, release 0.1, press 0.3, release 0.35 leaves the timer
			/// near 0.3 and sends the pair; waiting past 0.5 s Resets the timer object first.
			/// </summary>
			private void DoubleClickChecker(Vector2 inputRemoteMouse, float inputDeltaTime)
			{
				for (int i = 0; i < mouseClickTimers.Length; i++)
				{
					if (mouseClickTimers[i].ClickTimer > doubleClickThreshold)
						mouseClickTimers[i].Reset();

					// Time adds up only while exactly one press has been counted, so the window
					// runs from the frame after the first press until the second press.
					if (mouseClickTimers[i].ClickCount == 1)
						mouseClickTimers[i].ClickTimer += inputDeltaTime;

					if (GetMouseButtonDown(i))
						mouseClickTimers[i].ClickCount++;
					else if (GetMouseButtonUp(i) && mouseClickTimers[i].ClickTimer < doubleClickThreshold && mouseClickTimers[i].ClickCount == 2)
					{
						switch (i)
						{
							case 0:
								EnqueueMouseButton(inputRemoteMouse, FMMouseEventType.LeftMouseDown, mouseClickTimers[i].ClickCount);
								EnqueueMouseButton(inputRemoteMouse, FMMouseEventType.LeftMouseUp, mouseClickTimers[i].ClickCount);
								break;
							case 1:
								EnqueueMouseButton(inputRemoteMouse, FMMouseEventType.RightMouseDown, mouseClickTimers[i].ClickCount);
								EnqueueMouseButton(inputRemoteMouse, FMMouseEventType.RightMouseUp, mouseClickTimers[i].ClickCount);
								break;
							case 2:
								EnqueueMouseButton(inputRemoteMouse, FMMouseEventType.OtherMouseDown, mouseClickTimers[i].ClickCount);
								EnqueueMouseButton(inputRemoteMouse, FMMouseEventType.OtherMouseUp, mouseClickTimers[i].ClickCount);
								break;
						}
						mouseClickTimers[i].Reset();
					}
				}
			}

			/// <summary>
			/// Runs in Update, before LateUpdate reads the states. With the countdown at zero a
			/// press becomes held and a release becomes none; then local mouse input, unless the
			/// type is JoystickRaycastOnly, overwrites the state. A button with no local input
			/// keeps its value, so a held state set by SetRemoteMouseEvent stays until changed.
			/// </summary>
			private void UpdateDesktopMouse()
			{
				// With pointer type none the states are not updated here.
				if (remotePointerType == FMRemoteDesktopInputType.none) return;

				for (int i = 0; i <= 2; i++)
				{
					// The countdown is shared by all three buttons and goes down once per button
					// per frame. So 3 protected steps last one frame of three buttons.
					if (ignoreAutoRefreshMouseEventCount == 0)
					{
						if (remoteMouseEvent[i] == 1)
							remoteMouseEvent[i] = 3;

						if (remoteMouseEvent[i] == 2)
							remoteMouseEvent[i] = 0;
					}
					else
						ignoreAutoRefreshMouseEventCount--;

					if (remotePointerType != FMRemoteDesktopInputType.JoystickRaycastOnly)
					{
						if (Input.GetMouseButtonDown(i))
							remoteMouseEvent[i] = 1;
						else if (Input.GetMouseButtonUp(i))
							remoteMouseEvent[i] = 2;
						else if (Input.GetMouseButton(i))
							remoteMouseEvent[i] = 3;
					}
				}
			}

			/// <summary>
			/// Called from OnGUI for each GUI event; EnqueueKey returns 1 for a queued down, 0 for
			/// a queued up and -1 when nothing was queued.
			/// </summary>
			private void UpdateKeyboardInput()
			{
				Event e = Event.current;
				if (e.isKey)
				{
					int value = EnqueueKey(e.keyCode, e.type);
					foundKeyDown = value == 1 || foundKeyDown;	//1 for key down.
					foundKeyUp = value == 0 || foundKeyUp;		//0 for key up.
				}
			}

			/// <summary>
			/// Only checks and queues; the events become packets when CheckRemoteKeys drains
			/// AppendQueueVirtualKeys in LateUpdate, which it does only in the raycast pointer
			/// modes.
			/// </summary>
			private void EnqueueVirtualKey(KeyCode inputVirtualKey, EventType inputEventType)
			{
				if (!enableRemoteKeyboard)
					return;

				if (!foundRemoteDesktopInfo)
					return;

				if (inputVirtualKey == KeyCode.None)
					return;

				if (inputEventType != EventType.KeyDown && inputEventType != EventType.KeyUp)
					return;

				FMRemoteDesktopPacket.RemoteKeyEvent _evt = new FMRemoteDesktopPacket.RemoteKeyEvent(inputVirtualKey, inputEventType);
				AppendQueueVirtualKeys.Enqueue(_evt);
			}

			/// <summary>
			/// Public entry to press a key remotely; EnqueueVirtualKeyUp releases it.
			/// </summary>
			public void EnqueueVirtualKeyDown(KeyCode inputVirtualKey)
			{
				EnqueueVirtualKey(inputVirtualKey, EventType.KeyDown);
			}

			public void EnqueueVirtualKeyUp(KeyCode inputVirtualKey)
			{
				EnqueueVirtualKey(inputVirtualKey, EventType.KeyUp);
			}

			/// <summary>
			/// Drains every queued virtual key in order, all at the selected viewer's last clicked
			/// point in remote pixels, or at UV (0, 0) when no viewer is selected. Returns true if
			/// anything was drained, which makes CheckMouseEvents skip its usual work that frame.
			/// </summary>
			private bool CheckRemoteKeys()
			{
				if (remotePointerType == FMRemoteDesktopInputType.AnyRaycast || remotePointerType == FMRemoteDesktopInputType.ScreenRaycastOnly || remotePointerType == FMRemoteDesktopInputType.JoystickRaycastOnly)
				{
					if (AppendQueueVirtualKeys.Count > 0)
					{
						// Computed once before the loop, so every key in this batch carries the
						// same position.
						lastRemoteMouseClicked = ConvertUVToRemoteMouse(selectedDesktopViewer != null ? selectedDesktopViewer.RaycastPointLastClicked : new Vector2(0f, 0f));

						while (AppendQueueVirtualKeys.Count > 0)
						{
							var _evt = AppendQueueVirtualKeys.Dequeue();
							EnqueueRemoteKey(_evt.key, _evt.eventType);
						}
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// OnGUI runs once per GUI event, so key events are handled as they arrive and the
			/// missed-key check runs only on Repaint events.
			/// </summary>
			private void OnGUI()
			{
				if (enableRemoteKeyboard)
					UpdateKeyboardInput();
				// Repaint is the frame's last OnGUI event, after its key events.
				if (Event.current.type == EventType.Repaint)
					CheckMissingKeys();
			}

			private void Update()
			{
				UpdateDesktopMouse();
				// The on-screen keyboard is polled only while open, turning its text changes into
				// virtual keys.
				if (touchKeyboard != null && touchKeyboard.active)
					CheckNativeMobileKeyboard();
			}

			/// <summary>
			/// Order matters: the raycast may select a viewer, record a click point or queue
			/// virtual keys, which CheckRemoteKeys drains before CheckMouseEvents decides which
			/// mouse packets to send.
			/// </summary>
			private void LateUpdate()
			{
				RaycastWithMainCam();
				bool hadKeyInputAlready = enableRemoteKeyboard ? CheckRemoteKeys(): false;
				if (enableRemoteMouse)
					CheckMouseEvents(Time.deltaTime, hadKeyInputAlready);	
			}

			/// <summary>
			/// After virtual keys this frame, only a left press, followed by a left drag at the
			/// same spot, or a left release goes out. Otherwise scroll is queued first, then at
			/// most one button event in the order left, right, other, press before release;
			/// position packets follow only when neither was queued.
			/// </summary>
			private void CheckMouseEvents(float inputDeltaTime, bool hadKeyInputAlready)
			{
				if (hadKeyInputAlready)
				{
					if (GetMouseButtonDown(0))
					{
						EnqueueMouseButton(GetRemoteMousePosition(), FMMouseEventType.LeftMouseDown, 1);
						EnqueueMouseButton(GetRemoteMousePosition(), FMMouseEventType.LeftMouseDragged, 1);
					}
					else if (GetMouseButtonUp(0))
						EnqueueMouseButton(GetRemoteMousePosition(), FMMouseEventType.LeftMouseUp, 1);
					return;
				}

				bool eventsSent = false;
				Vector2 remoteMouse = GetRemoteMousePosition();

				//For scroll events.
				mouseScrollDelta = Input.mouseScrollDelta;
				if (mouseScrollDelta != Vector2.zero)
					eventsSent = EnqueueMouseScrollDelta(remoteMouse, mouseScrollDelta);

				//Check mouse events.
				if (GetMouseButtonDown(0))
					eventsSent = EnqueueMouseButton(remoteMouse, FMMouseEventType.LeftMouseDown, 1);
				else if (GetMouseButtonUp(0))
					eventsSent = EnqueueMouseButton(remoteMouse, FMMouseEventType.LeftMouseUp, 1);
				else if (GetMouseButtonDown(1))
					eventsSent = EnqueueMouseButton(remoteMouse, FMMouseEventType.RightMouseDown, 1);
				else if (GetMouseButtonUp(1))
					eventsSent = EnqueueMouseButton(remoteMouse, FMMouseEventType.RightMouseUp, 1);
				else if (GetMouseButtonDown(2))
					eventsSent = EnqueueMouseButton(remoteMouse, FMMouseEventType.OtherMouseDown, 1);
				else if (GetMouseButtonUp(2))
					eventsSent = EnqueueMouseButton(remoteMouse, FMMouseEventType.OtherMouseUp, 1);
				DoubleClickChecker(remoteMouse, inputDeltaTime);

				//Check mouse position.
				if (!eventsSent)
				{
					// The timer moves only while the pointer differs from the last sent position,
					// so a still pointer sends nothing.
					if (lastRemoteMouse != remoteMouse)
					{
						remoteMouseUpdateTimer += inputDeltaTime;
						if (remoteMouseUpdateTimer > remoteMouseUpdateThreshold)
						{
							// Modulo keeps the overshoot so the rate stays near the threshold.
							// Example: 0.020 plus a 0.016 frame gives 0.036, which passes 0.03333
							// and leaves 0.00267.
							remoteMouseUpdateTimer %= remoteMouseUpdateThreshold;
							lastRemoteMouse = remoteMouse;

							// Windows gets bare position packets even while a button is held; OSX
							// gets a drag event for the first held button, left, right, then
							// other, else a bare position. Any other OS value sends nothing.
							if (fmDesktopSystemOS == FMDesktopSystemOS.WIN)
								EnqueueMousePositionOnly(remoteMouse);
							else if (fmDesktopSystemOS == FMDesktopSystemOS.OSX)
							{
								if (GetMouseButtonDrag(0))
									EnqueueMouseButton(remoteMouse, FMMouseEventType.LeftMouseDragged, 1);
								else if (GetMouseButtonDrag(1))
									EnqueueMouseButton(remoteMouse, FMMouseEventType.RightMouseDragged, 1);
								else if (GetMouseButtonDrag(2))
									EnqueueMouseButton(remoteMouse, FMMouseEventType.OtherMouseDragged, 1);
								else
									EnqueueMousePositionOnly(remoteMouse);
							}
						}
					}
				}
			}

			private float remoteMouseUpdateTimer;
			/// <summary>
			/// Scroll packets carry the scroll delta with -1 in the button, state, click and
			/// key-state fields.
			/// </summary>
			private bool EnqueueMouseScrollDelta(Vector2 inputRemoteMouse, Vector2 inputMouseScrollDelta)
			{
				return EnqueueRemotePacket(inputRemoteMouse, inputMouseScrollDelta, -1, -1, -1, '▼', -1);
			}

			/// <summary>
			/// Scroll (-1, -1) and -1 in the button fields leave only the position in these
			/// packets.
			/// </summary>
			private bool EnqueueMousePositionOnly(Vector2 inputRemoteMouse)
			{
				return EnqueueRemotePacket(inputRemoteMouse, new Vector2(-1,-1), -1, -1, -1, '▼', -1);
			}

			/// <summary>
			/// Maps the event to a button index, 0 left, 1 right, 2 other, and for Windows a state
			/// of 1 press, 0 release or -1 drag; OSX gets the FMMouseEventType value itself in that
			/// field. Other OS values queue nothing and return false.
			/// </summary>
			private bool EnqueueMouseButton(Vector2 inputRemoteMouse, FMMouseEventType inputMouseEventType, int inputMouseClick)
			{
				short buttonNumber = 0;
				short keyState = 0;
				short mouseEventType = 0;
				Vector2 mouseScroll = new Vector2(-1f,-1f);
	
				// Event types not listed below leave button, state and type at 0.
				switch (inputMouseEventType)
				{
					case FMMouseEventType.LeftMouseDown:
						buttonNumber = 0;
						keyState = 1;
						mouseEventType = (short)inputMouseEventType;
						break;
					case FMMouseEventType.LeftMouseUp:
						buttonNumber = 0;
						keyState = 0;
						mouseEventType = (short)inputMouseEventType;
						break;
					case FMMouseEventType.RightMouseDown:
						buttonNumber = 1;
						keyState = 1;
						mouseEventType = (short)inputMouseEventType;
						break;
					case FMMouseEventType.RightMouseUp:
						buttonNumber = 1;
						keyState = 0;
						mouseEventType = (short)inputMouseEventType;
						break;
					case FMMouseEventType.OtherMouseDown:
						buttonNumber = 2;
						keyState = 1;
						mouseEventType = (short)inputMouseEventType;
						break;
					case FMMouseEventType.OtherMouseUp:
						buttonNumber = 2;
						keyState = 0;
						mouseEventType = (short)inputMouseEventType;
						break;
					case FMMouseEventType.LeftMouseDragged:
						buttonNumber = 0;
						keyState = -1;
						mouseEventType = (short)inputMouseEventType;
						break;
					case FMMouseEventType.RightMouseDragged:
						buttonNumber = 1;
						keyState = -1;
						mouseEventType = (short)inputMouseEventType;
						break;
					case FMMouseEventType.OtherMouseDragged:
						buttonNumber = 2;
						keyState = -1;
						mouseEventType = (short)inputMouseEventType;
						break;
				}
				if (fmDesktopSystemOS == FMDesktopSystemOS.WIN)
					return EnqueueRemotePacket(inputRemoteMouse, mouseScroll, buttonNumber, keyState, (short)inputMouseClick, '▼', -1);
				else if (fmDesktopSystemOS == FMDesktopSystemOS.OSX)
					return EnqueueRemotePacket(inputRemoteMouse, mouseScroll, buttonNumber, mouseEventType, (short)inputMouseClick, '▼', -1);
				return false;
			}

			/// <summary>
			/// Mouse and scroll packets all pass through here; nothing is queued and false is
			/// returned until a frame rect has arrived.
			/// </summary>
			private bool EnqueueRemotePacket(Vector2 _mousePosition, Vector2 _mouseScroll, short _mouseKey, short _mouseKeyState, short _mouseClick, char _keyboardKey, short _keyState)
			{
				if (!foundRemoteDesktopInfo)
					return false;

				var viewerPacket = new FMRemoteDesktopPacket.RemotePacket(
					_mousePosition,
					_mouseScroll,
					_mouseKey,
					_mouseKeyState,
					_mouseClick,
					_keyboardKey,
					_keyState);
				AppendQueueRemotePacket.Enqueue(viewerPacket);

				return true;
			}

			private int EnqueueRemoteKey(KeyCode keyCode, EventType eventType)
			{
				return EnqueueKey(keyCode, eventType, true);
			}

			/// <summary>
			/// Builds a key packet with the mouse fields at -1, scroll (-1, -1), the key code cast
			/// to char and state 1 for down or 0 for up. Virtual keys use the last clicked point;
			/// physical keys use the live pointer, which also updates currentRemoteMouse.
			/// </summary>
			private int EnqueueKey(KeyCode keyCode, EventType eventType, bool useLastRemoteMouseClickedPosition = false)
			{
				int keyState = -1;
				if (!enableRemoteKeyboard)
					return keyState;

				if (!foundRemoteDesktopInfo)
					return keyState;

				if (keyCode == KeyCode.None)
					return keyState;

				if (eventType != EventType.KeyDown && eventType != EventType.KeyUp)
					return keyState;

				// On OSX the left Control key is sent as LeftCommand.
				if (fmDesktopSystemOS == FMDesktopSystemOS.OSX && keyCode == KeyCode.LeftControl)
					keyCode = KeyCode.LeftCommand;

				Vector2 remoteMouse = useLastRemoteMouseClickedPosition ? lastRemoteMouseClicked : GetRemoteMousePosition();
				keyState = eventType == EventType.KeyDown ? 1 : 0;
				
				var viewerPacket = new FMRemoteDesktopPacket.RemotePacket(
					remoteMouse,
					new Vector2(-1,-1),
					-1,
					-1,
					-1,
					(char)keyCode,
					(short)keyState);

				AppendQueueRemotePacket.Enqueue(viewerPacket);

				return keyState;
			}

			public void Action_EnableTouchKeyBoard()
			{
				// The tracked text is reset along with opening, so the first poll compares against
				// the keyboard's starting text.
				touchKeyboardText = "";
				touchKeyboard = TouchScreenKeyboard.Open(touchKeyboardText);
			}

			public void Action_DisableTouchKeyBoard()
			{
				// Clearing active stops the polling in Update.
				if (touchKeyboard != null) touchKeyboard.active = false;
			}

			/// <summary>
			/// Sends what was typed on the on-screen keyboard since the last frame as virtual keys, with
			/// their modifiers, and a Backspace for each character removed.
			/// </summary>
			private void CheckNativeMobileKeyboard()
			{
				string text = touchKeyboard.text;
				// kept counts the shared prefix of the new and previous text. Example: "cat"
				// changed to "cap" keeps 2, sends one Backspace for the removed "t", then types
				// "p".
				int kept = 0;
				while (kept < text.Length && kept < touchKeyboardText.Length && text[kept] == touchKeyboardText[kept]) kept++;

				for (int i = kept; i < touchKeyboardText.Length; i++)
				{
					EnqueueVirtualKeyDown(KeyCode.Backspace);
					EnqueueVirtualKeyUp(KeyCode.Backspace);
				}
				for (int i = kept; i < text.Length; i++)
				{
					// Characters missing from the ASCII key map are skipped; for each found one
					// the extra entries go down, keyCodes[0] is pressed and released, then the
					// extras go up.
					if (!FMRemoteDesktopPacket.RemoteKeyCode_Dictionary_ASCII.TryGetValue(text[i], out KeyCode[] keyCodes)) continue;
					for (int k = 1; k < keyCodes.Length; k++)
						EnqueueVirtualKeyDown(keyCodes[k]);
					EnqueueVirtualKeyDown(keyCodes[0]);
					EnqueueVirtualKeyUp(keyCodes[0]);
					for (int k = 1; k < keyCodes.Length; k++)
						EnqueueVirtualKeyUp(keyCodes[k]);
				}
				// Stored so the next poll sends only the difference.
				touchKeyboardText = text;
			}

			private TouchScreenKeyboard touchKeyboard;
			private string touchKeyboardText = "";
			#endregion
			#region Coroutine
			/// <summary>
			/// These bytes frame each outgoing control message and are what isPacketData looks for
			/// in incoming data.
			/// </summary>
			private const byte packetMarker = 93;
			private const byte packetStart = 12;
			private const byte packetEnd = 23;

			/// <summary>
			/// Loads the recovery key list only when it is empty, then starts the sender coroutine.
			/// </summary>
			private void StartAll_RemoteMouseKeyInput()
			{
				stop = false;

				if (doubleCheckKeyCodes.Count == 0)
					AddDoubleCheckKeyCodes();

				StartCoroutine(InvokeEventsCheckerCOR());
			}

			/// <summary>
			/// Also clears both queues and the button states, so nothing made before a stop is sent
			/// after the next start.
			/// </summary>
			private void StopAll_RemoteMouseKeyInput()
			{
				stop = true;
				StopAllCoroutines();

				AppendQueueVirtualKeys.Clear();
				AppendQueueRemotePacket.Clear();
				ResetMouseButton();
			}

			/// <summary>
			/// About every 1/20 s of real time plus one frame, drains the whole packet queue into
			/// one message for Settings.OnRemoteControlDataByteReadyEvent; an empty queue sends
			/// nothing.
			/// </summary>
			private IEnumerator InvokeEventsCheckerCOR()
			{
				while (!stop)
				{
					yield return new WaitForSecondsRealtime(1f / 20f);	//sending packet interval.
					yield return null;

					int count = AppendQueueRemotePacket.Count;
					if (count > 0)
					{
						// Example: 3 queued packets give 2 + 1 + 1 + 54 + 1 + 1 = 60 bytes, with
						// records at offsets 4 to 57 and the closing pair at 58 and 59.
						byte[] dataByte =new byte[2+1+1+count * 18 + 1+1]; 
						//2	+ 1 + 1 + total * 18 + 1 + 1
						System.Buffer.BlockCopy(BitConverter.GetBytes(Manager.label), 0, dataByte, 0, 2);
						// The label takes the first two bytes BitConverter produces for it, in the
						// machine's byte order.
						dataByte[2] = packetMarker;
						dataByte[3] = packetStart;

						int byteCounter = 3+1;
						while (AppendQueueRemotePacket.Count > 0)
						{
							// Each record is nine 2-byte fields: position x, y, scroll x, y,
							// button, button state, click count, key character and key state.
							// Position and scroll are cast to short, which drops fractions, so a
							// scroll of -2.7 becomes -2.
							var remotePacket = AppendQueueRemotePacket.Dequeue();

							//--------18 Bytes------->
							//| 2 | 2 | 2 | 2 | 2 | 2 | 2 | 2 | 2 |
							System.Buffer.BlockCopy(BitConverter.GetBytes((short)remotePacket.MousePosition.x), 0, dataByte, byteCounter, 2);
							System.Buffer.BlockCopy(BitConverter.GetBytes((short)remotePacket.MousePosition.y), 0, dataByte, byteCounter + 2, 2);
							System.Buffer.BlockCopy(BitConverter.GetBytes((short)remotePacket.MouseScroll[0]), 0, dataByte, byteCounter + 4, 2);
							System.Buffer.BlockCopy(BitConverter.GetBytes((short)remotePacket.MouseScroll[1]), 0, dataByte, byteCounter + 6, 2);
							System.Buffer.BlockCopy(BitConverter.GetBytes(remotePacket.MouseKey), 0, dataByte, byteCounter + 8, 2);
							System.Buffer.BlockCopy(BitConverter.GetBytes(remotePacket.MouseKeyState), 0, dataByte, byteCounter + 10, 2);
							System.Buffer.BlockCopy(BitConverter.GetBytes(remotePacket.MouseClick), 0, dataByte, byteCounter + 12, 2);
							System.Buffer.BlockCopy(BitConverter.GetBytes(remotePacket.KeyboardKey), 0, dataByte, byteCounter + 14, 2);
							System.Buffer.BlockCopy(BitConverter.GetBytes(remotePacket.KeyState), 0, dataByte, byteCounter + 16, 2);
							byteCounter += 18;
						}
						dataByte[byteCounter] = packetMarker;
						dataByte[byteCounter + 1] = packetEnd;

						//send data.
						Settings.OnRemoteControlDataByteReadyEvent.Invoke(dataByte);
					}
				}
			}
		
			/// <summary>
			/// A buffer counts as a control message when it is long enough and has the marker and
			/// start at bytes 2 and 3 and the marker and end as its last two bytes.
			/// </summary>
			private bool isPacketData(byte[] _byteData)
			{
				//size is at least 2+1+1+1*18+1+1 = 24
				if (_byteData.Length < 24) 
					return false;
				return (_byteData[2] == packetMarker && 
						_byteData[3] == packetStart &&
						_byteData[_byteData.Length-2] == packetMarker && 
						_byteData[_byteData.Length-1] == packetEnd);
			}

			/// <summary>
			/// Action processing display image for Unity with byte data.
			/// </summary>
			/// <param name="_byteData">Byte data.</param>
			public void Action_ProcessImageData(byte[] _byteData)
			{
				// Control packets that reach this input are dropped. Only other data goes to the
				// decoder, and none before the delayed InitGameViewDecoder has created it.
				if (!isPacketData(_byteData) && Decoder != null)
				{
					Decoder.Action_ProcessImageData(_byteData);
				}
			}

			/// <summary>
			/// Action processing display image for Unity with mjpeg byte data.
			/// </summary>
			/// <param name="_byteData">Byte data.</param>
			public void Action_ProcessMJPEGData(byte[] _byteData)
			{
				// Same filter as Action_ProcessImageData, feeding the decoder's MJPEG path.
				if (!isPacketData(_byteData) && Decoder != null)
				{
					Decoder.Action_ProcessMJPEGData(_byteData);
				}
			}
			#endregion
		}
	}
}
