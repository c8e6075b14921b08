using UnityEngine;

namespace uWindowCapture
{
    public class UwcRayCastExample : MonoBehaviour
    {
        [SerializeField]
        private Transform from;
        [SerializeField]
        private Transform to;

        [SerializeField]
        private LayerMask layerMask;

        [SerializeField]
        private Vector2 windowCoord;
        [SerializeField]
        private Vector2 desktopCoord;

        // Update is called once per frame
        void Update()
        {
            // Calculate distance and direction from the 'from' tranasform to the 'to'.
            var segment = to.position - from.position;
            // If from and to coincide, direction is the zero vector and distance is 0.
            var direction = segment.normalized;
            var distance = segment.magnitude;

            // Cast ray.
            var result = UwcWindowTexture.RayCast(from.position, direction, distance, layerMask);

            if (result.hit)
            {
                // Ray hits UwcWindowTexture.

                // Display with Debug.DrawLine.
                Debug.DrawLine(from.position, to.position, Color.red);
                // The green ray marks the surface normal at the hit point.
                Debug.DrawRay(result.position, result.normal, Color.green);

                // Normalized coords relative to a target window. It ranges from 0 to 1.
                windowCoord = result.windowCoord;

                // Normalized coords relative to the desktop. It ranges from 0 to 1.
                desktopCoord = result.desktopCoord;
            }
            else
            {
                Debug.DrawLine(from.position, to.position, Color.yellow);

                // -1 lies outside the 0 to 1 range of a real hit, so it marks "no hit" in the
                // inspector.
                windowCoord = new Vector2(-1, -1);
                desktopCoord = new Vector2(-1, -1);
            }
        }
    }
}
