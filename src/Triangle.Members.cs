using System;

/// <summary>
/// The mesh triangle's corners, normal, neighbours and snap flags under other names, each forwarding to
/// the member in Triangle.Properties.cs that does the same.
/// </summary>
public sealed partial class Triangle
{
    // Snap flags per corner (AutoSplit, HatchBuilder).
    public bool SnappedA { get => flagA; set => flagA = value; }
    public bool SnappedB { get => flagB; set => flagB = value; }
    public bool SnappedC { get => flagC; set => flagC = value; }
    public bool SnapA { get => flagA; set => flagA = value; }
    public bool SnapB { get => flagB; set => flagB = value; }
    public bool SnapC { get => flagC; set => flagC = value; }
    public Guid InstanceId { get => instanceId; set => instanceId = value; }

    public Vector3 GetVertexA() => GetVertexA2();
    public Vector3 GetVertexB() => GetVertexB2();
    public Vector3 GetA() => GetVertexA2();
    public Vector3 GetB() => GetVertexB2();
    public Vector3 GetC() => GetVertexC();
    public void SetA(Vector3 a) => SetVertexA2(a);
    public void SetB(Vector3 a) => SetVertexB2(a);
    public void SetC(Vector3 a) => SetVertexC2(a);
    /// <summary>The face normal (callers pass it as the normal of ClosestPointOnTriangleWithNormal).</summary>
    public Vector3 GetD() => GetCenter();
    public Vector3 GetNormal() => GetCenter();
    public void UpdateNormal() => RecomputeCenter();
    public Vector3 GetCentroid() => ComputeCentroid();
    public Guid GetId() => GetUniqueId();
    public Triangle Clone() => CloneTriangle();

    /// <summary>Recomputes the face normal (SignedDistanceGrid calls it before reading GetD).</summary>
    public void Refresh() => RecomputeCenter();

    // Neighbor faces across edges AB, BC, CA and the matching edge index in each neighbor
    // (ToString prints them in this order; Swap exchanges the AB and CA entries).
    public int NeighborA { get => firstIndex; set => firstIndex = value; }
    public int NeighborB { get => secondIndex; set => secondIndex = value; }
    public int NeighborC { get => thirdIndex; set => thirdIndex = value; }
    public int EdgeA { get => fourthIndex; set => fourthIndex = value; }
    public int EdgeB { get => fifthIndex; set => fifthIndex = value; }
    public int EdgeC { get => sixthIndex; set => sixthIndex = value; }
}
