/// <summary>By-reference forms of the dot product (the geometry code passes its vectors by ref).</summary>
public partial struct Vector3
{
    public static float Dot(ref Vector3 a, ref Vector3 b) { return Dot(a, b); }

    public static float InnerProduct(ref Vector3 a, ref Vector3 b) { return Dot(a, b); }
}
