using System;

/// <summary>
/// Caller names of the mesh triangle's members (Triangle.2.cs), each forwarding to the member
/// that does the same.
/// </summary>
public sealed partial class Triangle
{
    // Snap flags per corner (AutoSplit, HatchBuilder).
    public bool alfr { get => flagA; set => flagA = value; }
    public bool alfs { get => flagB; set => flagB = value; }
    public bool alft { get => flagC; set => flagC = value; }
    public bool SnapA { get => flagA; set => flagA = value; }
    public bool SnapB { get => flagB; set => flagB = value; }
    public bool SnapC { get => flagC; set => flagC = value; }
    public Guid alfu { get => instanceId; set => instanceId = value; }


    public Vector3 alfx() => GetVertexA2();
    public void alfy(Vector3 a) => SetVertexA2(a);
    public Vector3 alfz() => GetVertexB2();
    public void alga(Vector3 a) => SetVertexB2(a);
    public Vector3 algb() => GetVertexC();
    public void algc(Vector3 a) => SetVertexC2(a);
    public Vector3 algd() => GetCenter();
    public Guid algj() => GetUniqueId();
    public int algp() => GetIndex();
    public void algz(Vector3 a) => Translate(a);
    public bool alhg(Vector3 a, float d) => IsNear(a, d);
    public Vector3 alhh(Vector3 a, Vector3 d, float o) => FindFarVertex(a, d, o);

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
