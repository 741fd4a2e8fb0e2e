using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.objects;
using FCore.pelleria;
using ZalvaRa;

/// <summary>
/// Nests parts by their real footprint instead of their boxes. Each part's outline seen from
/// above is drawn into a grid (cells of at least 0.5 mm), grown by the margin, and tried at every
/// rotation; parts go largest first to the free place nearest the chosen origin (centre or a
/// corner of the nest area). Parts are then turned about Z, moved there and put on the floor.
/// </summary>
internal sealed class IrregularNestingLayout : BackgroundJob
{
    private readonly NestingSettings settings;
    private readonly List<ObjectGroup> parts;
    private readonly float margin;
    private readonly float minX, maxX, minY, maxY;

    public IrregularNestingLayout(LogCallback log, ExportContext2 context, NestingSettings settings)
        : base(context, log)
    {
        this.settings = settings;
        parts = settings.selectedParts ?? new List<ObjectGroup>();
        margin = Math.Max(0f, settings.Margin);
        // The first nest area gives the plate; Min and Max need at least one point.
        minX = settings.NestAreas[0].Min(t => t.X);
        maxX = settings.NestAreas[0].Max(t => t.X);
        minY = settings.NestAreas[0].Min(t => t.Y);
        maxY = settings.NestAreas[0].Max(t => t.Y);
    }

    protected override void Execute()
    {
        List<ObjectGroup> toPlace = parts.Where(part => part.GetAlignment() == DisplayLayer.Single && part.IsShown && part.GetMeshes().Count > 0).ToList();
        float cell = Math.Max(0.5f, Math.Max(maxX - minX, maxY - minY) / 400f);
        int width = Math.Max(1, (int)Math.Ceiling((maxX - minX) / cell));
        int height = Math.Max(1, (int)Math.Ceiling((maxY - minY) / cell));
        bool[,] plate = new bool[width, height];
        int marginCells = (int)Math.Ceiling(margin / cell);
        List<float> angles = GetAngles();
        List<(int x, int y)> order = CandidateOrder(width, height);

        // Largest footprint first.
        var footprints = toPlace.Select(part => (part, area: Footprint(part, 0f, cell, 0).Count)).OrderByDescending(p => p.area).ToList();

        SceneState.BatchUpdateActive = true;
        int done = 0;
        foreach (var (part, _) in footprints)
        {
            if (GetFailureCheck()?.Invoke() == true)
                break;
            (int x, int y, float angle, List<(int x, int y)> cells)? best = null;
            int bestRank = int.MaxValue;
            foreach (float angle in angles)
            {
                List<(int x, int y)> shape = Footprint(part, angle, cell, marginCells);
                if (shape.Count == 0)
                    continue;
                int shapeWidth = shape.Max(c => c.x) + 1;
                int shapeHeight = shape.Max(c => c.y) + 1;
                for (int rank = 0; rank < order.Count && rank < bestRank; rank++)
                {
                    var (ox, oy) = order[rank];
                    // The candidate is the position of the shape's centre cell.
                    int x0 = ox - shapeWidth / 2, y0 = oy - shapeHeight / 2;
                    if (x0 < 0 || y0 < 0 || x0 + shapeWidth > width || y0 + shapeHeight > height)
                        continue;
                    if (shape.Any(c => plate[x0 + c.x, y0 + c.y]))
                        continue;
                    best = (x0, y0, angle, shape);
                    bestRank = rank;
                    break;
                }
            }
            done++;
            GetContext()?.Invoke(LocalizedStrings.LocalizedText198(), done, footprints.Count, string.Empty);
            if (best == null)
            {
                AddWarning(part.Name + ": no room left on the plate");
                continue;
            }
            var placed = best.Value;
            foreach (var c in placed.cells)
                plate[placed.x + c.x, placed.y + c.y] = true;
            Place(part, placed.angle, placed.x, placed.y, placed.cells, cell);
        }
        SceneState.BatchUpdateActive = false;
        // Moves are committed once, after every part was placed.
        SceneState.ApplyMoveGroup(false);
        isRunning = false;
        completionCallback?.Invoke(false, null);
    }

    /// <summary>
    /// Angles (degrees) to try: the custom ones, or the try count spread evenly over a full turn.
    /// </summary>
    private List<float> GetAngles()
    {
        if (settings.UseCustomAngles && settings.CustomRotationAngles != null && settings.CustomRotationAngles.Count > 0)
            return settings.CustomRotationAngles.Distinct().ToList();
        int count = Math.Max(1, settings.RotationTryCount);
        return Enumerable.Range(0, count).Select(i => 360f * i / count).ToList();
    }

