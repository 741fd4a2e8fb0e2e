using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// Background job of the hole page: builds one LayerGrid (box, corners, and in Mode the best-fit
/// transform from the selected piece onto it) for each connected piece of the part's first mesh
/// that the orientation optimizer's rules take: never the selected piece; the clicked piece,
/// forced (IsClosed); without one, each piece whose weight is within distance percent of the
/// selected piece's. The mode is the optimizer's angle set. The finished callback gets the list
/// of grids, or the cancelled flag when the job was stopped.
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
        // The best fit of the orientation optimizer: each face's normal, weighted by its area,
        // fills the grids that are compared; a piece's weight is the sum of its faces'.
        Vector33[] normals = triangles.Select(t => t.Normal).ToArray();
        float[] weights = triangles.Select((t, i) => t.ComputeSolidAngle(vertices, normals[i])).ToArray();
        float[] pieceWeights = new float[holeCount];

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
            pieceWeights[id] += weights[i];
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
            bool take = id != selectedHoleId && (holeId != -1 ? id == holeId
                : Math.Abs((pieceWeights[id] - pieceWeights[selectedHoleId]) / pieceWeights[selectedHoleId]) * 100f < distance);
            if (take)
                picked.Add(id);
        }

        // The optimizer's angle set.
        List<float> angles = OrientationOptimizer.GetAngles((AngleSet)mode);
        LayerGrid source = grids[selectedHoleId];
        source.Accumulate(10, triangleHoleIds, normals, weights, 5f);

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
            grid.IsClosed = holeId != -1;
            Fit(source, grid, triangleHoleIds, normals, weights, angles);
            result.Add(grid);
            done++;
            GetContext()?.Invoke(LocalizedStrings.LocalizedText2032496387(), done, picked.Count, string.Empty);
        }
        isRunning = false;
        Context(StopRequested, result, null);
    }

    /// <summary>
    /// Turns the faces about Z by each angle of the set and keeps the angle whose grid differs least
    /// from the selected piece's (the first on ties). Mode moves the selected piece onto this one:
    /// its box centre to the origin, back by that angle, onto this piece's box centre.
    /// </summary>
    private static void Fit(LayerGrid source, LayerGrid grid, int[] ids, Vector33[] normals, float[] weights, List<float> angles)
    {
        Vector33[] turned = new Vector33[normals.Length];
        float best = float.MaxValue, bestAngle = 0f;
        foreach (float angle in angles)
        {
            Matrix42 rotation = Matrix42.CreateRotationZ(angle * MathUtil.Deg2Rad);
            for (int k = 0; k < normals.Length; k++)
                turned[k] = Vector33.Rotate(normals[k], rotation);
            grid.Accumulate(10, ids, turned, weights, 5f);
            float distance = 0f;
            for (int r = 0; r < 10; r++)
                for (int g = 0; g < 10; g++)
                    for (int b = 0; b < 10; b++)
                        distance += Math.Abs(grid.Energies[r, g, b] - source.Energies[r, g, b]);
            if (distance < best)
            {
                best = distance;
                bestAngle = angle;
            }
        }
        grid.Mode = Matrix42.CreateTranslation((source.MinCorner + source.MaxCorner) * -0.5f) * Matrix42.CreateRotationZ(-bestAngle * MathUtil.Deg2Rad) * Matrix42.CreateTranslation((grid.MinCorner + grid.MaxCorner) * 0.5f);
    }

    /// <summary>
    /// Sets the box corners (0-3 the bottom face, 4-7 the top face, in the same order), the
    /// contour box and the face count; IsSolid marks the grid taken into the result.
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
    }
}
