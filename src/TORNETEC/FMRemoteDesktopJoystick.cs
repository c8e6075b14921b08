using UnityEngine;
using System.Collections;

namespace TORNETEC {
    /// <summary>
    /// Casts a ray from this object's forward axis into the desktop viewer, draws it as a line, and
    /// turns the inspector click flags into remote mouse clicks.
    /// </summary>
    public class FMRemoteDesktopJoystick : MonoBehaviour
    {
        LineRenderer line; //the line LineRenderer component

        [HideInInspector]
        public Material material;
        [Range(0.001f, 1.0f)]
        public float LineWidth = 0.005f;
        public Color LineColor = Color.white;
        public float RaycastDistance = 1.0f;

        public FMRemoteDesktopManager TargetRemoteDesktopManager;
        FMRemoteDesktopViewer lastClickedFMRemoteDesktopViewer;
        public FMRemoteDesktopViewer GetLastClickedFMRemoteDesktopViewer { get { return lastClickedFMRemoteDesktopViewer; } }

        public bool SimulateLeftMouseButtonClick = false;
        public bool SimulateRightMouseButtonClick = false;
        public bool SimulateMiddleMouseButtonClick = false;
        bool isSimulating = false;

        void Reset()
        {
            // Builds the line material when the component is first added in the editor, so it
            // exists before play.
            if (material == null) material = new Material(Shader.Find("Unlit/Color"));
        }

        void Awake()
        {
            // Covers instances added at runtime, where Reset never runs.
            if (material == null) material = new Material(Shader.Find("Unlit/Color"));
        }

        private FMRemoteDesktopControl.FMRemoteDesktopControlComponent targetRemoteDesktopControl
        {
            get
            {
                // Returns null until a manager is assigned; callers below must handle that.
                if (TargetRemoteDesktopManager == null) return null;
                // This stays null unless the manager was set to DesktopControl and its Start has
                // already run.
                return TargetRemoteDesktopManager.GetFMRemoteDesktopControl();
            }
        }

        void ResetSimulation()
        {
            isSimulating = false;
            SimulateLeftMouseButtonClick = false;
            SimulateRightMouseButtonClick = false;
            SimulateMiddleMouseButtonClick = false;
        }

        /// <summary>
        /// Sends one click as a sequence of events, each a frame apart: 1, then 3, then 2. The
        /// event codes are passed through unchanged, and the same order must be kept so the remote
        /// side sees a complete click.
        /// </summary>
        IEnumerator SimulateClickCOR(int inputMouseButton)
        {
            isSimulating = true;
            // Waits one frame before the first event so the ray position from this frame's Update
            // is used.
            yield return null;
            targetRemoteDesktopControl.SetRemoteMouseEvent(inputMouseButton, 1);
            yield return null;
            targetRemoteDesktopControl.SetRemoteMouseEvent(inputMouseButton, 3);
            yield return null;
            targetRemoteDesktopControl.SetRemoteMouseEvent(inputMouseButton, 2);
            // This is only reached if the coroutine finishes; OnDisable clears the flag if it is
            // stopped partway.
            isSimulating = false;
        }

        void CheckSimulation()
        {
            // Only one simulated click runs at a time; flags set meanwhile, or while there is no
            // initialised control to click with, stay set and are handled once it is free.
            if (isSimulating || targetRemoteDesktopControl == null) return;

            // Handles at most one button per frame, in the order left, right, middle.
            if (SimulateLeftMouseButtonClick)
            {
                SimulateLeftMouseButtonClick = false;
                StartCoroutine(SimulateClickCOR(0)); // 0:left, 1:right, 2:middle
                return;
            }
            if (SimulateRightMouseButtonClick)
            {
                SimulateRightMouseButtonClick = false;
                StartCoroutine(SimulateClickCOR(1)); // 0:left, 1:right, 2:middle
                return;
            }
            if (SimulateMiddleMouseButtonClick)
            {
                SimulateMiddleMouseButtonClick = false;
                StartCoroutine(SimulateClickCOR(2)); // 0:left, 1:right, 2:middle
                return;
            }
        }

        void OnDisable()
        {
            // Stopping coroutines midway leaves isSimulating set, so the reset below is required
            // or no further clicks would start.
            StopAllCoroutines();
            ResetSimulation();
        }

        void Update()
        {

            // The ray runs before the click check so a new simulated click starts from the current
            // aim.
            RaycastWithJoystick();
            CheckSimulation();
        }

        public void RaycastWithJoystick()
        {
            // The line is set up lazily on first use, so LineColor and LineWidth changed after
            // that are not applied.
            if (line == null)
            {
                line = gameObject.GetComponent<LineRenderer>();
                if (line == null) line = gameObject.AddComponent<LineRenderer>();

                line.positionCount = 2;          //2 points needed for the line
                line.material = material;
                material.color = LineColor;
                line.startWidth = LineWidth;
                line.endWidth = 0.0f;
            }

            if (targetRemoteDesktopControl != null)
            {
                Ray _offsetRay = new Ray(transform.position, transform.forward);
                Vector3 hitPos = targetRemoteDesktopControl.RaycastWithJoystick(_offsetRay, RaycastDistance);
                // A left click whose ray lands on a viewer has made that viewer the control's last clicked one; the joystick keeps it.
                if (hitPos != Vector3.zero && targetRemoteDesktopControl.GetMouseButtonDown(0)
                    && Physics.Raycast(_offsetRay, out RaycastHit hit, RaycastDistance) && hit.collider.GetComponent<FMRemoteDesktopViewer>() != null)
                    lastClickedFMRemoteDesktopViewer = targetRemoteDesktopControl.GetLastClickedDesktopViewer;
                // A zero vector from the control's raycast is treated as a miss, so a real hit at
                // the world origin would draw as a miss.
                line.SetPosition(0, this.transform.position); //set the line's origin

                //if hit nothing, set the end of the ray to the farest
                line.SetPosition(1, (hitPos == new Vector3(0.0f, 0.0f, 0.0f)) ? transform.position + _offsetRay.direction * RaycastDistance : hitPos);
            }
        }

        /// <summary>
        /// These are meant to be bound to input events. Without an initialised DesktopControl
        /// manager they do nothing.
        /// </summary>
        public void Action_TriggerRayWithMouseLeft(int inputEventID)
        {
            if (targetRemoteDesktopControl != null) targetRemoteDesktopControl.SetRemoteMouseEvent(0, inputEventID);
        }

        public void Action_TriggerRayWithMouseRight(int inputEventID)
        {
            if (targetRemoteDesktopControl != null) targetRemoteDesktopControl.SetRemoteMouseEvent(1, inputEventID);
        }

        public void Action_TriggerRayWithMouseMiddle(int inputEventID)
        {
            if (targetRemoteDesktopControl != null) targetRemoteDesktopControl.SetRemoteMouseEvent(2, inputEventID);
        }

    }

}
