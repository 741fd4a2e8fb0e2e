using System.Collections.Generic;

/// <summary>
/// Path of a basic support for the hover preview: from the contact point out along the surface
/// normal by the tip length, then straight down to the plate level of the origin.
/// </summary>
internal static class SupportPath
{
    /// <summary>Length of the tip beam along the normal, in mm.</summary>
    public const float TipLength = 2f;

    /// <summary>
    /// Points in drawing order: contact point, tip end, foot. A tip end at or below the plate
    /// gives only the contact point and the foot under it.
    /// </summary>
    public static List<Vector3> Build(Vector3 origin, Vector3 point, Vector3 normal)
    {
        List<Vector3> path = new List<Vector3>();
        path.Add(point);
        float length = (float)System.Math.Sqrt(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z);
        float nx = 0f, ny = 0f, nz = -1f;
        if (length > 1e-6f)
        {
            nx = normal.X / length;
            ny = normal.Y / length;
            nz = normal.Z / length;
        }
        Vector3 tipEnd = new Vector3(point.X + nx * TipLength, point.Y + ny * TipLength, point.Z + nz * TipLength);
        if (tipEnd.Z > origin.Z)
        {
            path.Add(tipEnd);
            path.Add(new Vector3(tipEnd.X, tipEnd.Y, origin.Z));
        }
        else
        {
            path.Add(new Vector3(point.X, point.Y, origin.Z));
        }
        return path;
    }
}
