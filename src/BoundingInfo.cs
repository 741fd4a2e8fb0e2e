/*
 * Holds public, mutable data for one bounding calculation: a source matrix, sizes, scale and
 * offset, lists of points, values, indices and edges, and minimum, maximum and origin vectors.
 */
using FTreeListObjects;
using SkiaSharp;
using System.Collections.Generic;

internal sealed class BoundingInfo
{
    public Matrix42 Source;
    public float Width;
    public float Height;
    public float Depth;
    public float Scale;
    public float Offset;
    public int Index;
    public bool IsValid;
    public float Weight;
    public List<VertexRecord> Points;
    public List<float> Values;
    public List<int> Indices;
    public float Tolerance;
    public List<int> Edges;
    /// <summary>
    /// MinBounds starts at float.MaxValue and MaxBounds at float.MinValue, giving an inverted,
    /// empty box until real bounds are written.
    /// </summary>
    public Vector33 MinBounds = new Vector33(float.MaxValue, float.MaxValue,float.MaxValue);
    public Vector33 MaxBounds = new Vector33(float.MinValue, float.MinValue, float.MinValue);
    public Vector33 Origin = Vector33.Zero;
}
