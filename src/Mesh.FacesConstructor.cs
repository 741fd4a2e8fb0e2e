using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

public partial class Mesh
{
    /// <summary>
    /// A new mesh of the given colour made of the faces (world positions; shared corners are
    /// joined), with its triangles linked and bounds computed.
    /// </summary>
    public Mesh(SKColor color, List<Triangle6> faces) : this(color)
    {
        SetVertices(new Vector3[0]);
        SetTriangles(new Triangle2[0]);
        AddFaces(faces.Select(face => new Triangle(face.VertexA, face.VertexB, face.VertexC)).ToList());
        ClearAdjacency();
        LinkTriangles();
        RecalculateBounds();
    }
}
