/// <summary>
/// Mutable value holding three float coordinates, stored exactly as passed to the constructor.
/// </summary>
public struct Coordinate3
{
    public float Y;
    public float X;
    public float Z;

    public Coordinate3(float x, float y, float z)
    {
        Y = y;
        X = x;
        Z = z;
    }
}
