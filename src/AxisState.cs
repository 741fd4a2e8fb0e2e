/// <summary>
/// Static fields hold shared axis points, zoom, rotation and the active mode and tool matrices,
/// with one saved slot for those matrices; instance methods map an integer fraction onto a unit
/// direction.
/// </summary>
internal sealed class AxisState
{
    public static Vector33 PointA;
    public static Vector33 PointB;
    public static Vector33 Origin;
    public static Vector33 Offset;
    public static Vector33 Length;
    public static float Rotation;
    public static float ZoomX = 1.0f;
    public static float ZoomY = 1.0f;
    public static Matrix42 ActiveMode = Matrix42.Identity;
    public static Matrix42 ActiveTool = Matrix42.Identity;
    private static Matrix42 savedMode = Matrix42.Identity;
    private static Matrix42 savedTool = Matrix42.Identity;
    public static void ComputeOffset()
    {
        Offset = PointA - Origin;
        // Length receives the unit direction of Offset, not a scalar distance.
        Length = Offset.Normalized();
    }
    public static void SaveAndReset()
    {
        // Only one saved pair exists, so a second call before RestoreSaved overwrites it.
        savedMode = ActiveMode;
        savedTool = ActiveTool;
        ActiveMode = Matrix42.Identity;
        ActiveTool = Matrix42.Identity;
    }
    public static void RestoreSaved()
    {
        ActiveMode = savedMode;
        ActiveTool = savedTool;
    }
    public Vector22 GetPointOnCircle(int x, int y)
    {
        // x/y is mapped from 0..1 onto -1..1 and y set to 1-|x| before normalizing: x=1, y=4 gives
        // (-0.5, 0.5), about (-0.707, 0.707). GetPointOnRing computes the same value.
        var v = new Vector22(x / (float)y * 2 - 1f, 0);
        if (v.x < 0)
        {
            v.y = v.x + 1;
        }
        else
            v.y = 1 - v.x;
        return v.Normalized();
    }
    public Vector22 GetPointOnRing(int x, int y)
    {
        var v = new Vector22(x / (float)y * 2 - 1f, 0);
        if (v.x < 0)
        {
            v.y = v.x + 1;
        }
        else
            v.y = 1 - v.x;
        return v.Normalized();
    }
}
