/// <summary>
/// A point of a 2D outline (mm).
/// </summary>
public struct DSVertex
{
    public float X;
    public float Y;

    public DSVertex(float x, float y)
    {
        X = x;
        Y = y;
    }
}
