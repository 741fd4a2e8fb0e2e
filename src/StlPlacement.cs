/// <summary>
/// Message sent when the pointer hits a model triangle: the model, the hit point, the
/// triangle's centre, index and unit normal. Tools use it to place supports, orient to a face or
/// align models.
/// </summary>
public class StlPlacement : IModelItem
{
    public StlPlacement(RenderContext model, Vector3 hitPoint, Vector3 center, int faceIndex, Triangle triangle)
    {
        Mesh = model;
        position = hitPoint;
        this.center = center;
        triangleIndex = faceIndex;
        this.triangle = triangle;
        offset = ComputeNormal(triangle);
    }

    /// <summary>The model that was hit.</summary>
    public RenderContext Mesh;

    /// <summary>The hit point.</summary>
    public Vector3 position;

    /// <summary>Centre of the hit triangle.</summary>
    public Vector3 center;

    /// <summary>Unit normal of the hit triangle (right-hand winding of its corners).</summary>
    public Vector3 offset;

    /// <summary>Index of the hit triangle.</summary>
    public int triangleIndex;

    /// <summary>The hit triangle.</summary>
    public Triangle triangle;

    private static Vector3 ComputeNormal(Triangle t)
    {
        if (t == null)
        {
            return new Vector3(0f, 0f, 1f);
        }
        Vector3 a = t.GetVertexA2();
        Vector3 b = t.GetVertexB2();
        Vector3 c = t.GetVertexC();
        float ux = b.X - a.X, uy = b.Y - a.Y, uz = b.Z - a.Z;
        float vx = c.X - a.X, vy = c.Y - a.Y, vz = c.Z - a.Z;
        float nx = uy * vz - uz * vy;
        float ny = uz * vx - ux * vz;
        float nz = ux * vy - uy * vx;
        float length = (float)System.Math.Sqrt(nx * nx + ny * ny + nz * nz);
        return length == 0f ? new Vector3(0f, 0f, 1f) : new Vector3(nx / length, ny / length, nz / length);
    }
}
