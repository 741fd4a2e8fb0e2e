using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Caller names of the ray-hit entity's members (AutoSplit.cs), in the order they are declared
/// there (VertexA = tgy ... IsDegenerate = thn). OctreeNode stores the local hit point with thi
/// (SetNormal) and the world hit point with thk (SetCenter); GetPoint/GetHitPoint return the
/// world hit point.
/// </summary>
public partial struct Entity
{
    [UnscopedRef] public ref Vector3 tgy => ref VertexA;

    [UnscopedRef] public ref Vector3 tgz => ref VertexB;

    public int tha { readonly get => Index; set => Index = value; }

    public int FaceIndex { readonly get => Index; set => Index = value; }

    public Mesh thb { readonly get => Mesh; set => Mesh = value; }

    public readonly float thf() => GetDistance();

    public void thg(float a) => SetDistance(a);

    public readonly Vector3 thh() => GetNormal();

    public void thi(Vector3 a) => SetNormal(a);

    public readonly Vector3 thj() => GetCenter();

    public void thk(Vector3 a) => SetCenter(a);

    public float thm(Ray a) => IntersectRay(a);

    public bool thn() => IsDegenerate();

    public readonly Vector3 GetPoint() => GetCenter();

    public readonly Vector3 GetHitPoint() => GetCenter();
}
