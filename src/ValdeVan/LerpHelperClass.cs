/*
 * Provides the shared maths for ValdeVan lerps. SetPercentage reshapes a 0–1 progress value with
 * an easing curve. The other methods evaluate a cubic Bezier, its unit tangent, and an approximate
 * arc length built from sampled points.
 */
using UnityEngine;

namespace ValdeVan
{
    public class LerpHelperClass
    {
        /// <summary>
        /// Scales progress 0..1 to an angle of 0..π/2 for the sine and cosine curves.
        /// </summary>
        static float HalfPi = Mathf.PI / 2.0f;

        /// <summary>
        /// Worked examples at T = 0.25: SmoothStep gives 0.15625, SmootherStep gives about 0.1035,
        /// sinLerp gives about 0.383, and cosLerp gives about 0.076. The Lerp case, a custom curve
        /// that is null, and any enum value not matched all return T unchanged.
        /// </summary>
        public static float SetPercentage(float T, TypeOfInterpolation Type, AnimationCurve Curve)
        {
            if (float.IsNaN(T))
            {   //Happens when using an animation curve and dividing by two seperate times.
                T = 0;
            }

            switch (Type)
            {
                case TypeOfInterpolation.SmoothStep:
                    T = T * T * (3f - 2f * T);
                    break;
                case TypeOfInterpolation.SmootherStep:
                    T = T * T * T * (T * (6f * T - 15f) + 10f);
                    break;
                case TypeOfInterpolation.sinLerp:
                    //sinerp declaration etc.
                    T = Mathf.Sin(T * HalfPi);
                    break;
                case TypeOfInterpolation.cosLerp:
                    //coserp declaration etc.
                    T = 1f - Mathf.Cos(T * HalfPi);
                    break;
                case TypeOfInterpolation.CustomCurveDriven:
                    if (Curve != null)
                    {
                        T = Curve.Evaluate(T);
                    }
                    else
                    {
                        Debug.LogError("ERROR while lerping.  TyepOfInterpolation set to CustomCurveDriven but no curve has been set.  Consider using one of the presets or setting the curve to something.");
                    }
                    break;
                case TypeOfInterpolation.Lerp:
                    //Linear Lerp
                    break;
            }

            return T;
        }

        /// <summary>
        /// Adds up the straight-line distances between stepCount evenly spaced points on the curve.
        /// For example, stepCount 5 gives step 0.25, five samples, and four chords. A stepCount of
        /// 0 or 1 uses the direct distance from s to e, and the step computed above is unused.
        /// </summary>
        public static float LengthOfBezier(Vector3 s, Vector3 e, Vector3 st, Vector3 et, int stepCount)
        {
            Vector3[] points = new Vector3[stepCount];
            double step = 1f / (stepCount - 1);
            float TotalLength = 0.0f;

            if (stepCount != 0 && stepCount != 1)
            {
                for (int t = 0; t < stepCount; t++)
                {
                    points[t] = Bezier3(s, e, st, et, (float)(step * t));

                    if (t > 0)
                    {
                        TotalLength += Mathf.Abs((points[t] - points[t - 1]).magnitude);
                    }
                }
            }
            else //if our setup is wrong just approximate between the start end end points.
            {
                TotalLength = Mathf.Abs((e - s).magnitude);
            }

            return TotalLength;
        }

        /// <summary>
        /// Uses the expanded polynomial with control order s, st, et, e: it returns s at t = 0 and
        /// e at t = 1. Only t values above 1 are clamped.
        /// </summary>
        public static Vector3 Bezier3(Vector3 s, Vector3 e, Vector3 st, Vector3 et, float t)
        {
            if (t > 1.0f)
            {
                t = 1.0f;
            }

            return (-s + 3 * (st - et) + e) * t * t * t + (3 * (s + et) - 6 * st) * t * t + 3 * (st - s) * t + s;
        }

        /// <summary>
        /// Takes the points in curve order, so the Bezier3 equivalent is (s, st, et, e). This is
        /// the normalized derivative of that curve.
        /// </summary>
        public static Vector3 Bezier3Tangent(Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3, float t)
        {
            return (-3 * P0 * ((1 - t) * (1 - t)) + P1 * (3 * ((1 - t) * (1 - t)) - 6 * (1 - t) * t) + P2 * (6 * (1 - t) * t - 3 * (t * t)) + 3 * P3 * (t * t)).normalized;
        }
    }
}
