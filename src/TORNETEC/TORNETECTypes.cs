/*
 * Declares enums and plain structs that have no behaviour of their own. Most enums number their
 * members from zero in declaration order. So the first member is the default value, and reordering
 * members changes the integers that casts and Unity-serialized fields see. A few enums store a
 * quantity in the value itself: rotation in degrees and cubemap size. The structs are mutable
 * value types with public fields, and copying one copies its array references, not the arrays.
 */
using UnityEngine;

namespace TORNETEC
{
    public enum AudioDecoderSourceFormat
    {
        Auto = 0,
        Manual = 1,
    }

    public enum AudioOutputFormat
    {
        FMPCM16 = 0,
        PCM16 = 1,
    }

    public enum AudioReadMethod
    {
        OnAudioFilterRead = 0,
        AudioListenerGetOutputData = 1,
        FromWASAPI = 2,
    }

    [System.Serializable]
    public enum DemoDebugSystem
    {
        FMWebSocket = 0,
        FMSocketIO = 1,
    }

    public enum FMAckSignal
    {
        none = 0,
        ackRespone = 1,
        ackReceived = 2,
    }

    /// <summary>
    /// Chroma subsampling before JPEG encoding: 4:4:4 keeps every colour sample, 4:2:2 shares one
    /// between two pixels side by side, 4:4:0 between two pixels one above the other, and 4:2:0
    /// among a 2x2 block.
    /// </summary>
    public enum FMChromaSubsamplingOption
    {
        Chroma444 = 0,
        Chroma422 = 1,
        /// <summary>
        /// Values follow declaration order, not the order in the summary: 4:2:0 is 2 and 4:4:0 is
        /// 3.
        /// </summary>
        Chroma420 = 2,
        Chroma440 = 3,
    }

    public enum FMClientSignal
    {
        none = 0,
        handshake = 1,
        close = 2,
    }

    public enum FMDataStreamType
    {
        Receiver = 0,
        Sender = 1,
    }

    /// <summary>
    /// The desktop display to capture; Display1 is the first display of the machine.
    /// </summary>
    public enum FMDesktopDisplayID
    {
        /// <summary>
        /// Values are zero-based, so casting Display3 to int gives 2.
        /// </summary>
        Display1 = 0,
        Display2 = 1,
        Display3 = 2,
        Display4 = 3,
        Display5 = 4,
        Display6 = 5,
        Display7 = 6,
        Display8 = 7,
    }

    public enum FMDesktopRotationAngle
    {
        /// <summary>
        /// Each value is the angle in degrees, so casting Degree270 to int gives 270 with no
        /// lookup.
        /// </summary>
        Degree0 = 0,
        Degree90 = 90,
        Degree180 = 180,
        Degree270 = 270,
    }

    public enum FMDesktopSystemOS
    {
        NULL = 0,
        WIN = 1,
        OSX = 2,
        LINUX = 3,
    }

    public enum FMMouseEventType
    {
        /// <summary>
        /// No member has the value 0, so an unset field of this type holds no named event; the drag
        /// codes skip ahead to 11.
        /// </summary>
        LeftMouseDown = 1,
        LeftMouseUp = 2,
        RightMouseDown = 3,
        RightMouseUp = 4,
        OtherMouseDown = 5,
        OtherMouseUp = 6,
        LeftMouseDragged = 11,
        RightMouseDragged = 12,
        OtherMouseDragged = 13,
    }

    public struct FMNetworkTransform
    {
        public Vector3 position;
        /// <summary>
        /// A default-constructed struct leaves rotation as the all-zero quaternion and localScale
        /// as zero, not identity and one.
        /// </summary>
        public Quaternion rotation;
        public Vector3 localScale;
    }

    public enum FMNetworkType
    {
        Server = 0,
        Client = 1,
        DataStream = 2,
    }

    public struct FMPacket
    {
        /// <summary>
        /// Copying the struct shares this array, so a later write to its contents shows in every
        /// copy.
        /// </summary>
        public byte[] SendByte;
        public string SkipIP;
        public FMSendType SendType;
        public string TargetIP;
        public bool Reliable;
        /// <summary>
        /// A ushort, so ids range from 0 to 65535.
        /// </summary>
        public ushort syncID;
    }

    public enum FMProtocol
    {
        UDP = 0,
        TCP = 1,
    }

    public enum FMRemoteDesktopInputType
    {
        none = 0,
        ScreenSpace = 1,
        AnyRaycast = 2,
        ScreenRaycastOnly = 3,
        JoystickRaycastOnly = 4,
    }

    public enum FMRemoteDesktopType
    {
        DesktopCapture = 0,
        DesktopControl = 1,
    }

    public enum FMRemoteDesktopViewerAutoAspectRatio
    {
        NoScaling = 0,
        LockVertical = 1,
        LockHorizontal = 2,
        InsideFarClipPlane = 3,
        StretchFarClipPlane = 4,
    }

    public enum FMSendType
    {
        /// <summary>
        /// All, Server and Others share the values 0 to 2 with FMSocketIOEmitType and
        /// FMWebSocketSendType, so an int cast between them maps each to the same-named member.
        /// </summary>
        All = 0,
        Server = 1,
        Others = 2,
        TargetIP = 3,
    }

    public struct FMSocketIOData
    {
        public FMSocketIOEmitType EmitType;
        public string DataString;
        /// <summary>
        /// As in FMPacket, copies of this struct share the array.
        /// </summary>
        public byte[] DataByte;
    }

    public enum FMSocketIOEmitType
    {
        All = 0,
        Server = 1,
        Others = 2,
    }

    public enum FMSocketIONetworkType
    {
        Server = 0,
        Client = 1,
    }

    public enum FMTCPSocketType
    {
        TCPServer = 0,
        TCPClient = 1,
    }

    [System.Serializable]
    public enum FMTextureType
    {
        Texture2D = 0,
        RenderTexture = 1,
        WebcamTexture = 2,
    }

    public enum FMUDPTransferType
    {
        Unicast = 0,
        MultipleUnicast = 1,
        Multicast = 2,
        Broadcast = 3,
    }

    public enum FMWebSocketConnectionStatus
    {
        Disconnected = 0,
        WebSocketReady = 1,
        FMWebSocketConnected = 2,
    }

    public enum FMWebSocketNetworkType
    {
        Server = 0,
        Client = 1,
        WebSocket = 2,
    }

    public enum FMWebSocketSendType
    {
        All = 0,
        Server = 1,
        Others = 2,
        Target = 3,
    }

    public enum GameViewCaptureMode
    {
        RenderCam = 0,
        MainCam = 1,
        FullScreen = 2,
        Desktop = 3,
    }

    public enum GameViewCubemapSample
    {
        /// <summary>
        /// Values are the sizes themselves, halving from 4096 to 256; 0 matches no member, so an
        /// unset field holds no valid size.
        /// </summary>
        VeryHigh = 4096,
        High = 2048,
        Medium = 1024,
        Low = 512,
        Minimum = 256,
    }

    public enum GameViewOutputFormat
    {
        FMMJPEG = 0,
        MJPEG = 1,
        RAWRGB24 = 2,
    }

    public enum GameViewPreviewType
    {
        None = 0,
        RawImage = 1,
        MeshRenderer = 2,
    }

    [System.Serializable]
    public enum MicDeviceMode
    {
        Default = 0,
        TargetDevice = 1,
    }
}
