/// <summary>The corners and sides of the box.</summary>
internal sealed partial class BoxShape
{
    /// <summary>The box a project file's reader makes before it reads the box in (ResourceReader.ReadComponents).</summary>
    public BoxShape()
    {
    }

    /// <summary>
    /// Sets the eight corners of the box between lower and upper (0-3 the bottom, 4-7 the top, each
    /// counter-clockwise from the lower corner seen from above) and the twelve triangles of Faces,
    /// then computes the face normals.
    /// </summary>
    private void BuildCorners(Vector33 lower, Vector33 upper)
    {
        Vector33[] corners = new Vector33[8]
        {
            new Vector33(lower.X, lower.Y, lower.Z),
            new Vector33(upper.X, lower.Y, lower.Z),
            new Vector33(upper.X, upper.Y, lower.Z),
            new Vector33(lower.X, upper.Y, lower.Z),
            new Vector33(lower.X, lower.Y, upper.Z),
            new Vector33(upper.X, lower.Y, upper.Z),
            new Vector33(upper.X, upper.Y, upper.Z),
            new Vector33(lower.X, upper.Y, upper.Z),
        };
        SetVertices(corners);
        SetTriangles(new Triangle2[Faces.Length]);
        ResetTriangleIndices();
        for (int i = 0; i < Faces.Length; i++)
        {
            GetTriangles()[i].Indices = new IntTriple(Faces[i].X, Faces[i].Y, Faces[i].Z);
        }
        RecalcTriangleNormals();
    }
}
