using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// Background job of the hole page: builds one LayerGrid (box, corners, closedness) for each
/// connected piece of the part's first mesh that the mode picks around the clicked piece. The
/// finished callback gets the list of grids, or the cancelled flag when the job was stopped.
/// </summary>
internal sealed class HoleDetectionJob : ContextBase, IProgressReporter, IDisposable
{
    private readonly HoleDetectionMode mode;
    private readonly ObjectGroup part;
    private readonly Vector33[] vertices;
    private readonly float distance;
    private readonly int selectedHoleId;
    private readonly int[] triangleHoleIds;
    private readonly int holeCount;
    private readonly int holeId;

    /// <param name="holeId">The piece to look at; -1 takes the selected piece.</param>
    public HoleDetectionJob(LogCallback log, MessageCallback finished, HoleDetectionMode mode, ObjectGroup part, Vector33[] vertices, float distance, int selectedHoleId, int[] triangleHoleIds, int holeCount, int holeId)
        : base(finished, log)
    {
        this.mode = mode;
        this.part = part;
        this.vertices = vertices;
        this.distance = distance;
        this.selectedHoleId = selectedHoleId;
        this.triangleHoleIds = triangleHoleIds;
        this.holeCount = holeCount;
        this.holeId = holeId;
    }

    protected override void Execute()
    {
        int target = holeId != -1 ? holeId : selectedHoleId;
        MeshModel mesh = part?.GetMeshes().FirstOrDefault();
        if (mesh == null || vertices == null || triangleHoleIds == null || target < 0 || target >= holeCount)
        {
            isRunning = false;
            Context(false, new List<LayerGrid>(), null);
            return;
        }
        Triangle2[] triangles = mesh.GetTriangles();

        // One grid per piece, grown over the piece's faces.
        LayerGrid[] grids = new LayerGrid[holeCount];
        List<int>[] faces = new List<int>[holeCount];
        for (int i = 0; i < triangleHoleIds.Length && i < triangles.Length; i++)
        {
            int id = triangleHoleIds[i];
            if (id < 0 || id >= holeCount)
                continue;
            if (grids[id] == null)
            {
                grids[id] = new LayerGrid(id);
                faces[id] = new List<int>();
            }
            faces[id].Add(i);
            for (int k = 0; k < 3; k++)
            {
                Vector33 v = vertices[triangles[i].VertexIndices[k]];
                grids[id].MinCorner = Vector33.Min(grids[id].MinCorner, v);
                grids[id].MaxCorner = Vector33.Max(grids[id].MaxCorner, v);
            }
        }
        if (grids[target] == null)
        {
            isRunning = false;
            Context(false, new List<LayerGrid>(), null);
            return;
        }

        List<int> picked = new List<int>();
        for (int id = 0; id < holeCount; id++)
        {
            if (grids[id] == null)
                continue;
            bool take = mode == HoleDetectionMode.All
                || id == target
                || (mode == HoleDetectionMode.Nearby && AreNear(grids[id], grids[target], distance));
            if (take)
                picked.Add(id);
        }

        List<LayerGrid> result = new List<LayerGrid>();
        int done = 0;
        foreach (int id in picked)
        {
            if (HasFailed())
            {
                Context(true, null, null);
                return;
            }
            LayerGrid grid = grids[id];
            Finish(grid, faces[id], triangles);
            result.Add(grid);
            done++;
            __nebbec013976c680a33b3696c()?.Invoke(LocalizedStrings.LocalizedText2032496387(), done, picked.Count, string.Empty);
        }
        isRunning = false;
        Context(amfo, result, null);
    }

    /// <summary>Boxes that overlap once the first is grown by the distance on every side.</summary>
    private static bool AreNear(LayerGrid a, LayerGrid b, float distance)
    {
        return a.MinCorner.X - distance <= b.MaxCorner.X && a.MaxCorner.X + distance >= b.MinCorner.X
            && a.MinCorner.Y - distance <= b.MaxCorner.Y && a.MaxCorner.Y + distance >= b.MinCorner.Y
            && a.MinCorner.Z - distance <= b.MaxCorner.Z && a.MaxCorner.Z + distance >= b.MinCorner.Z;
    }

    /// <summary>
    /// Sets the box corners (0-3 the bottom face, 4-7 the top face, in the same order), the
    /// contour box, the face count and whether the faces close up (every edge used twice).
    /// </summary>
    private static void Finish(LayerGrid grid, List<int> faces, Triangle2[] triangles)
    {
        Vector33 min = grid.MinCorner;
        Vector33 max = grid.MaxCorner;
        grid.Corners[0] = new Vector33(min.X, min.Y, min.Z);
        grid.Corners[1] = new Vector33(max.X, min.Y, min.Z);
        grid.Corners[2] = new Vector33(max.X, max.Y, min.Z);
        grid.Corners[3] = new Vector33(min.X, max.Y, min.Z);
        grid.Corners[4] = new Vector33(min.X, min.Y, max.Z);
        grid.Corners[5] = new Vector33(max.X, min.Y, max.Z);
        grid.Corners[6] = new Vector33(max.X, max.Y, max.Z);
        grid.Corners[7] = new Vector33(min.X, max.Y, max.Z);
        grid.Contour = new BoundingBox2(min, max);
        grid.SampleCount = faces.Count;
        grid.IsSolid = faces.Count > 0;

        Dictionary<long, int> edgeUse = new Dictionary<long, int>();
        foreach (int face in faces)
        {
            for (int k = 0; k < 3; k++)
            {
                int a = triangles[face].VertexIndices[k];
                int b = triangles[face].VertexIndices[(k + 1) % 3];
                long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
                edgeUse.TryGetValue(key, out int used);
                edgeUse[key] = used + 1;
            }
        }
        grid.IsClosed = edgeUse.Count > 0 && edgeUse.Values.All(n => n == 2);
    }
}
