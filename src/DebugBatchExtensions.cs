using SkiaSharp;

/// <summary>
/// The names DebugDrawing uses for its point batch (ColorMesh) and line batch (ColoredLineBuffer),
/// the same batches DebugDraw keeps under their own names.
/// </summary>
internal static class DebugBatchExtensions
{
    public static void AddPoint(this ColorMesh batch, Vector3 position, SKColor color) => batch.Add(position, color);

    /// <summary>Empties the point batch.</summary>
    public static void ClearPoints(this ColorMesh batch) => batch.Clear();

    public static void DrawPoints(this ColorMesh batch, Matrix4 transform, Vector4 tint, float size) => batch.Draw(transform, tint, size);

    /// <summary>Adds the line in its own colour (width and arrow head are not drawn by the batch).</summary>
    public static void AddLine(this ColoredLineBuffer batch, ArrowLine line) => batch.AddSegment(line.Start, line.End, line.ColorD);

    public static void AddLine(this ColoredLineBuffer batch, Vector3 start, Vector3 end) => batch.AddSegment(start, end);

    /// <summary>Empties the line batch.</summary>
    public static void ClearLines(this ColoredLineBuffer batch) => batch.Reset();

    public static void DrawLines(this ColoredLineBuffer batch, Matrix4 transform, Vector4 color, float lineWidth) => batch.Draw(transform, color, lineWidth);

    /// <summary>Releases the batch's GL buffers (End).</summary>
    public static void Suspend(this ProcessTaskBase batch) => batch.End();
}
