using System.Collections.Generic;

/// <summary>The number of triangles in the set (GetTriangles holds them).</summary>
public sealed partial class ThickLineRenderer
{
    public int GetTriangleCount() => GetTriangles().Count;
}
