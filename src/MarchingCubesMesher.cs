using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SkiaSharp;

/// <summary>
/// Builds the iso-surface of a signed distance grid (VoxelSdfGrid) at a given level, e.g. the
/// inner wall of a hollowed part at level -wall thickness. Each grid cell is split into six
/// tetrahedra along its main diagonal and every tetrahedron the surface passes through gives one
/// or two triangles (marching tetrahedra), so the surface is closed where the grid is.
/// Triangles face toward lower grid values; with <c>inverted</c> they face toward higher values
/// (outward, as every caller wants: the offset surface, the field normal, and the hollow's inner
/// wall, which the hollow job then turns toward the cavity with BakeTransform's winding flip).
/// </summary>
internal sealed class MarchingCubesMesher
{
    // Corners of the six tetrahedra, as indices into the cell corners of VoxelSdfGrid.GetCell
    // (0..3 at y0, 4..7 at y1; 0 and 6 are the ends of the main diagonal).
    private static readonly int[][] Tetrahedra =
    {
        new[] { 0, 6, 1, 2 },
        new[] { 0, 6, 2, 3 },
        new[] { 0, 6, 3, 7 },
        new[] { 0, 6, 7, 4 },
        new[] { 0, 6, 4, 5 },
        new[] { 0, 6, 5, 1 },
    };

    private readonly VoxelSdfGrid grid;
    private readonly float isoLevel;
    private readonly bool inverted;
    private readonly List<double[]> triangles = new List<double[]>();

    /// <summary>
    /// Set from another thread to stop Build early.
    /// </summary>
    public volatile bool cancelled;

    public MarchingCubesMesher(VoxelSdfGrid grid, float isoLevel, bool inverted)
    {
        this.grid = grid;
        this.isoLevel = isoLevel;
        this.inverted = inverted;
    }

    /// <summary>
    /// Cell size for a grid over a box of the given size. <paramref name="detail"/> is the
    /// resolution setting (100..400 %) mapped to 0..100 by its callers (values outside are
    /// clamped), as CellLookupTables.ComputeThickness reads it: 0 puts 50 cells along the longest
    /// side, 100 puts 250.
    /// </summary>
    public static float ComputeCellSize(Vector33 size, int detail)
    {
        float longest = Math.Max(Math.Abs(size.X), Math.Max(Math.Abs(size.Y), Math.Abs(size.Z)));
        detail = Math.Max(0, Math.Min(100, detail));
        if (longest <= 0f)
            return 1f;
        return longest / (50f + 2f * detail);
    }

    /// <summary>
    /// Meshes every cell of the grid. Each x slab is done on its own worker.
    /// </summary>
    public void Build()
    {
        triangles.Clear();
        int countX = grid.CountX, countY = grid.CountY, countZ = grid.CountZ;
        if (countX < 2 || countY < 2 || countZ < 2)
            return;
        List<double[]>[] perSlab = new List<double[]>[countX - 1];
        Parallel.For(0, countX - 1, x =>
        {
            List<double[]> local = new List<double[]>();
            double[] cx = new double[8], cy = new double[8], cz = new double[8], values = new double[8];
            for (int y = 0; y < countY - 1 && !cancelled; y++)
            {
                for (int z = 0; z < countZ - 1; z++)
                {
                    FillCell(x, y, z, cx, cy, cz, values);
                    MeshCell(cx, cy, cz, values, local);
                }
            }
            perSlab[x] = local;
        });
        foreach (List<double[]> slab in perSlab)
        {
            if (slab != null)
                triangles.AddRange(slab);
        }
    }

    /// <summary>
    /// Triangles of one grid cell (as returned by VoxelSdfGrid for a position); empty for null or
    /// when the surface does not pass through the cell.
    /// </summary>
    public List<Triangle6> CollectCellTriangles(DataBuffers cell)
    {
        List<Triangle6> result = new List<Triangle6>();
        if (cell == null)
            return result;
        double[] cx = new double[8], cy = new double[8], cz = new double[8], values = new double[8];
        for (int i = 0; i < 8; i++)
        {
            cx[i] = cell.Entries[i].X;
            cy[i] = cell.Entries[i].Y;
            cz[i] = cell.Entries[i].Z;
            values[i] = cell.Weights[i];
        }
        List<double[]> local = new List<double[]>();
        MeshCell(cx, cy, cz, values, local);
        foreach (double[] t in local)
        {
            result.Add(new Triangle6(
                new Vector33((float)t[0], (float)t[1], (float)t[2]),
                new Vector33((float)t[3], (float)t[4], (float)t[5]),
                new Vector33((float)t[6], (float)t[7], (float)t[8]),
                SKColors.Gray, Guid.Empty, 0));
        }
        return result;
    }

    /// <summary>
    /// Mesh of everything Build found, with shared vertices (equal positions are welded).
    /// </summary>
    public MeshModel BuildMesh()
    {
        Dictionary<(float, float, float), int> index = new Dictionary<(float, float, float), int>();
        List<Vector33> vertices = new List<Vector33>();
        List<Triangle2> faces = new List<Triangle2>();
        int[] corner = new int[3];
        foreach (double[] t in triangles)
        {
            for (int c = 0; c < 3; c++)
            {
                var key = ((float)t[c * 3], (float)t[c * 3 + 1], (float)t[c * 3 + 2]);
                if (!index.TryGetValue(key, out int id))
                {
                    id = vertices.Count;
                    index.Add(key, id);
                    vertices.Add(new Vector33(key.Item1, key.Item2, key.Item3));
                }
                corner[c] = id;
            }
            if (corner[0] == corner[1] || corner[1] == corner[2] || corner[0] == corner[2])
                continue;
            faces.Add(new Triangle2(corner[0], corner[1], corner[2], Normal(t)));
        }
        MeshModel mesh = new MeshModel();
        mesh.SetVertices(vertices.ToArray());
        mesh.SetTriangles(faces.ToArray());
        mesh.RecalcBounds();
        return mesh;
    }

