/*
 * Describes one leg of a path as serializable data: duration or speed, delays, start and end
 * position with Bezier tangents, rotation, scale, their interpolation modes and timed events.
 * Distance measures the leg's travel length, from which a speed-based duration can be derived.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValdeVan
{
    [System.Serializable]
    public class Segment
    {

        public bool isNotCollapsedInInspector = false;

        public float TimeToTake;
        public float Speed;
        public float StartDelay;
        public float EndDelay;

        /// <summary>
        /// Number of steps handed to LengthOfBezier when measuring a Bezier leg; Linear legs do not
        /// use it.
        /// </summary>
        public int CalculationSteps = 100;

        public bool UseSpeed = false;
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public Vector3 StartTangentPosition;
        public Vector3 EndTangentPosition;
        public Quaternion StartRotation;
        public Quaternion EndRotation;
        public Vector3 StartScale;
        public Vector3 EndScale;
        public PositionInterpolation positionInterpolation;
        public TypeOfInterpolation rotationInterpolation;
        public TypeOfInterpolation scaleInterpolation;
        public AnimationCurve RotationCurve;
        public AnimationCurve ScaleCurve;

        public bool OrientateToPath = false;
        public Vector3 RotOffset;

        public bool EventsEnabled = false;
        public List<LerpEvent> Events = new List<LerpEvent>();

        public bool EndBroken = false;
        public bool EndTangentBroken = false;

        public int StartPointID;
        public int EndPointID;
        public int StartTangentID;
        public int EndTangentID;

        /// <summary>
        /// Returns distance of travel in units. Included for more advanced development.
        /// </summary>
        /// <returns>Distance of travel in units.</returns>
        public float Distance()
        {
            switch(positionInterpolation)
            {
                case PositionInterpolation.Linear:
                    // Straight-line length; for example, from (0,0,0) to (3,4,0) it returns 5.
                    return Mathf.Abs((EndPosition - StartPosition).magnitude);
                case PositionInterpolation.Bezier:
                    return LerpHelperClass.LengthOfBezier(StartPosition, EndPosition, StartTangentPosition, EndTangentPosition, CalculationSteps);
            }
            // Any other mode, such as None, measures as 0, so a duration of Distance() divided by
            // Speed comes out as 0.
            return 0;
        }

    }
}
