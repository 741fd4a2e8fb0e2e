using System;
using SkiaSharp;

/// <summary>
/// A face as a loose Triangle6 (the hole filler works on those), built as CreateFace builds a
/// Triangle: world corners, grey, the given id and the face index as its layer, the neighbour
/// indices first and the vertex indices after them.
/// </summary>
public partial class Mesh
{
    public Triangle6 CreateTriangle(int i, Guid guid)
    {
        Vector3[] corners = GetTriangleCorners(i);
        Triangle6 triangle = new Triangle6(corners[0], corners[1], corners[2], SKColors.Gray, guid, i);
        triangle.FirstIndex = GetTriangles()[i].NeighborIndices[0];
        triangle.SecondIndex = GetTriangles()[i].NeighborIndices[1];
        triangle.ThirdIndex = GetTriangles()[i].NeighborIndices[2];
        triangle.FourthIndex = GetTriangles()[i].VertexIndices[0];
        triangle.FifthIndex = GetTriangles()[i].VertexIndices[1];
        triangle.SixthIndex = GetTriangles()[i].VertexIndices[2];
        return triangle;
    }
}
