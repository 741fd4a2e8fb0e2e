/*
 * A mesh edge value made of two vertex indices and the ids of the triangles on its two sides,
 * where -1 marks a side with no triangle. Bind fills the cached direction, normal and endpoint
 * positions from a MeshModel and a point array. Length and direction are then derived from those
 * stored endpoints. Because this is a struct, Bind updates the value it is called on and returns
 * it, so callers should keep the returned value.
 */
using System;

public struct HalfEdge : IEquatable<HalfEdge>
{
    public int StartIndex;

    public int EndIndex;

    public int LeftNeighbor;

    public int RightNeighbor;

    public Vector33 StartPoint;

    public Vector33 EndPoint;

    public Vector33 Normal;

    public Vector33 Direction;

    public HalfEdge(int startIndex, int endIndex, int leftNeighbor, int rightNeighbor)
    {
        StartIndex = startIndex;
        EndIndex = endIndex;
        LeftNeighbor = leftNeighbor;
        RightNeighbor = rightNeighbor;
        StartPoint = Vector33.Zero;
        EndPoint = Vector33.Zero;
        Normal = Vector33.Zero;
        Direction = Vector33.Zero;
    }

    /// <summary>
    /// Column becomes StartIndex and Row becomes EndIndex; the endpoints, vectors and neighbour ids
    /// are copied over unchanged.
    /// </summary>
    public HalfEdge(GridPosition position)
    {
        StartIndex = position.Column;
        EndIndex = position.Row;
        StartPoint = position.GetPrimary();
        EndPoint = position.GetSecondary();
        Normal = position.NormalVector;
        Direction = position.DirectionVector;
        LeftNeighbor = position.LeftId;
        RightNeighbor = position.RightId;
    }

    /// <summary>
    /// When one neighbour id is -1, Direction is the other triangle's normal; otherwise it is the
    /// normalised sum of both normals. Normal is that direction passed through the model's
    /// TransformNormal.
    /// </summary>
    public HalfEdge Bind(MeshModel model, Vector33[] points, Vector33[] normals)
    {
        if (LeftNeighbor == -1 && RightNeighbor != -1)
        {
            Direction = model.GetTriangles()[RightNeighbor].Normal;
        }
        else if (LeftNeighbor != -1 && RightNeighbor == -1)
        {
            Direction = model.GetTriangles()[LeftNeighbor].Normal;
        }
        else
        {
            Direction = (model.GetTriangles()[LeftNeighbor].Normal + model.GetTriangles()[RightNeighbor].Normal).Normalized();
        }

        Normal = model.TransformNormal(Direction);
        StartPoint = points[StartIndex];
        EndPoint = points[EndIndex];
        return this;
    }

    public Vector33 GetEdgeVector()
    {
        return EndPoint - StartPoint;
    }

    public float GetLength()
    {
        return GetEdgeVector().Length();
    }

    public Vector33 GetDirection()
    {
        return GetEdgeVector().Normalized();
    }

    /// <summary>
    /// Swaps the indices and endpoint positions but leaves LeftNeighbor and RightNeighbor as they
    /// are.
    /// </summary>
    public void Swap()
    {
        Vector33 vector = StartPoint;
        int index = StartIndex;
        StartIndex = EndIndex;
        StartPoint = EndPoint;
        EndIndex = index;
        EndPoint = vector;
    }

    /// <summary>
    /// Compares neighbour ids and endpoint positions only, ignoring indices, Normal and Direction,
    /// so a swapped copy of an edge with distinct endpoints is not equal.
    /// </summary>
    public bool Equals(HalfEdge other)
    {
        if (other.LeftNeighbor != LeftNeighbor)
        {
            return false;
        }

        if (other.RightNeighbor != RightNeighbor)
        {
            return false;
        }

        if (other.StartPoint == StartPoint)
        {
            return other.EndPoint == EndPoint;
        }

        return false;
    }
}
