/// <summary>
/// Mutable float triple; the constructor sets X, Y and Z from their parameters.
/// </summary>
public struct Point3F
{
    public Point3F(float x, float y, float z)
    {
        this.Y = y;
        this.X = x;
        this.Z = z;
    }

    public float Y;

    public float X;

    public float Z;
}
