/*
 * Chooses one role at Start from RemoteDesktopType and adds the matching helper to the same
 * GameObject: a capture component in DesktopCapture mode or a control component in DesktopControl
 * mode, each given this manager as its Manager. Only that one helper exists afterwards, so
 * accessors and forwarders for the other role see null. Byte data from Action_ProcessData and its
 * siblings, and the enabled state from OnEnable and OnDisable, are passed on to the active helper.
 * The initialised flag guards both the one-time setup and the enable forwarding.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace TORNETEC
{
    /// <summary>
    /// Remote Desktop Manager
    /// </summary>
    [AddComponentMenu("TORNETEC/FMRemoteDesktop/FMRemoteDesktopManager")]
    public class FMRemoteDesktopManager : MonoBehaviour
    {
        public bool EditorShowMode = true;

        public bool EditorShowEncoded = true;
        public bool EditorShowPairing = true;

        public bool EditorShowSettings = false;
        public bool EditorShowNetworking = false;
        public bool EditorShowDecoded = false;
        public bool EditorShowDesktopFrameInfo = false;

        public bool EditorShowDesktopControlSettings = false;

        public bool EditorShowDesktopCaptureSettings = false;
        public bool EditorShowDesktopCaptureAdvancedOptions = false;

        public bool DebugMode = true;

        /// <summary>
        /// Writes to the Unity console only while DebugMode is on; otherwise the message is
        /// dropped.
        /// </summary>
        public void DebugLog(string inputString)
        {
            if (DebugMode) Debug.Log(inputString);
        }

        [HideInInspector]
        public Material MatPano, MatFMDesktop, MatColorAdjustment, MatMixedReality;

        /// <summary>
        /// With _override every material is rebuilt from its hidden shader, replacing existing
        /// ones; without it only materials still null are created, so ones already set are kept.
        /// </summary>
        private void AssignMaterials(bool _override = false)
        {
            if (_override)
            {
                MatPano = new Material(Shader.Find("Hidden/FMCubemapToEquirect"));
                MatFMDesktop = new Material(Shader.Find("Hidden/FMDesktopMask"));
                MatColorAdjustment = new Material(Shader.Find("Hidden/TORNETECColorAdjustment"));
                MatMixedReality = new Material(Shader.Find("Hidden/TORNETECMixedReality"));
                return;
            }

            if (MatPano == null) MatPano = new Material(Shader.Find("Hidden/FMCubemapToEquirect"));
            if (MatFMDesktop == null) MatFMDesktop = new Material(Shader.Find("Hidden/FMDesktopMask"));
            if (MatColorAdjustment == null) MatColorAdjustment = new Material(Shader.Find("Hidden/TORNETECColorAdjustment"));
            if (MatMixedReality == null) MatMixedReality = new Material(Shader.Find("Hidden/TORNETECMixedReality"));
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so the materials
        /// are rebuilt fresh there.
        /// </summary>
        private void Reset()
        {
            AssignMaterials(true);
        }

        public FMRemoteDesktopType RemoteDesktopType;

        private FMRemoteDesktopCapture.FMRemoteDesktopCaptureComponent fmRemoteDesktopCapture;
        private FMRemoteDesktopControl.FMRemoteDesktopControlComponent fmRemoteDesktopControl;
        public FMRemoteDesktopCapture.FMRemoteDesktopCaptureComponent GetFMRemoteDesktopCapture()
        {
            return fmRemoteDesktopCapture;
        }
        public FMRemoteDesktopControl.FMRemoteDesktopControlComponent GetFMRemoteDesktopControl()
        {
            return fmRemoteDesktopControl;
        }

        /// <summary>
        /// Reads straight through the capture component with no null check, so it needs
        /// DesktopCapture mode and Init to have run.
        /// </summary>
        public int FMDesktopMonitorCount { get { return fmRemoteDesktopCapture.FMDesktopMonitorCount; } }

        public Texture GetStreamTexture
        {
            get
            {
                // Returns null in DesktopControl mode, before Init, or while the capture component
                // has no encoder yet.
                if (fmRemoteDesktopCapture == null) return null;
                if (fmRemoteDesktopCapture.Encoder == null) return null;
                return fmRemoteDesktopCapture.Encoder.GetStreamTexture;
            }
        }

        public FMRemoteDesktopCaptureSettings DesktopCaptureSettings = new FMRemoteDesktopCaptureSettings();
        public FMRemoteDesktopControlSettings DesktopControlSettings = new FMRemoteDesktopControlSettings();

        
        public ushort label = 6001;

        public int dataLength = 0;

        void Awake()
        {
            // Keeps the player updating while the application is not focused, so work goes on in
            // the background.
            Application.runInBackground = true;
        }

        void Start()
        {
            Init();
        }

        /// <summary>Init must run in Start() to ensure all Instantiated objects are active when it's running</summary>
        private bool initialised = false;
        private void Init()
        {
            // The flag makes Init one-shot, so the helper component is added at most once per
            // manager.
            if (initialised) return; initialised = true;

            switch (RemoteDesktopType)
            {
                case FMRemoteDesktopType.DesktopCapture:
                    AssignMaterials();
                    fmRemoteDesktopCapture = gameObject.AddComponent<FMRemoteDesktopCapture.FMRemoteDesktopCaptureComponent>();
                    // Hides the added capture component from the inspector; the control component
                    // stays visible.
                    fmRemoteDesktopCapture.hideFlags = HideFlags.HideInInspector;
                    fmRemoteDesktopCapture.Manager = this;
                    break;
                case FMRemoteDesktopType.DesktopControl:
                    fmRemoteDesktopControl = gameObject.AddComponent<FMRemoteDesktopControl.FMRemoteDesktopControlComponent>();
                    fmRemoteDesktopControl.Manager = this;
                    // The viewer reached through the control component's settings is given this
                    // manager as well.
                    fmRemoteDesktopControl.Settings.GetDesktopViewer.Manager = this;
                    break;
            }
        }

        /// <summary>
        /// Manaully process Desktop data if ProcessData is not assigned.
        /// </summary>
        public void Action_ProcessData(byte[] _byteData)
        {
            // In capture mode the bytes go to the capture component's decoder; in control mode
            // they are handled as image data, as in Action_ProcessImageData.
            switch (RemoteDesktopType)
            {
                case FMRemoteDesktopType.DesktopCapture:
                    fmRemoteDesktopCapture.Action_DecodeData(_byteData);
                    break;
                case FMRemoteDesktopType.DesktopControl:
                    fmRemoteDesktopControl.Action_ProcessImageData(_byteData);
                    break;
            }
        }


        /// <summary>
        /// Manaully decode image if Desktop data is not assigned.
        /// </summary>
        public void Action_ProcessImageData(byte[] _byteData)
        {
            // Only DesktopControl mode handles this; in DesktopCapture mode the call does nothing.
            switch (RemoteDesktopType)
            {
                case FMRemoteDesktopType.DesktopControl:
                    fmRemoteDesktopControl.Action_ProcessImageData(_byteData);
                    break;
            }
        }

        /// <summary>
        /// Manaully decode image if Desktop data is not assigned
        /// </summary>
        public void Action_ProcessMJPEGData(byte[] _byteData)
        {
            // As with Action_ProcessImageData, DesktopCapture mode ignores the data here.
            switch (RemoteDesktopType)
            {
                case FMRemoteDesktopType.DesktopControl:
                    fmRemoteDesktopControl.Action_ProcessMJPEGData(_byteData);
                    break;
            }
        }

        void OnEnable()
        {
            // Unity calls OnEnable before Start, so on the first enable the helper does not exist
            // yet and is skipped; Init then adds it already enabled.
            if (!initialised) return;
            switch (RemoteDesktopType)
            {
                case FMRemoteDesktopType.DesktopCapture:
                    fmRemoteDesktopCapture.enabled = true;
                    break;
                case FMRemoteDesktopType.DesktopControl:
                    fmRemoteDesktopControl.enabled = true;
                    break;
            }
        }

        void OnDisable()
        {
            // Mirrors the manager's disabled state onto the helper so its Update stops too; before
            // Init there is nothing to disable.
            if (!initialised) return;
            switch (RemoteDesktopType)
            {
                case FMRemoteDesktopType.DesktopCapture:
                    fmRemoteDesktopCapture.enabled = false;
                    break;
                case FMRemoteDesktopType.DesktopControl:
                    fmRemoteDesktopControl.enabled = false;
                    break;
            }
        }
    }

}
