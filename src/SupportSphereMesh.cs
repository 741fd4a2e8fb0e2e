using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// Sphere mesh of a support node: a UV sphere of the given diameter around the centre. The unit
/// sphere is built once and shared (EnsureUnitSphere builds it ahead of parallel work).
/// </summary>
[CriticalFeature(FCore.io.FTypes.FSphere)]
internal sealed class SupportSphereMesh : Mesh
{
    private const int Rings = 8;
    private const int Segments = 16;
    private static readonly object templateLock = new object();
    private static List<Vector3> unitVertices;
    private static List<int[]> unitFaces;

    /// <summary>The mesh a project file's reader makes before it reads the mesh in (GeometryBinaryReader.ReadList).</summary>
    public SupportSphereMesh()
    {
    }

    public SupportSphereMesh(float diameter, Vector3 center, SKColor color, bool optionA = false, bool optionB = false)
        : base(AppSettings.ReserveNextId(Rings * Segments * 2), color)
    {
        EnsureUnitSphere();
        float radius = System.Math.Max(diameter, 0.001f) / 2f;
        SupportMeshBuilder builder = new SupportMeshBuilder();
        foreach (Vector3 v in unitVertices)
        {
            builder.Add(center.X + v.X * radius, center.Y + v.Y * radius, center.Z + v.Z * radius);
        }
        foreach (int[] face in unitFaces)
        {
            builder.Face(face[0], face[1], face[2]);
        }
        builder.ApplyTo(this);
    }

    /// <summary>Builds the shared unit sphere if it is not built yet.</summary>
    public static void EnsureUnitSphere()
    {
        lock (templateLock)
        {
            if (unitVertices != null)
            {
                return;
            }
            List<Vector3> vertices = new List<Vector3>();
            List<int[]> faces = new List<int[]>();
            vertices.Add(new Vector3(0f, 0f, 1f));
            for (int r = 1; r < Rings; r++)
            {
                double polar = System.Math.PI * r / Rings;
                for (int s = 0; s < Segments; s++)
                {
                    double azimuth = 2 * System.Math.PI * s / Segments;
                    vertices.Add(new Vector3((float)(System.Math.Sin(polar) * System.Math.Cos(azimuth)), (float)(System.Math.Sin(polar) * System.Math.Sin(azimuth)), (float)System.Math.Cos(polar)));
                }
            }
            vertices.Add(new Vector3(0f, 0f, -1f));
            int bottom = vertices.Count - 1;
            for (int s = 0; s < Segments; s++)
            {
                int next = (s + 1) % Segments;
                faces.Add(new[] { 0, 1 + s, 1 + next });
                int last = 1 + (Rings - 2) * Segments;
                faces.Add(new[] { bottom, last + next, last + s });
            }
            for (int r = 0; r < Rings - 2; r++)
            {
                int upper = 1 + r * Segments;
                int lower = upper + Segments;
                for (int s = 0; s < Segments; s++)
                {
                    int next = (s + 1) % Segments;
                    faces.Add(new[] { upper + s, lower + s, lower + next });
                    faces.Add(new[] { upper + s, lower + next, upper + next });
                }
            }
            unitFaces = faces;
            unitVertices = vertices;
        }
    }

    /// <summary>Scales the sphere by sx, sy, sz about the pivot.</summary>
    public void ScaleAbout(float sx, float sy, float sz, Vector3 pivot)
    {
        SupportMeshBuilder.Scale(this, sx, sy, sz, pivot);
    }
}
