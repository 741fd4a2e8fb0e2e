/// <summary>
/// Static pointer and tool state: positions, the offset and direction from an anchor, zoom factors
/// and two tool matrices. SaveTools stores both tools and resets them to None2 until RestoreTools
/// puts them back.
/// </summary>
internal sealed class InputState
{
    #region Properties
    public static Vector3 CurrentPosition;
    public static Vector3 PreviousPosition;

    public static Vector3 AnchorPosition;
    public static Vector3 PositionDelta;
    public static Vector3 MoveDirection;
    public static float ZoomScale, ZoomX = 1, ZoomY = 1;
    public static Matrix4 PrimaryTool = Matrix4.None2, SecondaryTool = Matrix4.None2;
    private static Matrix4 savedPrimaryTool = Matrix4.None2, savedSecondaryTool = Matrix4.None2;
    #endregion

    #region Methods
    public static void UpdateMoveDelta()
    {
        // Call this after CurrentPosition and AnchorPosition are updated; both results are stale
        // until then.
        PositionDelta = CurrentPosition - AnchorPosition;
        MoveDirection = PositionDelta.Normalized();
    }

    public static void SaveTools()
    {
        savedPrimaryTool = PrimaryTool;
        savedSecondaryTool = SecondaryTool;
        PrimaryTool = Matrix4.None2;
        SecondaryTool = Matrix4.None2;
    }

    public static void RestoreTools()
    {
        PrimaryTool = savedPrimaryTool;
        SecondaryTool = savedSecondaryTool;
    }

    public Vector2 ComputePointForIndex(int index, int count)
    {
        // Maps index to an x from -1 to 1, sets y = 1 - |x|, then normalizes. Example: index 1 of
        // 4 gives x = -0.5 and y = 0.5, which normalizes to about (-0.707, 0.707).
        Vector2 point = new Vector2(index / (float)count * 2 - 1, 0);
        if (point.X < 0)
            point.Y = point.X + 1;
        else
            point.Y = 1 - point.X;
        return point.Normalized();
    }

    /// <summary>
    /// Same computation as ComputePointForIndex.
    /// </summary>
    public Vector2 ComputePointForIndexAlt(int index, int count)
    {
        Vector2 point = new Vector2(index / (float)count * 2 - 1, 0);
        if (point.X < 0)
            point.Y = point.X + 1;
        else
            point.Y = 1 - point.X;
        return point.Normalized();
    }
    #endregion
}
