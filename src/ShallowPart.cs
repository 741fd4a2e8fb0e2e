/// <summary>
/// A quad of a shallow (nearly flat) wall run: bottom start, bottom end, top end, top start.
/// Drawn as two triangles (P1 P2 P4, P2 P3 P4).
/// </summary>
public sealed class ShallowPart
{
    public Vector3 A;
    public Vector3 B;
    public Vector3 C;
    public Vector3 D;

    public ShallowPart(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        A = a;
        B = b;
        C = c;
        D = d;
    }

    public Vector3 P1 => A;

    public Vector3 P2 => B;

    public Vector3 P3 => C;

    public Vector3 P4 => D;
}
