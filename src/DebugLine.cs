/// <summary>
/// A debug segment: making one puts it into DebugDraw's line batch, drawn over the scene until
/// the batch is cleared. The width is kept for the caller; the batch draws all lines alike.
/// </summary>
internal sealed class DebugLine
{
    public Vector33 From;

    public Vector33 To;

    /// <summary>Line width in pixels.</summary>
    public float Width = 1f;

    public DebugLine(Vector33 from, Vector33 to)
    {
        From = from;
        To = to;
        DebugDraw.AddSegment(from, to);
    }
}