    /// <summary>
    /// Plate cells sorted by distance to the nest origin (centre or a corner).
    /// </summary>
    private List<(int x, int y)> CandidateOrder(int width, int height)
    {
        double ox, oy;
        switch (settings.Origin)
        {
            case NestOrigin.Center:
                ox = width / 2.0; oy = height / 2.0; break;
            case NestOrigin.BottomRight:
                ox = width; oy = 0; break;
            case NestOrigin.TopLeft:
                ox = 0; oy = height; break;
            case NestOrigin.RightTop:
                ox = width; oy = height; break;
            default:
                ox = 0; oy = 0; break;
        }
        List<(int x, int y)> cells = new List<(int, int)>(width * height);
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
                cells.Add((x, y));
        }
        return cells.OrderBy(c => (c.x + 0.5 - ox) * (c.x + 0.5 - ox) + (c.y + 0.5 - oy) * (c.y + 0.5 - oy)).ThenBy(c => c.y).ThenBy(c => c.x).ToList();
    }

    /// <summary>
    /// Cells covered by the part seen from above after turning it by <paramref name="angle"/>
    /// about its centre, grown by <paramref name="grow"/> cells; relative to the lowest corner.
    /// </summary>
    private static List<(int x, int y)> Footprint(ObjectGroup part, float angle, float cell, int grow)
    {
        (double cx, double cy) = Center(part);
        double rad = angle * Math.PI / 180.0, cos = Math.Cos(rad), sin = Math.Sin(rad);
        List<(double x, double y)[]> triangles = new List<(double, double)[]>();
        foreach (MeshModel mesh in part.GetMeshes())
        {
            Vector33[] vertices = mesh.GetTransformedVertices();
            Triangle2[] faces = mesh.GetTriangles();
            if (vertices == null || faces == null)
                continue;
            foreach (Triangle2 face in faces)
            {
                (double x, double y)[] t = new (double, double)[3];
                for (int k = 0; k < 3; k++)
                {
                    Vector33 v = vertices[face.VertexIndices[k]];
                    double dx = v.X - cx, dy = v.Y - cy;
                    t[k] = (dx * cos - dy * sin, dx * sin + dy * cos);
                }
                triangles.Add(t);
            }
        }
        if (triangles.Count == 0)
            return new List<(int, int)>();
        double minX = triangles.Min(t => t.Min(p => p.x)), minY = triangles.Min(t => t.Min(p => p.y));
        HashSet<(int x, int y)> cells = new HashSet<(int, int)>();
        foreach ((double x, double y)[] t in triangles)
        {
            int x0 = (int)Math.Floor((t.Min(p => p.x) - minX) / cell), x1 = (int)Math.Floor((t.Max(p => p.x) - minX) / cell);
            int y0 = (int)Math.Floor((t.Min(p => p.y) - minY) / cell), y1 = (int)Math.Floor((t.Max(p => p.y) - minY) / cell);
            foreach (var p in t)
                cells.Add(((int)Math.Floor((p.x - minX) / cell), (int)Math.Floor((p.y - minY) / cell)));
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    if (Covers(t, minX + (x + 0.5) * cell, minY + (y + 0.5) * cell))
                        cells.Add((x, y));
                }
            }
        }
        if (grow > 0)
        {
            HashSet<(int x, int y)> grown = new HashSet<(int, int)>();
            foreach (var (x, y) in cells)
            {
                for (int dx = -grow; dx <= grow; dx++)
                {
                    for (int dy = -grow; dy <= grow; dy++)
                    {
                        if (dx * dx + dy * dy <= grow * grow)
                            grown.Add((x + dx + grow, y + dy + grow));
                    }
                }
            }
            return grown.ToList();
        }
        return cells.ToList();
    }

    private static bool Covers((double x, double y)[] t, double px, double py)
    {
        double d1 = (px - t[1].x) * (t[0].y - t[1].y) - (t[0].x - t[1].x) * (py - t[1].y);
        double d2 = (px - t[2].x) * (t[1].y - t[2].y) - (t[1].x - t[2].x) * (py - t[2].y);
        double d3 = (px - t[0].x) * (t[2].y - t[0].y) - (t[2].x - t[0].x) * (py - t[0].y);
        bool negative = d1 < 0 || d2 < 0 || d3 < 0;
        bool positive = d1 > 0 || d2 > 0 || d3 > 0;
        return !(negative && positive);
    }

    private static (double x, double y) Center(ObjectGroup part)
    {
        Vector33 center = part.GetCenter();
        return (center.X, center.Y);
    }

    /// <summary>
    /// Turns the part about Z by the angle (degrees) about its centre, then moves it so its
    /// footprint sits on the chosen cells, and puts its lowest point on the floor.
    /// </summary>
    private void Place(ObjectGroup part, float angle, int cellX, int cellY, List<(int x, int y)> cells, float cell)
    {
        Vector33 center = part.GetCenter();
        if (angle != 0f)
            part.ScaleBy(0f, 0f, angle, center);
        // The footprint was measured from the lowest corner of the turned part; find it again.
        double lowX = double.MaxValue, lowY = double.MaxValue, lowZ = double.MaxValue;
        foreach (MeshModel mesh in part.GetMeshes())
        {
            Vector33[] vertices = mesh.GetTransformedVertices();
            if (vertices == null)
                continue;
            foreach (Vector33 v in vertices)
            {
                lowX = Math.Min(lowX, v.X);
                lowY = Math.Min(lowY, v.Y);
                lowZ = Math.Min(lowZ, v.Z);
            }
        }
        if (lowX == double.MaxValue)
            return;
        int grow = (int)Math.Ceiling(margin / cell);
        double targetX = minX + (cellX + grow) * cell;
        double targetY = minY + (cellY + grow) * cell;
        part.Translate((float)(targetX - lowX), (float)(targetY - lowY), (float)(part.GetAngle() - lowZ));
        part.ResetDisplay();
        // A window's part (the console's open fills AppSettings; the part is its group, under its id) is turned and moved the same.
        RenderContext model = AppSettings.LoadedModels.FirstOrDefault(m => m.Id == part.Id);
        if (model != null)
        {
            if (angle != 0f)
                model.RotateAround(0f, 0f, angle, new Vector3(center.X, center.Y, center.Z));
            model.OffsetBy((float)(targetX - lowX), (float)(targetY - lowY), (float)(part.GetAngle() - lowZ));
            model.RefreshBoxes();
        }
    }
}
