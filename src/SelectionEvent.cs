/// <summary>
/// A pick on a curves, matrix or bitmap part: screen position, modifier flags, the part (Group),
/// the picked id (TargetId) and the pick ray.
/// </summary>
public sealed class SelectionEvent : ObjectBase, IModelItem
{
    public readonly int X;
    public readonly int Y;
    public readonly int Flags;
    public readonly InverseRay Ray;

    /// <summary>The picked part.</summary>
    public readonly ObjectGroup Group;

    /// <summary>The picked id (segment or triangle).</summary>
    public readonly uint TargetId;

    public SelectionEvent(int x, int y, int flags, ObjectGroup group, uint targetId, InverseRay ray)
    {
        X = x;
        Y = y;
        Flags = flags;
        Group = group;
        TargetId = targetId;
        Ray = ray;
    }
}
