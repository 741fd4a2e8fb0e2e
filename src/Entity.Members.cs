using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Names callers use for the ray-hit entity's box corners, triangle index, mesh and hit point.
/// OctreeNode stores the local hit point with SetNormal and the world hit point with SetCenter;
/// GetPoint/GetHitPoint return the world hit point.
/// </summary>
public partial struct Entity
{
    [UnscopedRef] public ref Vector3 BoxMax => ref VertexA;

    [UnscopedRef] public ref Vector3 BoxMin => ref VertexB;

    public int TriangleIndex { readonly get => Index; set => Index = value; }

    public int FaceIndex { readonly get => Index; set => Index = value; }

    public Mesh HitMesh { readonly get => Mesh; set => Mesh = value; }

    public readonly Vector3 GetPoint() => GetCenter();

    public readonly Vector3 GetHitPoint() => GetCenter();
}