    public int GetTriangleCount() => triangles.Count;

    private void FillCell(int x, int y, int z, double[] cx, double[] cy, double[] cz, double[] values)
    {
        double size = grid.VoxelSize;
        double x0 = grid.Origin.X + size * x, x1 = x0 + size;
        double y0 = grid.Origin.Y + size * y, y1 = y0 + size;
        double z0 = grid.Origin.Z + size * z, z1 = z0 + size;
        float[][][] d = grid.Distances;
        Set(0, x0, y0, z0, d[x][y][z]);
        Set(1, x1, y0, z0, d[x + 1][y][z]);
        Set(2, x1, y0, z1, d[x + 1][y][z + 1]);
        Set(3, x0, y0, z1, d[x][y][z + 1]);
        Set(4, x0, y1, z0, d[x][y + 1][z]);
        Set(5, x1, y1, z0, d[x + 1][y + 1][z]);
        Set(6, x1, y1, z1, d[x + 1][y + 1][z + 1]);
        Set(7, x0, y1, z1, d[x][y + 1][z + 1]);

        void Set(int i, double px, double py, double pz, float value)
        {
            cx[i] = px;
            cy[i] = py;
            cz[i] = pz;
            values[i] = value;
        }
    }

    private void MeshCell(double[] cx, double[] cy, double[] cz, double[] values, List<double[]> output)
    {
        bool anyInside = false, anyOutside = false;
        for (int i = 0; i < 8; i++)
        {
            if (values[i] < isoLevel)
                anyInside = true;
            else
                anyOutside = true;
        }
        if (!anyInside || !anyOutside)
            return;
        foreach (int[] tet in Tetrahedra)
            MeshTetrahedron(tet, cx, cy, cz, values, output);
    }

    private void MeshTetrahedron(int[] tet, double[] cx, double[] cy, double[] cz, double[] values, List<double[]> output)
    {
        List<int> inside = new List<int>(4);
        List<int> outside = new List<int>(4);
        foreach (int corner in tet)
        {
            if (values[corner] < isoLevel)
                inside.Add(corner);
            else
                outside.Add(corner);
        }
        if (inside.Count == 0 || outside.Count == 0)
            return;
        // A point on the low side tells which way the triangles must face: its value is below the
        // level, so it never lies on the surface (a high corner can sit exactly at the level).
        int low = inside[0];
        if (inside.Count == 1 || outside.Count == 1)
        {
            // One corner alone on its side: one triangle cutting its three edges.
            int lone = inside.Count == 1 ? inside[0] : outside[0];
            List<int> others = inside.Count == 1 ? outside : inside;
            double[] a = Cut(lone, others[0], cx, cy, cz, values);
            double[] b = Cut(lone, others[1], cx, cy, cz, values);
            double[] c = Cut(lone, others[2], cx, cy, cz, values);
            Emit(a, b, c, cx[low], cy[low], cz[low], output);
        }
        else
        {
            // Two and two: a quad across four edges, split into two triangles.
            double[] p0 = Cut(inside[0], outside[0], cx, cy, cz, values);
            double[] p1 = Cut(inside[0], outside[1], cx, cy, cz, values);
            double[] p2 = Cut(inside[1], outside[1], cx, cy, cz, values);
            double[] p3 = Cut(inside[1], outside[0], cx, cy, cz, values);
            Emit(p0, p1, p2, cx[low], cy[low], cz[low], output);
            Emit(p0, p2, p3, cx[low], cy[low], cz[low], output);
        }
    }

    /// <summary>
    /// Point on edge a-b where the grid value equals the iso level (linear interpolation).
    /// </summary>
    private double[] Cut(int a, int b, double[] cx, double[] cy, double[] cz, double[] values)
    {
        double va = values[a], vb = values[b];
        double t = Math.Abs(vb - va) < 1e-12 ? 0.5 : (isoLevel - va) / (vb - va);
        t = Math.Max(0.0, Math.Min(1.0, t));
        return new[]
        {
            cx[a] + (cx[b] - cx[a]) * t,
            cy[a] + (cy[b] - cy[a]) * t,
            cz[a] + (cz[b] - cz[a]) * t,
        };
    }

    private void Emit(double[] a, double[] b, double[] c, double lx, double ly, double lz, List<double[]> output)
    {
        double ux = b[0] - a[0], uy = b[1] - a[1], uz = b[2] - a[2];
        double vx = c[0] - a[0], vy = c[1] - a[1], vz = c[2] - a[2];
        double nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
        double toLow = nx * (lx - a[0]) + ny * (ly - a[1]) + nz * (lz - a[2]);
        bool facesHigh = toLow <= 0;
        if (facesHigh != inverted)
        {
            double[] swap = b;
            b = c;
            c = swap;
        }
        output.Add(new[] { a[0], a[1], a[2], b[0], b[1], b[2], c[0], c[1], c[2] });
    }

    private static Vector3 Normal(double[] t)
    {
        double ux = t[3] - t[0], uy = t[4] - t[1], uz = t[5] - t[2];
        double vx = t[6] - t[0], vy = t[7] - t[1], vz = t[8] - t[2];
        double nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
        double length = Math.Sqrt(nx * nx + ny * ny + nz * nz);
        if (length < 1e-20)
            return new Vector3(0f, 0f, 0f);
        return new Vector3((float)(nx / length), (float)(ny / length), (float)(nz / length));
    }
}
