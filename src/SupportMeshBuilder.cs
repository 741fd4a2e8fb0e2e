using System.Collections.Generic;

/// <summary>
/// Small triangle-list builder for the support node sphere (SupportSphereMesh):
/// collects vertices and outward-facing triangles with their face normals.
/// </summary>
internal sealed class SupportMeshBuilder
{
    public readonly List<Vector3> Vertices = new List<Vector3>();
    public readonly List<Triangle2> Triangles = new List<Triangle2>();

    public int Add(float x, float y, float z)
    {
        Vertices.Add(new Vector3(x, y, z));
        return Vertices.Count - 1;
    }

    /// <summary>Adds the triangle a, b, c (counter-clockwise seen from outside).</summary>
    public void Face(int a, int b, int c)
    {
        Vector3 pa = Vertices[a], pb = Vertices[b], pc = Vertices[c];
        float ux = pb.X - pa.X, uy = pb.Y - pa.Y, uz = pb.Z - pa.Z;
        float vx = pc.X - pa.X, vy = pc.Y - pa.Y, vz = pc.Z - pa.Z;
        float nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
        float length = (float)System.Math.Sqrt(nx * nx + ny * ny + nz * nz);
        if (length > 0f)
        {
            nx /= length;
            ny /= length;
            nz /= length;
        }
        Triangles.Add(new Triangle2(a, b, c, new Vector3(nx, ny, nz)));
    }

    /// <summary>Writes the geometry into the mesh and refreshes its bounds.</summary>
    public void ApplyTo(Mesh mesh)
    {
        mesh.SetVertices(Vertices.ToArray());
        mesh.SetTriangles(Triangles.ToArray());
        mesh.RecalculateBounds();
    }

    /// <summary>Scales the mesh's vertices by sx, sy, sz about the pivot.</summary>
    public static void Scale(Mesh mesh, float sx, float sy, float sz, Vector3 pivot)
    {
        Vector3[] vertices = mesh.GetVertices();
        if (vertices == null)
        {
            return;
        }
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 v = vertices[i];
            vertices[i] = new Vector3(pivot.X + (v.X - pivot.X) * sx, pivot.Y + (v.Y - pivot.Y) * sy, pivot.Z + (v.Z - pivot.Z) * sz);
        }
        mesh.SetVertices(vertices);
        mesh.RecalculateBounds();
    }
}
