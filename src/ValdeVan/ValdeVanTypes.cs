/*
 * Declares zero-based enums for interpolation, flicker and lerp settings; the first member of
 * each, such as None, Lerp or StartDelay, is its default value.
 */
namespace ValdeVan
{
    public enum FlickerType
    {
        /// <summary>
        /// Bit 0 is set when the first part is a curve and bit 1 when the second is, so
        /// CurveAndCurve is 1 | 2 = 3.
        /// </summary>
        ConstantAndConstant = 0,
        CurveAndConstant = 1,
        ConstantAndCurve = 2,
        CurveAndCurve = 3,
    }

    public enum LerpState
    {
        StartDelay = 0,
        ActuallyLerping = 1,
        EndDelay = 2,
        Rewinding = 3,
        ClosingLoop = 4,
    }

    public enum PositionInterpolation
    {
        None = 0,
        Linear = 1,
        Bezier = 2,
    }

    public enum TypeOfInterpolation
    {
        Lerp = 0,
        SmoothStep = 1,
        SmootherStep = 2,
        sinLerp = 3,
        cosLerp = 4,
        CustomCurveDriven = 5,
    }

    public enum TypeToLerp
    {
        None = 0,
        Bool = 1,
        Integer = 2,
        Single = 3,
        Double = 4,
        Vector2 = 5,
        Vector3 = 6,
        Vector4 = 7,
        Quaternion = 8,
        Colour = 9,
        Texture = 10,
        Curve = 11,
    }
}
