/*
 * Shows a list of line segments as a mesh with no vertices or triangles of its own. A
 * ContourRenderer, built lazily in Begin from the segment endpoints, draws the segments in the
 * slice, ghost, normal and pick passes. The point count is both the size of the pick-id block
 * reserved from AppSettings and the one value this type adds to the saved model. Render calls
 * Begin on first use or when needsUpload is set.
 */
using System.Collections.Generic;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FGeometryLines)]
internal sealed class GeometryLines : Mesh, IModelProvider
{
    private int pointCount;
    private List<PointPair> lines;
    private ContourRenderer renderer;

    /// <summary>
    /// Reserves lines.Count pick ids before the body runs; Begin later replaces the point count
    /// with the renderer's triangle count, but the block already reserved keeps its size.
    /// </summary>
    public GeometryLines(List<PointPair> lines, SKColor color)
      : base(AppSettings.ReserveNextId(lines.Count), color)
    {
        SetLines(lines);
        SetVertices(new Vector3[0]);
        SetTriangles(new Triangle2[0]);
        Style = new GumballFlags(true, false, false, false);
        Style.SnapAngle = true;
        Style.Locked = false;
        SetPointCount(lines.Count);
    }
    protected int GetPointCount()
    {
        return pointCount;
    }
    protected void SetPointCount(int count)
    {
        pointCount = count;
    }
    public List<PointPair> GetLines()
    {
        return lines;
    }
    public void SetLines(List<PointPair> value)
    {
        lines = value;
    }
    public short PropertyCount => 1;
    /// <summary>
    /// Writes the depth marker and then the point count, and ReadModel reads them back in that same
    /// order, so the two methods must change together.
    /// </summary>
    public void LoadModel(IValueSetter setter)
    {
        if (!SerializationHelper.SkipBaseData)
        {
            base.LoadModel(setter);
        }
        SerializationHelper.ApplyDepth(setter, PropertyCount);
        setter.Assign(GetPointCount());
    }
    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.SkipBaseData)
        {
            base.ReadModel(reader);
        }
        SerializationHelper.CaptureDepth(reader);
        SetPointCount(reader.ReadInt());
    }
    public GeometryLines CopyLineStrip()
    {
        return (GeometryLines)CloneInternal();
    }
    protected override Mesh CloneInternal()
    {
        GeometryLines copy = (GeometryLines)base.CloneInternal();
        // The copy drops the shared renderer so that its first Render builds its own. It also gets
        // a fresh id block, so its picks fall outside the original's range.
        copy.renderer = null;
        copy.SetBaseIndex(AppSettings.ReserveNextId(GetPointCount()));
        return copy;
    }
    public override bool ContainsIndex(uint index)
    {
        if (index < GetBaseIndex())
        {
            return false;
        }
        // The long cast keeps base plus count from wrapping past the uint range: with base 100 and
        // count 4, indexes 100 to 103 match and 104 does not.
        return (long)index < (long)GetBaseIndex() + GetPointCount();
    }
    public override int CountTriangles()
    {
        return GetPointCount();
    }
    public override void Begin()
    {
        if (renderer == null)
        {
            renderer = new ContourRenderer(ResourceStrings.GetString(1582530487));
        }
        // Each segment becomes two consecutive points, start then end, so two segments give four
        // points.
        renderer.SetVertices(GetLines().SelectMany(line => new[] { line.Start, line.End }).ToArray());
        SetPointCount(renderer.TriangleCount());
        needsUpload = false;
    }
    public override void Render(SliceHeader? header = default, GlTexture texture = null)
    {
        if (renderer == null || needsUpload)
        {
            Begin();
        }
        if (AppSettings.isSliceActive)
        {
            Graphics2.GetSliceShader().Apply(GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(GetColor()), 1f, 0f);
            renderer.Render();
        }
        // With ghosting on and a transform pending, the lines are drawn twice: at the combined
        // transform in the highlight or own color, then gray at the active transform.
        if (AppSettings.ViewOptions.ShowGhost && pendingTransform != Matrix4.None2 && !AppSettings.IsSliceUpdating)
        {
            Graphics2.GetLineShader().Apply(GetCombinedTransform(), IsHighlighted() ? BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().SelectionColor) : BitmapHelpers.ToNormalizedColor(GetColor()), false);
            renderer.Render();
            Graphics2.GetLineShader().Apply(GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(SKColors.Gray), false);
            renderer.Render();
        }
        else
        {
            Graphics2.GetLineShader().Apply(GetActiveTransform(false), IsHighlighted() ? BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().SelectionColor) : BitmapHelpers.ToNormalizedColor(GetColor()), true);
            renderer.Render();
        }
        Graphics2.ResetShaders();
    }
    public override void RenderPicks()
    {
        Graphics2.GetDrawContext().BeginPick(GetActiveTransform(false), PickKind.Lines, GetBaseIndex(), false);
        renderer.Render();
        Graphics2.GetDrawContext().End();
    }
    public override void Suspend()
    {
        renderer?.Suspend();
        base.Suspend();
    }
}
