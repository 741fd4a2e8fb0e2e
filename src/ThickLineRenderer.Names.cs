using System.Collections.Generic;

/// <summary>The names callers use for the triangle set (GetTriangleCount the count, GetTriangles the triangles).</summary>
public sealed partial class ThickLineRenderer
{
    public int GetTriangleCount() => GetTriangles().Count;
}
