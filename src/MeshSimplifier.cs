using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Reduces the triangle count of a mesh by edge collapses chosen by quadric error (Garland and
/// Heckbert): every vertex keeps the sum of the planes of its faces, and the edge whose merged
/// vertex is farthest from none of those planes is collapsed first. Collapses that would flip a
/// face are skipped; with <c>keepBorders</c> open (border) edges are kept as they are.
/// </summary>
public sealed class MeshSimplifier
{
    private readonly LogCallback log;
    private readonly CommandCallback callback;
    private readonly List<ObjectGroup> objects;
    private readonly float percent;
    private readonly bool keepBorders;

    public MeshSimplifier(LogCallback log, CommandCallback callback, List<ObjectGroup> objects, float reducePercent, bool keepBorders)
    {
        this.log = log;
        this.callback = callback;
        this.objects = objects ?? new List<ObjectGroup>();
        percent = reducePercent;
        this.keepBorders = keepBorders;
    }

    public List<ObjectGroup> GetObjects() => objects;

    /// <summary>
    /// Removes about <paramref name="reducePercent"/> percent of the triangles (50 halves the
    /// count) and returns the mesh, changed in place. A cancel stops early and keeps what was
    /// done so far.
    /// </summary>
    public MeshModel Simplify(MeshModel mesh, float reducePercent, bool keepBorders, Func<bool> cancelled)
    {
        if (mesh == null || mesh.GetTriangles() == null || mesh.GetVertices() == null)
            return mesh;
        Vector33[] sourceVertices = mesh.GetVertices();
        Triangle2[] sourceTriangles = mesh.GetTriangles();
        int faceCount = sourceTriangles.Length;
        float fraction = Math.Max(0f, Math.Min(100f, reducePercent)) / 100f;
        int target = (int)Math.Round(faceCount * (1f - fraction));
        if (target >= faceCount || faceCount < 4)
            return mesh;
        target = Math.Max(target, 4);

        int vertexCount = sourceVertices.Length;
        double[] px = new double[vertexCount], py = new double[vertexCount], pz = new double[vertexCount];
        for (int i = 0; i < vertexCount; i++)
        {
            px[i] = sourceVertices[i].X;
            py[i] = sourceVertices[i].Y;
            pz[i] = sourceVertices[i].Z;
        }
        int[][] faces = new int[faceCount][];
        for (int f = 0; f < faceCount; f++)
            faces[f] = new[] { sourceTriangles[f].VertexIndices[0], sourceTriangles[f].VertexIndices[1], sourceTriangles[f].VertexIndices[2] };

        bool[] faceRemoved = new bool[faceCount];
        List<int>[] vertexFaces = new List<int>[vertexCount];
        for (int i = 0; i < vertexCount; i++)
            vertexFaces[i] = new List<int>();
        for (int f = 0; f < faceCount; f++)
        {
            foreach (int v in faces[f])
                vertexFaces[v].Add(f);
        }

        // Quadric per vertex: the 10 distinct entries of a symmetric 4x4 matrix.
        double[][] quadric = new double[vertexCount][];
        for (int i = 0; i < vertexCount; i++)
            quadric[i] = new double[10];
        for (int f = 0; f < faceCount; f++)
        {
            double[] plane = Plane(faces[f], px, py, pz);
            if (plane == null)
                continue;
            foreach (int v in faces[f])
                AddPlane(quadric[v], plane);
        }

        bool[] border = new bool[vertexCount];
        if (keepBorders)
        {
            Dictionary<long, int> edgeUse = new Dictionary<long, int>();
            for (int f = 0; f < faceCount; f++)
            {
                for (int k = 0; k < 3; k++)
                {
                    long key = EdgeKey(faces[f][k], faces[f][(k + 1) % 3]);
                    edgeUse[key] = edgeUse.TryGetValue(key, out int n) ? n + 1 : 1;
                }
            }
            foreach (KeyValuePair<long, int> edge in edgeUse.Where(e => e.Value == 1))
            {
                border[(int)(edge.Key >> 32)] = true;
                border[(int)(edge.Key & 0xffffffff)] = true;
            }
        }

        int[] version = new int[vertexCount];
        bool[] vertexRemoved = new bool[vertexCount];
        MinHeap heap = new MinHeap();
        HashSet<long> seen = new HashSet<long>();
        for (int f = 0; f < faceCount; f++)
        {
            for (int k = 0; k < 3; k++)
            {
                int a = faces[f][k], b = faces[f][(k + 1) % 3];
                if (seen.Add(EdgeKey(a, b)))
                    PushEdge(heap, a, b, quadric, px, py, pz, version, border);
            }
        }

        int liveFaces = faceCount;
        int checkCounter = 0;
        while (liveFaces > target && heap.Count > 0)
        {
            if (cancelled != null && (++checkCounter & 1023) == 0 && cancelled())
                break;
            Candidate c = heap.Pop();
            if (vertexRemoved[c.A] || vertexRemoved[c.B] || version[c.A] != c.VersionA || version[c.B] != c.VersionB)
                continue;
            if (WouldFlip(c.A, c.B, c.X, c.Y, c.Z, faces, faceRemoved, vertexFaces, px, py, pz)
                || WouldFlip(c.B, c.A, c.X, c.Y, c.Z, faces, faceRemoved, vertexFaces, px, py, pz))
                continue;

            // Collapse b into a at the chosen point.
            px[c.A] = c.X;
            py[c.A] = c.Y;
            pz[c.A] = c.Z;
            for (int i = 0; i < 10; i++)
                quadric[c.A][i] += quadric[c.B][i];
            border[c.A] |= border[c.B];
            vertexRemoved[c.B] = true;
            foreach (int f in vertexFaces[c.B])
            {
                if (faceRemoved[f])
                    continue;
                if (faces[f].Contains(c.A))
                {
                    faceRemoved[f] = true;
                    liveFaces--;
                    continue;
                }
                for (int k = 0; k < 3; k++)
                {
                    if (faces[f][k] == c.B)
                        faces[f][k] = c.A;
                }
                vertexFaces[c.A].Add(f);
            }
            vertexFaces[c.B].Clear();
            vertexFaces[c.A].RemoveAll(f => faceRemoved[f]);
            version[c.A]++;

            HashSet<int> neighbours = new HashSet<int>();
            foreach (int f in vertexFaces[c.A])
            {
                foreach (int v in faces[f])
                {
                    if (v != c.A)
                        neighbours.Add(v);
                }
            }
            foreach (int n in neighbours)
                PushEdge(heap, c.A, n, quadric, px, py, pz, version, border);
        }

        // Compact the result: only vertices of faces that are left are kept.
        int[] newIndex = Enumerable.Repeat(-1, vertexCount).ToArray();
        List<Vector33> vertices = new List<Vector33>();
        List<Triangle2> triangles = new List<Triangle2>();
        for (int f = 0; f < faceCount; f++)
        {
            if (faceRemoved[f])
                continue;
            int[] face = faces[f];
            if (face[0] == face[1] || face[1] == face[2] || face[0] == face[2])
                continue;
            int[] corners = new int[3];
            for (int k = 0; k < 3; k++)
            {
                int v = face[k];
                if (newIndex[v] < 0)
                {
                    newIndex[v] = vertices.Count;
                    vertices.Add(new Vector33((float)px[v], (float)py[v], (float)pz[v]));
                }
                corners[k] = newIndex[v];
            }
            double[] plane = Plane(face, px, py, pz);
            Vector3 normal = plane == null ? new Vector3(0f, 0f, 0f) : new Vector3((float)plane[0], (float)plane[1], (float)plane[2]);
            triangles.Add(new Triangle2(corners[0], corners[1], corners[2], normal));
        }

        mesh.ClearAdjacency();
        mesh.SetVertices(vertices.ToArray());
        mesh.SetTriangles(triangles.ToArray());
        mesh.RelinkTriangles();
        mesh.RecalcBounds();
        mesh.ResetBuffers();
        log?.Invoke(string.Format("Mesh reduced from {0} to {1} triangles", faceCount, triangles.Count), 100, 100, string.Empty);
        return mesh;
    }

    private static long EdgeKey(int a, int b)
    {
        int low = Math.Min(a, b), high = Math.Max(a, b);
        return ((long)low << 32) | (uint)high;
    }

    /// <summary>
    /// Unit plane (a, b, c, d) of a face, or null for a degenerate face.
    /// </summary>
    private static double[] Plane(int[] face, double[] px, double[] py, double[] pz)
    {
        int i0 = face[0], i1 = face[1], i2 = face[2];
        double ux = px[i1] - px[i0], uy = py[i1] - py[i0], uz = pz[i1] - pz[i0];
        double vx = px[i2] - px[i0], vy = py[i2] - py[i0], vz = pz[i2] - pz[i0];
        double nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
        double length = Math.Sqrt(nx * nx + ny * ny + nz * nz);
        if (length < 1e-20)
            return null;
        nx /= length;
        ny /= length;
        nz /= length;
        return new[] { nx, ny, nz, -(nx * px[i0] + ny * py[i0] + nz * pz[i0]) };
    }

    private static void AddPlane(double[] q, double[] p)
    {
        double a = p[0], b = p[1], c = p[2], d = p[3];
        q[0] += a * a; q[1] += a * b; q[2] += a * c; q[3] += a * d;
        q[4] += b * b; q[5] += b * c; q[6] += b * d;
        q[7] += c * c; q[8] += c * d;
        q[9] += d * d;
    }

    private static double Error(double[] qa, double[] qb, double x, double y, double z)
    {
        double q0 = qa[0] + qb[0], q1 = qa[1] + qb[1], q2 = qa[2] + qb[2], q3 = qa[3] + qb[3];
        double q4 = qa[4] + qb[4], q5 = qa[5] + qb[5], q6 = qa[6] + qb[6];
        double q7 = qa[7] + qb[7], q8 = qa[8] + qb[8], q9 = qa[9] + qb[9];
        return q0 * x * x + 2 * q1 * x * y + 2 * q2 * x * z + 2 * q3 * x
             + q4 * y * y + 2 * q5 * y * z + 2 * q6 * y
             + q7 * z * z + 2 * q8 * z + q9;
    }

    /// <summary>
    /// Cost of collapsing edge a-b: the merged point is the better of the two end points and the
    /// midpoint. Border vertices stay where they are; an edge between two of them is not
    /// collapsed at all.
    /// </summary>
    private static void PushEdge(MinHeap heap, int a, int b, double[][] quadric, double[] px, double[] py, double[] pz, int[] version, bool[] border)
    {
        if (border[a] && border[b])
            return;
        List<(double x, double y, double z)> options = new List<(double, double, double)>();
        if (border[a])
            options.Add((px[a], py[a], pz[a]));
        else if (border[b])
            options.Add((px[b], py[b], pz[b]));
        else
        {
            options.Add((px[a], py[a], pz[a]));
            options.Add((px[b], py[b], pz[b]));
            options.Add(((px[a] + px[b]) / 2, (py[a] + py[b]) / 2, (pz[a] + pz[b]) / 2));
        }
        double best = double.MaxValue;
        (double x, double y, double z) point = options[0];
        foreach (var option in options)
        {
            double error = Error(quadric[a], quadric[b], option.x, option.y, option.z);
            if (error < best)
            {
                best = error;
                point = option;
            }
        }
        heap.Push(new Candidate
        {
            Cost = best,
            A = a,
            B = b,
            VersionA = version[a],
            VersionB = version[b],
            X = point.x,
            Y = point.y,
            Z = point.z,
        });
    }

    /// <summary>
    /// True when moving vertex <paramref name="moved"/> to the point turns one of its faces (other
    /// than those it shares with <paramref name="other"/>) over or makes it degenerate.
    /// </summary>
    private static bool WouldFlip(int moved, int other, double x, double y, double z, int[][] faces, bool[] faceRemoved, List<int>[] vertexFaces, double[] px, double[] py, double[] pz)
    {
        foreach (int f in vertexFaces[moved])
        {
            if (faceRemoved[f] || faces[f].Contains(other))
                continue;
            double[] before = Plane(faces[f], px, py, pz);
            if (before == null)
                continue;
            double ox = px[moved], oy = py[moved], oz = pz[moved];
            px[moved] = x;
            py[moved] = y;
            pz[moved] = z;
            double[] after = Plane(faces[f], px, py, pz);
            px[moved] = ox;
            py[moved] = oy;
            pz[moved] = oz;
            if (after == null)
                return true;
            if (before[0] * after[0] + before[1] * after[1] + before[2] * after[2] < 0.2)
                return true;
        }
        return false;
    }

    private struct Candidate
    {
        public double Cost;
        public int A, B, VersionA, VersionB;
        public double X, Y, Z;
    }

    private sealed class MinHeap
    {
        private readonly List<Candidate> items = new List<Candidate>();

        public int Count => items.Count;

        public void Push(Candidate item)
        {
            items.Add(item);
            int i = items.Count - 1;
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                if (items[parent].Cost <= items[i].Cost)
                    break;
                (items[parent], items[i]) = (items[i], items[parent]);
                i = parent;
            }
        }

        public Candidate Pop()
        {
            Candidate top = items[0];
            int last = items.Count - 1;
            items[0] = items[last];
            items.RemoveAt(last);
            int i = 0;
            while (true)
            {
                int left = 2 * i + 1, right = left + 1, smallest = i;
                if (left < items.Count && items[left].Cost < items[smallest].Cost)
                    smallest = left;
                if (right < items.Count && items[right].Cost < items[smallest].Cost)
                    smallest = right;
                if (smallest == i)
                    break;
                (items[smallest], items[i]) = (items[i], items[smallest]);
                i = smallest;
            }
            return top;
        }
    }
}
