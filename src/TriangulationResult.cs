using System;
using System.Collections.Generic;

/// <summary>
/// Result of triangulating a polygon with holes: the merged outline and the triangles as index
/// triples into it. The LongVector triangulator (PolygonTriangulator) fills OutlineVectors/VectorTriangles, the LongPoint
/// one fills Points/Triangles.
/// </summary>
internal sealed class TriangulationResult
{
    /// <summary>Outline points (holes bridged in), LongVector form.</summary>
    public LongVector[] OutlineVectors;
    /// <summary>Triangles as indices into <see cref="OutlineVectors"/>.</summary>
    public List<VoxelIndex> VectorTriangles = new List<VoxelIndex>();
    /// <summary>Outline points, LongPoint form.</summary>
    public LongPoint[] Points;
    /// <summary>Triangles as indices into <see cref="Points"/>.</summary>
    public List<RgbTriple> Triangles = new List<RgbTriple>();

    private RgbTriple[] triangleArray;

    /// <summary>The triangles (<see cref="Triangles"/>) as an array, rebuilt when the list changed size.</summary>
    public RgbTriple[] TriangleArray
    {
        get
        {
            if (triangleArray == null || triangleArray.Length != Triangles.Count)
            {
                triangleArray = Triangles.ToArray();
            }
            return triangleArray;
        }
    }
}
