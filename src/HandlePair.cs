using FCore.fcode;
using FCore.fmath;


/// <summary>
///     Represents a structure that maintains data about a grabbed vertex.
/// </summary>
sealed class HandlePair
{
    public double weight;
    public LongVector origin;
    public LongVector leftHandle;
    public LongVector rightHandle;

    /// <summary>
    ///     Constructor method. Fills structure with data regarding grabbed vertex.
    /// </summary>
    /// <param name="p_shape">The shape whose first point and handles are offset.</param>
    /// <param name="p_clickPositionOrigin">Point of origin.</param>
    /// <param name="p_zoomFactor">The weight to keep.</param>
    public HandlePair(PathShape p_shape, LongVector p_clickPositionOrigin, double p_zoomFactor)
    {
        weight = p_zoomFactor;
        origin = p_clickPositionOrigin;
        // Offset from the shape's first point to the click, and both handles are shifted by it.
        // For example, click (10,5) and first point (4,1) give (6,4), which is added to each
        // control point.
        var l_transformedCenter = p_clickPositionOrigin - p_shape.Points[0];
        LongVector.Add(ref p_shape.LeftControl, ref l_transformedCenter, out leftHandle);
        LongVector.Add(ref p_shape.RightControl, ref l_transformedCenter, out rightHandle);
    }
}
