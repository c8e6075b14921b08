/*
 * Two serializable groups of values set in the inspector, one for capturing and one for
 * controlling or viewing a remote desktop, each also carrying the UnityEvents through which bytes,
 * textures and frame rects are handed on. The Range attributes bound the inspector sliders only;
 * values assigned from script are not clamped. The control group builds its 3D viewer object on
 * demand, and reports a desktop frame rect only while isDesktopFrame is set.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TORNETEC
{
    /// <summary>
    /// Serializable lets Unity save this group inside a component field, as the manager does with
    /// DesktopCaptureSettings.
    /// </summary>
    [Serializable]
    public class FMRemoteDesktopCaptureSettings
    {
        public FMDesktopDisplayID FMDesktopTargetDisplay;

        public bool FMDesktopShowCursor = false;

        public bool FMDesktopFlipX = true;

        public bool FMDesktopFlipY = false;

        /// <summary>
        /// Offsets run from -0.5 to 0.5 and the ranges from 0.001 to 1, so in the inspector a range
        /// never reaches zero.
        /// </summary>
        [Range(-0.5f, 0.5f)]
        public float FMDesktopOffsetX = 0.0f;

        [Range(-0.5f, 0.5f)]
        public float FMDesktopOffsetY = 0.0f;

        [Range(0.001f, 1.0f)]
        public float FMDesktopRangeX = 1.0f;

        [Range(0.001f, 1.0f)]
        public float FMDesktopRangeY = 1.0f;

        public FMDesktopRotationAngle FMDesktopRotationAngle;


        [HideInInspector]
        public bool SupportsAsyncGPUReadback;

        [Range(0, 2)]
        public int ColorReductionLevel = 0;

        public GameViewOutputFormat OutputFormat;

        public GameViewPreviewType PreviewType;
        public RawImage PreviewRawImage;
        public MeshRenderer PreviewMeshRenderer;

        public Vector2 Resolution = new Vector2(1600, 900);

        [Tooltip("match target display aspect")]
        public bool MatchScreenAspect = true;

        [Range(10, 100)]
        public int Quality = 60;
        public FMChromaSubsamplingOption ChromaSubsampling = FMChromaSubsamplingOption.Chroma420;

        /// <summary>
        /// Defaults to 15 frames per second; the slider allows 0 up to 60.
        /// </summary>
        [Range(0, 60)]
        public float StreamFPS = 15.0f;

        public bool FastMode = true;
        public bool AsyncMode = true;

        /// <summary>
        /// Events are created with the object, so listeners can be added without a null check.
        /// </summary>
        public UnityEventByteArray OnDataByteReadyEvent = new UnityEventByteArray();


        public bool EnableAsyncGPUReadback = true;

        public bool GZipMode = true;

        public bool ignoreSimilarTexture = true;

        [Tooltip("Compare previous image data size(byte)")]
        public int similarByteSizeThreshold = 32;

        public UnityEventByteArray OnRawMJPEGReadyEvent = new UnityEventByteArray();
        public UnityEventByteArray OnRawRGB24ReadyEvent = new UnityEventByteArray();
    }

    [Serializable]
    public class FMRemoteDesktopControlSettings
    {
        public bool EnableRemoteMouse = true;
        public bool EnableRemoteKeyboard = true;

        public FMRemoteDesktopInputType RemotePointerType = FMRemoteDesktopInputType.AnyRaycast;

        public FMRemoteDesktopViewer DesktopViewer;
        /// <summary>
        /// Creates a new root GameObject with a viewer when none is assigned and stores it, so
        /// later calls return that same viewer; as Unity's null test also matches destroyed
        /// objects, a destroyed viewer is replaced.
        /// </summary>
        public FMRemoteDesktopViewer GetDesktopViewer
        {
            get
            {
                if (DesktopViewer == null)
                {
                    GameObject desktopViewer = new GameObject("[FM]DesktopViewer3D");
                    DesktopViewer = desktopViewer.AddComponent<FMRemoteDesktopViewer>();
                }
                return DesktopViewer;
            }
        }
        /// <summary>
        /// Does the same as GetDesktopViewer but can parent the new object under go; if a viewer
        /// already exists nothing happens and go is ignored.
        /// </summary>
        public void Action_AddDesktopViewer(GameObject go = null)
        {
            if (DesktopViewer == null)
            {
                GameObject originObj = new GameObject("[FM]DesktopViewer3D");
                if (go != null) originObj.transform.parent = go.transform;
                DesktopViewer = originObj.AddComponent<FMRemoteDesktopViewer>();
            }
        }

        public FMRemoteDesktopViewerAutoAspectRatio DesktopViewerAutoAspectRatio = FMRemoteDesktopViewerAutoAspectRatio.LockVertical;

        [Range(0, 10)]
        public float DecoderDelay = 0.0f;

        public Texture ReceivedTexture;

        public int ColorReductionLevel = 0;

        public bool isDesktopFrame = false;
        public bool IsDesktopFrame { get { return isDesktopFrame; } }

        [Tooltip("Mono return texture format R8, otherwise it's RGB24 by default")]
        public bool Mono = false;

        [Range(0, 1.0f)]
        public float Sharpen;

        [Range(0, 1.0f)]
        public float DeNoise;

        public Rect fmDesktopFrameRect = new Rect(0, 0, 0, 0);
        /// <summary>
        /// While isDesktopFrame is false this returns an empty rect whatever fmDesktopFrameRect
        /// holds; for example a stored (0.1, 0, 0.8, 1) reads as (0, 0, 0, 0) until the flag is
        /// set.
        /// </summary>
        public Rect GetFMDesktopFrameRect
        {
            get
            {
                if (!isDesktopFrame) return new Rect(0, 0, 0, 0);
                return fmDesktopFrameRect;
            }
        }

        public bool FastMode = true;
        public bool AsyncMode = true;

        public FilterMode DecodedFilterMode = FilterMode.Bilinear;
        public TextureWrapMode DecodedWrapMode = TextureWrapMode.Clamp;

        [Tooltip("(( OnReceivedTextureEvent() will be invoked when the received new texture is ready ))")]
        public UnityEventTexture OnReceivedTextureEvent = new UnityEventTexture();

        [Tooltip("(( OnReceivedDesktopFrameRectEvent will be invoked when the received frame is detected as Desktop Monitor frame, and it will be invoke once after OnReceivedTextureEvent() ))")]
        public UnityEventRect OnReceivedDesktopFrameRectEvent = new UnityEventRect();

        public UnityEventByteArray OnRemoteControlDataByteReadyEvent = new UnityEventByteArray();

        public GameViewPreviewType PreviewType;
        public RawImage PreviewRawImage;
        public MeshRenderer PreviewMeshRenderer;
    }
}
