using System;
using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// The check the diagnose page runs on the one selected model: for each of its meshes it counts
/// the triangles, the separate shells (FindHoleIds) and the open edges (edges used by one
/// triangle only). The result callback gets failed = true when a mesh is open or the model has no
/// mesh, the report text as the result and its summary line as the message.
/// </summary>
internal sealed class SelectionJob : ComputeTask, IComputeJob, IDisposable
{
    private readonly RenderContext item;

    public SelectionJob(LogCallback log, CommandCallback callback, RenderContext item) : base(callback, log)
    {
        this.item = item;
    }

    protected override void DoWork()
    {
        if (item == null)
        {
            failedFlag = true;
            configuration?.Invoke(true, null, ResourceStrings2.NoSelectionTitle());
            return;
        }

        List<Mesh> meshes = item.GetMeshes();
        System.Text.StringBuilder report = new System.Text.StringBuilder();
        int openEdgesTotal = 0;
        for (int m = 0; m < meshes.Count; m++)
        {
            if (IsFailed())
            {
                configuration?.Invoke(true, null, null);
                return;
            }
            GetContext()?.Invoke(item.Name, m, meshes.Count, string.Empty);
            Mesh mesh = meshes[m];
            Triangle2[] triangles = mesh.GetTriangles();
            int shells = mesh.FindHoleIds(CreateFailedCheck()).Item2;
            int openEdges = CountOpenEdges(triangles);
            openEdgesTotal += openEdges;
            report.AppendLine(item.Name + " #" + (m + 1) + ": " + triangles.Length + " triangles, " + shells + " shells, " + openEdges + " open edges");
        }
        GetContext()?.Invoke(item.Name, meshes.Count, meshes.Count, string.Empty);

        failedFlag = meshes.Count == 0 || openEdgesTotal > 0;
        string summary = meshes.Count == 0
            ? item.Name + ": no mesh"
            : (openEdgesTotal == 0 ? item.Name + ": closed" : item.Name + ": " + openEdgesTotal + " open edges");
        runningFlag = false;
        configuration?.Invoke(failedFlag, report.ToString(), summary);
    }

    /// <summary>Edges (unordered vertex pairs) that belong to exactly one triangle.</summary>
    private static int CountOpenEdges(Triangle2[] triangles)
    {
        Dictionary<long, int> use = new Dictionary<long, int>();
        foreach (Triangle2 triangle in triangles)
        {
            for (int k = 0; k < 3; k++)
            {
                int a = triangle.VertexIndices[k];
                int b = triangle.VertexIndices[(k + 1) % 3];
                long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
                use.TryGetValue(key, out int n);
                use[key] = n + 1;
            }
        }
        int open = 0;
        foreach (int n in use.Values)
        {
            if (n == 1)
                open++;
        }
        return open;
    }
}
