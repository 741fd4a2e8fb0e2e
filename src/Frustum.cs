/// <summary>
/// A segment-shaped query volume from start to end, widened by thickness and tolerance, tested
/// against boxes and mesh triangles.
/// </summary>
internal sealed class Frustum : VisitorBase
{
    /// <summary>
    /// 线的厚度。
    /// </summary>
    private float thickness;

    /// <summary>
    /// 线的起点。
    /// </summary>
    private Vector3 start;

    /// <summary>
    /// 线的终点。
    /// </summary>
    private Vector3 end;

    /// <summary>
    /// 线的容差。
    /// </summary>
    private float tolerance;

    public Frustum(Vector3 start, Vector3 end, float thickness, float tolerance)
    {
        SetThickness(thickness);
        SetStart(start);
        SetTolerance(tolerance);
        SetEnd(end.Normalized());
    }

    /// <summary>
    /// 获取线的厚度。
    /// </summary>
    /// <returns>线的厚度。</returns>
    public float GetThickness()
    {
        return thickness;
    }

    /// <summary>
    /// 设置线的厚度。
    /// </summary>
    /// <param name="thickness">要设置的厚度。</param>
    public void SetThickness(float thickness)
    {
        this.thickness = thickness;
    }

    /// <summary>
    /// 获取线的起点。
    /// </summary>
    /// <returns>线的起点。</returns>
    public Vector3 GetStart()
    {
        return start;
    }

    /// <summary>
    /// 设置线的起点。
    /// </summary>
    /// <param name="start">要设置的起点。</param>
    public void SetStart(Vector3 start)
    {
        this.start = start;
    }

    /// <summary>
    /// 获取线的终点。
    /// </summary>
    /// <returns>线的终点。</returns>
    public Vector3 GetEnd()
    {
        return end;
    }

    /// <summary>
    /// 设置线的终点。
    /// </summary>
    /// <param name="end">要设置的终点。</param>
    public void SetEnd(Vector3 end)
    {
        this.end = end;
    }

    /// <summary>
    /// 获取线的容差。
    /// </summary>
    /// <returns>线的容差。</returns>
    public float GetTolerance()
    {
        return tolerance;
    }

    /// <summary>
    /// 设置线的容差。
    /// </summary>
    /// <param name="tolerance">要设置的容差。</param>
    public void SetTolerance(float tolerance)
    {
        this.tolerance = tolerance;
    }

    /// <summary>
    /// 克隆当前线对象。
    /// </summary>
    /// <returns>克隆的线对象。</returns>
    public Frustum Clone3()
    {
        return (Frustum)CloneCore();
    }

    /// <summary>
    /// Copies all four fields onto the base clone, so Clone3 returns a segment with the same
    /// geometry.
    /// </summary>
    protected new VisitorBase CloneCore()
    {
        Frustum clone = (Frustum)base.CloneCore();
        clone.SetThickness(GetThickness());
        clone.SetStart(GetStart());
        clone.SetTolerance(GetTolerance());
        clone.SetEnd(GetEnd());
        return clone;
    }

    /// <summary>
    /// Always reports false, whatever the point.
    /// </summary>
    public override bool Contains(Vector3 point)
    {
        return false;
    }

    /// <summary>
    /// Both thickness and tolerance go into the box test, so changing either changes which boxes
    /// count as hit.
    /// </summary>
    public override bool Intersects(BoundingBox2 c)
    {
        Vector3 start = GetStart();
        Vector3 end = GetEnd();
        return GeometryIntersection.SegmentIntersectsBounds(start, end, GetThickness(), GetTolerance(), c);
    }

    /// <summary>
    /// Returns false when the triangle meets the widened segment and true otherwise.
    /// </summary>
    public override bool IntersectsTriangle(Entity entity)
    {
        // The triangle is picked from the entity's mesh by its Index, and its three local corners
        // are read: OctreeNode.QueryShape moves the frustum into the mesh's space.
        Vector3[] points = { entity.Mesh.GetCornerPosition(entity.Index, 0), entity.Mesh.GetCornerPosition(entity.Index, 1), entity.Mesh.GetCornerPosition(entity.Index, 2) };
        if (GeometryIntersection.TriangleIntersectsCylinder(GetStart(), GetEnd(), GetThickness(), GetTolerance(), points[0], points[1], points[2]))
        {
            return false;
        }

        return true;
    }
}
