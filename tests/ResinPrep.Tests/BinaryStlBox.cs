using System.IO;

/// <summary>A box as a binary STL file: twelve facets, outward normals, the same corners and facet order for every test.</summary>
internal static class BinaryStlBox
{
    public static readonly int[][] Faces =
    {
        new[] { 0, 2, 1 }, new[] { 0, 3, 2 }, new[] { 4, 5, 6 }, new[] { 4, 6, 7 },
        new[] { 0, 1, 5 }, new[] { 0, 5, 4 }, new[] { 2, 3, 7 }, new[] { 2, 7, 6 },
        new[] { 1, 2, 6 }, new[] { 1, 6, 5 }, new[] { 3, 0, 4 }, new[] { 3, 4, 7 },
    };

    public static float[][] Corners(float[] min, float[] max) => new[]
    {
        new[] { min[0], min[1], min[2] }, new[] { max[0], min[1], min[2] }, new[] { max[0], max[1], min[2] }, new[] { min[0], max[1], min[2] },
        new[] { min[0], min[1], max[2] }, new[] { max[0], min[1], max[2] }, new[] { max[0], max[1], max[2] }, new[] { min[0], max[1], max[2] },
    };

    /// <summary>Writes the box from min to max to a new temp file and returns its path.</summary>
    public static string Write(float[] min, float[] max) => Write(new[] { min, max });

    /// <summary>Writes the boxes (each a min and a max in turn) to one new temp file and returns its path.</summary>
    public static string Write(params float[][] minMax)
    {
        string path = Path.Combine(Path.GetTempPath(), "box-" + Path.GetRandomFileName() + ".stl");
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(new byte[80]);
            w.Write((uint)(Faces.Length * minMax.Length / 2));
            for (int k = 0; k < minMax.Length; k += 2)
            foreach (int[] f in Faces)
            {
                float[][] v = Corners(minMax[k], minMax[k + 1]);
                float[] a = v[f[0]], b = v[f[1]], c = v[f[2]];
                float ux = b[0] - a[0], uy = b[1] - a[1], uz = b[2] - a[2];
                float vx = c[0] - a[0], vy = c[1] - a[1], vz = c[2] - a[2];
                float nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
                float len = (float)System.Math.Sqrt(nx * nx + ny * ny + nz * nz);
                w.Write(nx / len); w.Write(ny / len); w.Write(nz / len);
                foreach (int i in f) { w.Write(v[i][0]); w.Write(v[i][1]); w.Write(v[i][2]); }
                w.Write((ushort)0);
            }
        }
        return path;
    }
}
