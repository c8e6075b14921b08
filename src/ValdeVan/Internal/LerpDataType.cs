/*
 * Serializable settings holders: colours and sizes for drawing lines, points and tangents, paired
 * start and end values with the result callbacks that LerpV reads, and the flicker settings that
 * LerpV applies as noise.
 */
using System;
using UnityEngine;

namespace ValdeVan.Internal
{
    /// <summary>
    /// Drawing colours for lines, start, end and tangent points, joined and hovered points, plus
    /// point sizes; being public and serializable, these defaults can be changed per instance.
    /// </summary>
    [Serializable]
    public class TransformPointColours
    {
        public Color LineColour = Color.cyan;
        public Color StartTangentLineColour = Color.red;
        public Color EndTangentLineColour = Color.green;
        public Color StartPointColour = new Color(.75f, 0, 0, 1);
        public Color EndPointColour = new Color(0, .75f, 0, 1);
        public Color StartTangentPointColour = new Color(.45f, 0, 0, .95f);
        public Color EndTangentPointColour = new Color(0, .45f, 0, .95f);
        public Color JoinedPointColour = Color.blue;
        public Color HoveredOverPointColour = Color.yellow;
        public float PointSize = .05f;
        public float TangentPointSizeDifference = .5f;
    }

    /// <summary>
    /// One start/end pair per type, plus a callback that LerpV calls with each frame's value; bool
    /// and texture only ever receive the start or end value, and LerpV.Reset swaps in a new
    /// instance, dropping all callbacks.
    /// </summary>
    [Serializable]
    public class Lerpdata
    {
        public bool startBool = false;
        public bool endBool = false;
        public int startInt = 0;
        public int endInt = 0;
        public float startFloat = 0;
        public float endFloat = 0;
        public double startDouble = 0;
        public double endDouble = 0;
        public Vector2 startVector2 = new Vector2(0, 0);
        public Vector2 endVector2 = new Vector2(0, 0);
        public Vector3 startVector3 = new Vector3(0, 0, 0);
        public Vector3 endVector3 = new Vector3(0, 0, 0);
        public Vector4 startVector4 = new Vector4(0, 0, 0, 0);
        public Vector4 endVector4 = new Vector4(0, 0, 0, 0);
        public Quaternion startQuaternion = new Quaternion(0, 0, 0, 0);
        public Quaternion endQuaternion = new Quaternion(0, 0, 0, 0);
        public Color startColour = new Color(0, 0, 0, 0);
        public Color endColour = new Color(0, 0, 0, 0);
        public Texture startTexture = null;
        public Texture endTexture = null;
        /// <summary>
        /// Curves are blended only when both have the same key count, and LerpV.Distance reads
        /// their first and last keys.
        /// </summary>
        public AnimationCurve startCurve = new AnimationCurve();
        public AnimationCurve endCurve = new AnimationCurve();

        public Action<bool> returnBool;
        public Action<int> returnInt;
        public Action<float> returnFloat;
        public Action<double> returnDouble;
        public Action<Vector2> returnVector2;
        public Action<Vector3> returnVector3;
        public Action<Vector4> returnVector4;
        public Action<Quaternion> returnQuaternion;
        public Action<Color> returnColour;
        public Action<Texture> returnTexture;
        public Action<AnimationCurve> returnCurve;
    }

    /// <summary>
    /// Noise bounds for LerpV: MinNumber and MaxNumber, unless TypeOfFlicker swaps one or both for
    /// MinCurve or MaxCurve, which are then evaluated and so need to be set; the two flags switch
    /// noise on for each direction.
    /// </summary>
    [Serializable]
    public class Flickerdata
    {
        public FlickerType TypeOfFlicker;
        public float MinNumber = 0;
        public float MaxNumber = 0;
        public AnimationCurve MinCurve;
        public AnimationCurve MaxCurve;
        public bool FlickerOnNormal = false;
        public bool FlickerOnRewind = false;
    }
}
