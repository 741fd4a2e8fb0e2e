using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// Z-bleed correction of one model as an undo step (the RenderContext twin of PlacementCommand):
/// every vertex of the first mesh that belongs to a downward facing triangle is lifted by
/// |normal.Z| × correction, so a face pointing straight down gets the full correction and a
/// sloped one a part of it. With keepBottom, vertices at or below bottomHeight stay put.
/// Afterwards the mesh is moved back down so its lowest point lies where it was.
/// </summary>
internal sealed class AxisMeasurement : BindingBase, IControlHandle
{
    private readonly RenderContext model;
    private readonly float correction;
    private readonly bool keepBottom;
    private readonly float bottomHeight;
    private Vector3[] before;
    private Vector3[] after;

    public AxisMeasurement(RenderContext model, float correction, bool keepBottom, float bottomHeight)
    {
        this.model = model;
        this.correction = correction;
        this.keepBottom = keepBottom;
        this.bottomHeight = bottomHeight;
    }

    /// <summary>Applies the correction (computed once, the result is kept for redo).</summary>
    public void Start()
    {
        Mesh mesh = model.GetMeshList().FirstOrDefault();
        if (mesh == null)
            return;
        if (after == null)
        {
            before = (Vector3[])mesh.GetVertices().Clone();
            after = Compute(mesh);
        }
        SetVertices(mesh, after);
    }

    /// <summary>Restores the vertices the mesh had before.</summary>
    public void Stop()
    {
        Mesh mesh = model.GetMeshList().FirstOrDefault();
        if (mesh == null || before == null)
            return;
        SetVertices(mesh, before);
    }

    public void Pause() => Start();

    public string Title() => model.Name + ": Z-bleed " + correction.ToString("0.###");

    private Vector3[] Compute(Mesh mesh)
    {
        Vector3[] local = mesh.GetVertices();
        Triangle2[] triangles = mesh.GetTriangles();
        Vector3[] world = new Vector3[local.Length];
        for (int i = 0; i < local.Length; i++)
            world[i] = mesh.GetTransformedVertex(i);

        // The lowest (most downward) face normal Z at each vertex, in world space.
        float[] lowestNormal = Enumerable.Repeat(0f, local.Length).ToArray();
        foreach (Triangle2 triangle in triangles)
        {
            Vector3 a = world[triangle.VertexIndices[0]];
            Vector3 normal = Vector3.Cross(world[triangle.VertexIndices[1]] - a, world[triangle.VertexIndices[2]] - a).Normalized();
            for (int k = 0; k < 3; k++)
            {
                int v = triangle.VertexIndices[k];
                if (normal.Z < lowestNormal[v])
                    lowestNormal[v] = normal.Z;
            }
        }

        float floor = world.Length > 0 ? world.Min(v => v.Z) : 0f;
        Vector3[] moved = new Vector3[world.Length];
        for (int i = 0; i < world.Length; i++)
        {
            moved[i] = world[i];
            if (keepBottom && world[i].Z <= bottomHeight)
                continue;
            if (lowestNormal[i] < 0f)
                moved[i] = world[i] + new Vector3(0f, 0f, Math.Abs(lowestNormal[i]) * correction);
        }
        float lowest = moved.Length > 0 ? moved.Min(v => v.Z) : floor;
        float shift = floor - lowest;
        Vector3[] result = new Vector3[moved.Length];
        for (int i = 0; i < moved.Length; i++)
            result[i] = mesh.InverseTransformVertex(moved[i] + new Vector3(0f, 0f, shift));
        return result;
    }

    private void SetVertices(Mesh mesh, Vector3[] vertices)
    {
        mesh.SetVertices((Vector3[])vertices.Clone());
        mesh.RecomputeNormals();
        mesh.RecalculateBounds();
        AppSettings.UndoStack.UpdateGeometry(model);
        AppSettings.UndoStack.UpdateBounds(model);
        AppSettings.UndoStack.UpdateCollisions(model);
    }
}
