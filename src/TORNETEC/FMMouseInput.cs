using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TORNETEC
{
    /// <summary>
    /// Simple class to detect mouse down, hold and up events
    /// </summary>
    public class FMMouseInput : MonoBehaviour
    {
        /// <summary>
        /// Invoked with 1 on mouse down, 3 while held, 2 on mouse up and 0 when released.
        /// </summary>
        public UnityEventInt OnInputGetKeyEvent = new UnityEventInt();

        /// <summary>
        /// Choose the mouse index if needed
        /// </summary>
        [Range(0,2)]
        public int MouseIndex = 0;

        /// <summary>
        /// store the last readings
        /// </summary>
        private int eventInt;

        /// <summary>
        /// [Optional] Simulate a mouse down/up event
        /// </summary>
        public bool SimulateClick = false;
        private bool isSimulating = false;

        void Update()
        {
            int mouseAction = 0;

            // When down and up occur in the same frame, only down (1) is reported.
            if (Input.GetMouseButtonDown(MouseIndex))
            {
                mouseAction = 1;
            }
            else if (Input.GetMouseButtonUp(MouseIndex))
            {
                mouseAction = 2;
            }
            else if (Input.GetMouseButton(MouseIndex))
            {
                mouseAction = 3;
            }

            CheckSimulation();

            // Events are sent only when the state changes, except the held state (3), which is
            // sent every frame. After an up event (2), the next idle frame sends 0 once.
            if (eventInt != mouseAction || mouseAction == 3)
            {
                eventInt = mouseAction;
                OnInputGetKeyEvent.Invoke(eventInt);
            }
        }

        void ResetSimulation()
        {
            isSimulating = false;
            SimulateClick = false;
        }

        void CheckSimulation()
        {
            if (isSimulating) { return; }
            if (SimulateClick)
            {
                SimulateClick = false;
                // The coroutine invokes the event directly and does not touch eventInt. Real input
                // in the same frames is still reported alongside it.
                StartCoroutine(SimulateClickCOR());
                return;
            }
        }
        IEnumerator SimulateClickCOR()
        {
            // Set before the first yield so that CheckSimulation ignores further requests until
            // the sequence ends.
            isSimulating = true;

            // Each step waits one frame, so the simulated down, hold and up arrive on three
            // consecutive frames.
            yield return null;
            OnInputGetKeyEvent.Invoke(1);

            yield return null;
            OnInputGetKeyEvent.Invoke(3);

            yield return null;
            OnInputGetKeyEvent.Invoke(2);

            isSimulating = false;
        }

        void OnDisable()
        {
            eventInt = 0;
            // Stopping coroutines mid-sequence can leave a simulated down without its up.
            // ResetSimulation then clears the busy flag so the next click can start.
            StopAllCoroutines();
            ResetSimulation();
        }
    }
}
