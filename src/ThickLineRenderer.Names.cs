using System.Collections.Generic;

/// <summary>The names callers use for the triangle set (jpk the count, jpl the triangles).</summary>
public sealed partial class ThickLineRenderer
{
    public int GetTriangleCount() => GetTriangles().Count;
}
