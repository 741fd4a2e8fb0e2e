/*
 * Builds a signed distance field on a regular voxel grid around a triangle mesh and answers point,
 * normal and segment queries against it. Generate runs four steps in a fixed order. SetupGrid
 * sizes the padded box and allocates Distances and hitCounts; ComputeDistances writes squared
 * triangle distances near the surface in parallel chunks and then takes square roots;
 * RasterizeCrossings records where each triangle crosses the +x grid line through every (y, z)
 * lattice point; ApplySigns turns running sums of those crossings into signs. The query methods
 * read Distances through the mapping Origin + index * VoxelSize, which Translate shifts. Two
 * nested context classes carry per-pass data for the parallel loops and guard grid writes with
 * lock objects chosen by grid region.
 */
using SkiaSharp;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public sealed class VoxelSdfGrid
{
    #region Variables
    /// <summary>
    /// Edge length of one cubic voxel in world units; every index-to-position mapping multiplies by
    /// it.
    /// </summary>
    public float VoxelSize; // vox size
    /// <summary>
    /// Space diagonal of one voxel, sqrt(3) * VoxelSize; for VoxelSize 0.5 this is about 0.866.
    /// </summary>
    private float diagonalSize; // diagonal vox size
    private float marginLength; // appended
    /// <summary>
    /// Starts at 1 and is recomputed from Margin in SetupGrid, so the grid always has at least one
    /// voxel of padding around the mesh bounds.
    /// </summary>
    private int marginVoxels; // appendix size, this many vox are added as borders to the bounding box
    public bool IsReady;
    private MeshModel mesh; // the source TIN
    /// <summary>
    /// Stored from the constructor; no method here reads it.
    /// </summary>
    private bool isPositive; // is positive distance function?
    private Vector33 boxMin; // box min
    private Vector33 boxMax; // box max
    /// <summary>
    /// World position of voxel [0][0][0]. Voxel [x][y][z] sits at Origin + (x, y, z) * VoxelSize.
    /// </summary>
    public Vector33 Origin; // appended box min
    /// <summary>
    /// Origin + (CountX, CountY, CountZ) * VoxelSize, one voxel past the last sample on each axis;
    /// IntersectSegment clips rays against Origin..originMax.
    /// </summary>
    private Vector33 originMax; // appended box max
    public int CountX; // width vox amount
    public int CountY; // depth vox amount
    public int CountZ; // height vox amount
    /// <summary>
    /// Starting value written into every voxel. It is a length, not a squared length, and
    /// ComputeDistances recognizes voxels still holding it and leaves them alone when taking roots.
    /// </summary>
    private float maxValue; // max voxel value
    /// <summary>
    /// 2 / VoxelSize, used by Interpolate to map a point inside a cell to the range -1..1 on each
    /// axis.
    /// </summary>
    private float twoOverSize; // inverse voxel size times 2
    /// <summary>
    /// Per-voxel crossing steps, indexed [x][y][z]. Each entry is +1 or -1 per triangle crossing.
    /// ApplySigns sums them along x, so an entry affects every voxel from its x onward in that row.
    /// </summary>
    private short[][][] hitCounts; // surface crossing counter
    /// <summary>
    /// Indexed [x][y][z]. During ComputeDistances it holds squared distances. Afterwards it holds
    /// distances, and ApplySigns negates those whose running crossing count is positive.
    /// </summary>
    public float[][][] Distances; // voxel grid
    /// <summary>
    /// Polled between the phases of Generate and inside the per-triangle and per-voxel loops;
    /// setting it leaves the grid partly computed.
    /// </summary>
    public bool AbortRequested; // is being aborted
    /// <summary>
    /// Only its magnitude is used, to size the padding in SetupGrid; a negative Margin pads the
    /// same as a positive one.
    /// </summary>
    public float Margin; // grows the box by this distance
    public bool SkipSmoothing;
    public bool UseStraightRays; // raycast vs raycastStraight
    /// <summary>
    /// Indexed by the I, J, K vertex ids of the mesh triangles in both parallel passes.
    /// </summary>
    private Vector33[] vertices; // custom vertices
    /// <summary>
    /// Indexed by triangle index, not vertex index, in both ProcessChunk and RasterizeTriangle, so
    /// it needs one entry per triangle.
    /// </summary>
    private Vector33[] normals; // custom normals
    public bool IsComplete;
    private long fieldMilliseconds; // field calculation milliseconds
    private long distanceMilliseconds; // distance calculation milliseconds
    private long signMilliseconds; // absolute distance calculation milliseconds
    #endregion Variables

    #region Methods
    /// <summary>Constructor</summary>
    public VoxelSdfGrid(MeshModel mesh, float voxelSize, bool isPositive, float margin = 0, bool skipSmoothing = false, bool straightRays = true, Vector33[] customVertices = null, Vector33[] customNormals = null)
    {
        // VoxelSize must be positive, since twoOverSize, the cell counts and all world-to-voxel
        // conversions divide by it.
        this.VoxelSize = voxelSize;
        this.diagonalSize = (float)Math.Sqrt(3) * this.VoxelSize;
        this.twoOverSize = 2 / this.VoxelSize;
        this.isPositive = isPositive;
        this.mesh = mesh;
        this.marginVoxels = 1;
        this.Margin = margin;
        this.SkipSmoothing = skipSmoothing;
        this.UseStraightRays = straightRays;
        // Custom arrays replace the mesh's transformed vertices or normals, and both are read with
        // the mesh's own triangle indices, so they must match the mesh's triangle list.
        if (customVertices != null)
            this.vertices = customVertices;
        else this.vertices = mesh.GetTransformedVertices();
        if (customNormals != null)
            this.normals = customNormals;
        else this.normals = mesh.GetTransformedNormals();
    }

    /// <summary>Delete grid data (use to save RAM after calculation)</summary>
    public void ReleaseGrids()
    {
        // Call only after all sampling is done, since SampleValue, IntersectSegment,
        // NearestSurfacePoint and the draw helpers all index Distances.
        this.Distances = null;
        this.hitCounts = null;
    }

    /// <summary>Calculate field</summary>
    public void Generate()
    {
        // One stopwatch times three phases in turn. Restart zeroes it before each phase, so each
        // field receives only its own phase's time.
        var stopwatch = new System.Diagnostics.Stopwatch();
        // SetupGrid runs untimed. If AbortRequested is already set afterwards, no timing field is
        // updated.
        this.SetupGrid();
        if (this.AbortRequested) return;
        stopwatch.Restart();
        // Each phase depends on the previous one. The roots must be taken before ApplySigns
        // negates values, and the signs need hitCounts filled by RasterizeCrossings.
        this.ComputeDistances();
        stopwatch.Stop(); this.fieldMilliseconds = stopwatch.ElapsedMilliseconds;
        if (this.AbortRequested) return;
        stopwatch.Restart();
        this.RasterizeCrossings();
        stopwatch.Stop(); this.distanceMilliseconds = stopwatch.ElapsedMilliseconds;
        if (this.AbortRequested) return;
        stopwatch.Restart();
        this.ApplySigns();
        stopwatch.Stop(); this.signMilliseconds = stopwatch.ElapsedMilliseconds;
    }

    /// <summary>Get calculation duration</summary>
    public long GetElapsedMilliseconds()
    {
        // Sum of the three timed phases of the last Generate; allocation in SetupGrid is not
        // included.
        return this.fieldMilliseconds + this.distanceMilliseconds + this.signMilliseconds;
    }

    /// <summary>Set up grid</summary>
    private void SetupGrid()
    {
        // The null argument is passed straight to the mesh; the result supplies the min and max
        // corners used below.
        var bounds = this.mesh.GetTransformedBounds(null); // TIN box
        this.marginVoxels = 1;
        // Example: Margin 0.25 and VoxelSize 0.1 give 2.5, truncated to 2, plus 1, so 3 padding
        // voxels and marginLength 0.3. A Margin of 0 keeps exactly 1 voxel.
        if (this.Margin != 0) this.marginVoxels = (int)(Math.Abs(this.Margin) / this.VoxelSize) + 1;
        this.marginLength = this.VoxelSize * this.marginVoxels;
        this.Origin = bounds.GetMin() - new Vector33(this.marginLength);
        var max = bounds.GetMax() + new Vector33(this.marginLength);
        // The padded extent is divided by VoxelSize, truncated, and 2 is added. Example: bounds
        // 0..4 on x, VoxelSize 0.5 and one padding voxel give Origin.X -0.5 and max.X 4.5. Then 5
        // / 0.5 = 10, so CountX is 12, with samples at -0.5 through 5.0.
        this.CountX = (int)((max.X - this.Origin.X) / this.VoxelSize) + 2;
        this.CountY = (int)((max.Y - this.Origin.Y) / this.VoxelSize) + 2;
        this.CountZ = (int)((max.Z - this.Origin.Z) / this.VoxelSize) + 2;
        // The sum of the grid extents along all axes exceeds the grid's space diagonal, so it is
        // larger than any true distance inside the grid and works as an "unset" marker.
        this.maxValue = (this.CountX + this.CountY + this.CountZ) * this.VoxelSize;
        // With the example above, originMax.X = -0.5 + 12 * 0.5 = 5.5.
        this.originMax = this.Origin + new Vector33(this.CountX * this.VoxelSize, this.CountY * this.VoxelSize, this.CountZ * this.VoxelSize);
        // Jagged arrays, allocated x first, then y, then z. All indexing in the class follows the
        // order [x][y][z].
        this.Distances = new float[this.CountX][][];
        this.hitCounts = new short[this.CountX][][];
        for (var x = 0; x < this.Distances.Length; x++)
        {
            this.Distances[x] = new float[this.CountY][];
            this.hitCounts[x] = new short[this.CountY][];
            for (var y = 0; y < this.Distances[x].Length; y++)
            {
                this.Distances[x][y] = new float[this.CountZ];
                this.hitCounts[x][y] = new short[this.CountZ];
            }
        }
        // The starting value is what ComputeDistances compares against, through the same formula
        // recomputed there as fillValue.
        RandomUtils.Fill(this.Distances, this.maxValue);
    }

    /// <summary>Calculate unsigned distance field from the triangles</summary>
    private void ComputeDistances()
    {
        // RasterizeCrossings reads corners from the vertex array too, and face normals from the
        // normal array.
        var context = new DistanceSweepContext() { Owner = this }; // holds data for thread use
        #region Locals
        int i, x, y, z, k;
        float value;
        #endregion Locals
        #region Variables - init
        double size = this.VoxelSize;
        float inverseSize = (float)(1 / size); // 1 / L
        // Fields are named as in DistanceSweepContext. HalfZ holds half of CountX, HalfX half of
        // CountY and HalfY half of CountZ. Together they split the grid into eight octants for
        // locking.
        context.HalfZ = this.CountX / 2;
        context.HalfX = this.CountY / 2;
        context.HalfY = this.CountZ / 2;
        // One lock per octant. ProcessChunk builds a 3-bit index from y, z and x, so each write
        // locks only the octant that holds its voxel.
        context.locks = new object[8];
        for (k = 0; k < 8; k++) context.locks[k] = new object();
        context.localVertices = new Vector33[this.vertices.Length];
        // Vertices in voxel units relative to Origin, so a coordinate of 3.7 lies between grid
        // indices 3 and 4. ProcessChunk uses them only to bound each triangle's voxel range.
        for (i = 0; i < this.vertices.Length; i++)
            context.localVertices[i] = inverseSize * (this.vertices[i] - this.Origin);
        context.ChunkSize = 1000; // range
        // Triangles are split into chunks of 1000. With 2500 triangles this gives 3 chunks (0-999,
        // 1000-1999, 2000-2499). With exactly 2000 the third chunk is empty, and ProcessChunk
        // returns at once because index reaches ItemCount.
        var chunkCount = this.mesh.GetTriangles().Length / context.ChunkSize + 1;
        context.CellSize = this.VoxelSize;
        // Each triangle's voxel box is grown by this many voxels on every side, matching the
        // padding SetupGrid added.
        context.Radius = this.marginVoxels;
        // Voxels whose distance to a triangle's plane exceeds twice the padding length are skipped
        // for that triangle, so only a band around the surface gets real distances.
        context.Threshold = this.marginLength * 2;
        context.GridOrigin = this.Origin;
        context.ItemCount = this.mesh.GetTriangles().Length;
        context.Vertices = this.vertices;
        context.Normals = this.normals;
        // Each chunk index is handed to ProcessChunk, which writes the minimum squared distance
        // per voxel under the octant locks.
        ParallelRunner.TimedParallelFor(true, 0, chunkCount, context.ProcessChunk); // race condition tested and fine
        #endregion Variables - init
        // square root of the field
        float fillValue = (this.CountX + this.CountY + this.CountZ) * this.VoxelSize;
        // Only voxels that ProcessChunk lowered hold squared values. Voxels still equal to the
        // starting value hold a length already, so they are not rooted again.
        value = 0f;
        for (x = 0; x < this.CountX; x++)
        {
            for (y = 0; y < this.CountY; y++)
            {
                for (z = 0; z < this.CountZ; z++)
                {
                    value = this.Distances[x][y][z];
                    if (value != fillValue)
                    {
                        this.Distances[x][y][z] = (float)Math.Sqrt(value);
                    }
                }
            }
        }
    }

    /// <summary>Count surface crossings along rays in x direction</summary>
    private void RasterizeCrossings()
    {
        // Voxel-unit conversion here uses MinX/MinY/MinZ and InverseSize, and lock regions are
        // chosen from y and z only.
        var context = new RasterContext() { Owner = this }; // holds data for thread use
        #region Variables - init
        context.MinX = this.Origin.X;
        context.MinY = this.Origin.Y;
        context.MinZ = this.Origin.Z;
        // Computed in float, then widened to double in the context, so the raster arithmetic below
        // runs in double.
        context.InverseSize = 1 / this.VoxelSize;
        context.HalfX = this.CountY / 2;
        context.HalfY = this.CountZ / 2;
        // RasterizeTriangle builds its index from the y and z halves alone, so only locks 0 to 3
        // are taken in this pass.
        context.locks = new object[8];
        for (int i = 0; i < 8; i++) context.locks[i] = new object();
        #endregion Variables - init
        // One call per triangle, each adding a crossing step to at most one voxel per (y, z) grid
        // line it covers.
        System.Threading.Tasks.Parallel.For(0, this.mesh.GetTriangles().Length, context.RasterizeTriangle); // race condition tested and fine
    }

    /// <summary>Sign distances with accumulated crossing counts</summary>
    private void ApplySigns()
    {
        // Each (y, z) row is swept along increasing x with its own counter, matching how
        // RasterizeTriangle placed steps at the first voxel past each crossing.
        for (int z = 0; z < this.CountZ; z++)
        {
            for (int y = 0; y < this.CountY; y++)
            {
                // Example row: a +1 at x = 4 and a -1 at x = 9 give count 1 for x = 4..8, so those
                // voxels are negated, and count 0 again from x = 9. If normals face outward on a
                // closed mesh, entering faces have negative normal.X (step +1) and leaving faces
                // positive (step -1), so the inside comes out negative.
                Int16 count = 0; // hit counter
                for (int x = 0; x < this.CountX; x++)
                {
                    // An abort here leaves some rows signed and the rest unsigned.
                    if (this.AbortRequested) return;
                    count = (Int16)(count + this.hitCounts[x][y][z]);
                    // A count of 0 or below leaves the value positive.
                    if (count > 0) this.Distances[x][y][z] = -this.Distances[x][y][z];
                }
            }
        }
    }

    /// <summary>Squared distance point to triangle</summary>
    private float DistancePointTriangleSquared(ref Vector33 point, ref Vector33 vertexA, ref Vector33 vertexB, ref Vector33 vertexC, ref Vector33 unused0, ref Vector33 unused1)
    {
        // Works with vertexC as the local origin: e1 = A - C, e2 = B - C and p = point - C. The
        // point is then written as C + weightA * e1 + weightB * e2 by solving the 2x2 normal
        // equations of that projection.
        float e1x = 0, e1y = 0, e1z = 0, e2x = 0, e2y = 0, e2z = 0, px = 0, py = 0, pz = 0;
        e1x = vertexA.X - vertexC.X;
        e1y = vertexA.Y - vertexC.Y;
        e1z = vertexA.Z - vertexC.Z;
        e2x = vertexB.X - vertexC.X;
        e2y = vertexB.Y - vertexC.Y;
        e2z = vertexB.Z - vertexC.Z;
        px = point.X - vertexC.X;
        py = point.Y - vertexC.Y;
        pz = point.Z - vertexC.Z;
        // find interpolants and distance
        float e1e1 = e1x * e1x + e1y * e1y + e1z * e1z;
        float e2e2 = e2x * e2x + e2y * e2y + e2z * e2z;
        float e1e2 = e1x * e2x + e1y * e2y + e1z * e2z;
        // The determinant is clamped to 1e-30 so a degenerate triangle (zero or near-zero area)
        // gives a very large finite factor instead of a division by zero.
        float inverse = 1 / Math.Max(e1e1 * e2e2 - e1e2 * e1e2, 1e-30f);
        float e1p = e1x * px + e1y * py + e1z * pz;
        float e2p = e2x * px + e2y * py + e2z * pz;
        float weightA = inverse * (e2e2 * e1p - e1e2 * e2p);
        float weightB = inverse * (e1e1 * e2p - e1e2 * e1p);
        float weightC = 1 - weightA - weightB;
        // if point is in triangle
        if (weightA >= 0 && weightB >= 0 && weightC >= 0)
        {
            // distance to triangle plane
            float qx = weightA * vertexA.X + weightB * vertexB.X + weightC * vertexC.X;
            float qy = weightA * vertexA.Y + weightB * vertexB.Y + weightC * vertexC.Y;
            float qz = weightA * vertexA.Z + weightB * vertexB.Z + weightC * vertexC.Z;
            // Squared distance, not a length; callers compare it with other squared values.
            float distance = (qx - point.X) * (qx - point.X) + (qy - point.Y) * (qy - point.Y) + (qz - point.Z) * (qz - point.Z);
            return distance;
        }
        float distance1 = 0; float distance2 = 0;
        // Outside the triangle, the sign pattern of the weights picks the two edges to test, and
        // the smaller of the two squared segment distances is returned. A positive weightA picks
        // the edges touching A, otherwise a positive weightB picks those touching B, and else
        // those touching C.
        if (weightA > 0)
        {
            this.DistancePointSegment(ref point, ref vertexA, ref vertexB, ref distance1);
            this.DistancePointSegment(ref point, ref vertexA, ref vertexC, ref distance2);
            return (distance1 < distance2 ? distance1 : distance2);
        }
        else if (weightB > 0)
        {
            this.DistancePointSegment(ref point, ref vertexA, ref vertexB, ref distance1);
            this.DistancePointSegment(ref point, ref vertexB, ref vertexC, ref distance2);
            return (distance1 < distance2 ? distance1 : distance2);
        }
        else
        {
            this.DistancePointSegment(ref point, ref vertexA, ref vertexC, ref distance1);
            this.DistancePointSegment(ref point, ref vertexB, ref vertexC, ref distance2);
            return (distance1 < distance2 ? distance1 : distance2);
        }
    }

    /// <summary>Squared distance to triangle from the offset of its first vertex and its edges</summary>
    private float DistanceSquaredToTriangle(ref Vector33 point, ref Vector33 diff, ref Vector33 edge0, ref Vector33 edge1, float a00, float a01, float a11)
    {
        // Expects diff = vertex0 - point and edge0, edge1 measured from vertex0, as ProcessChunk
        // passes them. The closest point is vertex0 + s * edge0 + t * edge1 with s, t >= 0 and s +
        // t <= 1. b0 and b1 are the linear terms of the squared-distance quadratic in s and t.
        float b0 = diff.X * edge0.X + diff.Y * edge0.Y + diff.Z * edge0.Z;
        float b1 = diff.X * edge1.X + diff.Y * edge1.Y + diff.Z * edge1.Z;
        float numer, denom, tmp0, tmp1;
        // a00 * a11 - a01 * a01 is never negative for real edges by the Cauchy-Schwarz inequality;
        // the clamp removes tiny negative results from rounding.
        float det = Math.Max(a00 * a11 - a01 * a01, 0); // ensure s,t >= 0
        // s and t here are the unconstrained minimizer scaled by det. Comparing s + t with det and
        // checking their signs sorts the minimizer into one of seven regions around the triangle,
        // each clamped to the nearest edge or corner below.
        float s = a01 * b1 - a11 * b0; // s*denom
        float t = a01 * b0 - a00 * b1; // t*denom
        // s + t <= det means the unscaled minimizer satisfies s + t <= 1, so only the s >= 0 and t
        // >= 0 constraints can be active: regions 0, 3, 4 and 5.
        if (s + t <= det)
        {
            if (s < 0)
            {
                if (t < 0) // region 4
                {
                    // Region 4 touches the corner at vertex0. The sign of b0 says whether the
                    // minimum runs along the s edge (t = 0) or the t edge (s = 0).
                    if (b0 < 0)
                    {
                        t = 0;
                        if (-b0 >= a00)
                        {
                            s = 1;
                        }
                        else
                        {
                            // Minimum of the quadratic along the edge t = 0: s = -b0 / a00, which
                            // is below 1 here because -b0 < a00.
                            s = -b0 / a00;
                        }
                    }
                    else
                    {
                        s = 0;
                        if (b1 >= 0)
                        {
                            t = 0;
                        }
                        else if (-b1 >= a11)
                        {
                            t = 1;
                        }
                        else
                        {
                            t = -b1 / a11;
                        }
                    }
                }
                else // region 3
                {
                    // Region 3 lies past the edge s = 0, so the point is clamped onto that edge
                    // with t in 0..1.
                    s = 0;
                    if (b1 >= 0)
                    {
                        t = 0;
                    }
                    else if (-b1 >= a11)
                    {
                        t = 1;
                    }
                    else
                    {
                        t = -b1 / a11;
                    }
                }
            }
            else if (t < 0) // region 5
            {
                // Region 5 lies past the edge t = 0, so s is clamped into 0..1 on that edge.
                t = 0;
                if (b0 >= 0)
                {
                    s = 0;
                }
                else if (-b0 >= a00)
                {
                    s = 1;
                }
                else
                {
                    s = -b0 / a00;
                }
            }
            else // region 0
            {
                // minimum at interior point
                s /= det;
                // Region 0 is the triangle's interior, so the scaled s and t are divided by det to
                // get the true parameters.
                t /= det;
            }
        }
        else if (s < 0) // region 2
        {
            // Region 2 is the corner at vertex0 + edge1 (s < 0, s + t > 1). tmp0 and tmp1 compare
            // the slopes toward the edge s + t = 1 and the edge s = 0 to pick which one holds the
            // minimum.
            tmp0 = a01 + b0;
            tmp1 = a11 + b1;
            if (tmp1 > tmp0)
            {
                numer = tmp1 - tmp0;
                // a00 - 2 * a01 + a11 is the squared length of edge1 - edge0, the third edge.
                // numer / denom is the minimum's position along it.
                denom = a00 - 2.0f * a01 + a11;
                if (numer >= denom)
                {
                    s = 1;
                    t = 0;
                }
                else
                {
                    s = numer / denom;
                    t = 1 - s;
                }
            }
            else
            {
                s = 0;
                if (tmp1 <= 0)
                {
                    t = 1;
                }
                else if (b1 >= 0)
                {
                    t = 0;
                }
                else
                {
                    t = -b1 / a11;
                }
            }
        }
        else if (t < 0) // region 6
        {
            // Region 6 mirrors region 2 at the corner vertex0 + edge0 (t < 0, s + t > 1), with the
            // roles of s and t swapped.
            tmp0 = a01 + b1;
            tmp1 = a00 + b0;
            if (tmp1 > tmp0)
            {
                numer = tmp1 - tmp0;
                denom = a00 - 2.0f * a01 + a11;
                if (numer >= denom)
                {
                    t = 1;
                    s = 0;
                }
                else
                {
                    t = numer / denom;
                    s = 1 - t;
                }
            }
            else
            {
                t = 0;
                if (tmp1 <= 0)
                {
                    s = 1;
                }
                else if (b0 >= 0)
                {
                    s = 0;
                }
                else
                {
                    s = -b0 / a00;
                }
            }
        }
        else // region 1
        {
            // Region 1 lies past the edge s + t = 1. The minimum is placed on that edge and
            // clamped to its end corners, with s = 0, t = 1 when numer <= 0.
            numer = a11 + b1 - a01 - b0;
            if (numer <= 0)
            {
                s = 0;
                t = 1;
            }
            else
            {
                denom = a00 - 2.0f * a01 + a11;
                if (numer >= denom)
                {
                    s = 1;
                    t = 0;
                }
                else
                {
                    s = numer / denom;
                    t = 1 - s;
                }
            }
        }
        // x = diff + s*edge0 + t*edge1
        float dx = diff.X + s * edge0.X + t * edge1.X;
        float dy = diff.Y + s * edge0.Y + t * edge1.Y;
        float dz = diff.Z + s * edge0.Z + t * edge1.Z;
        return dx * dx + dy * dy + dz * dz;
    }

    /// <summary>Squared distance point to segment</summary>
    private void DistancePointSegment(ref Vector33 point, ref Vector33 segmentStart, ref Vector33 segmentEnd, ref float distance)
    {
        float dx, dy, dz, fraction, sx, sy, sz;
        // p = end - point and S = end - start. fraction = (S · p) / |S|² measures from the end
        // toward the start, so 0 is the end and 1 is the start. Example: start (0,0,0), end
        // (2,0,0), point (0.5,1,0) give fraction 3 / 4 = 0.75, closest point (0.5,0,0) and squared
        // distance 1.
        float px = segmentEnd.X - point.X;
        float py = segmentEnd.Y - point.Y;
        float pz = segmentEnd.Z - point.Z;
        sx = segmentEnd.X - segmentStart.X;
        sy = segmentEnd.Y - segmentStart.Y;
        sz = segmentEnd.Z - segmentStart.Z;
        fraction = (sx * px + sy * py + sz * pz) / (sx * sx + sy * sy + sz * sz);
        dx = 0; dy = 0; dz = 0;
        // Below 0 the closest point is the end vertex; above 1 it is the start vertex.
        if (fraction < 0)
        {
            dx = point.X - segmentEnd.X;
            dy = point.Y - segmentEnd.Y;
            dz = point.Z - segmentEnd.Z;
            distance = dx * dx + dy * dy + dz * dz;
        }
        else if (fraction > 1)
        {
            dx = point.X - segmentStart.X;
            dy = point.Y - segmentStart.Y;
            dz = point.Z - segmentStart.Z;
            distance = dx * dx + dy * dy + dz * dz;
        }
        else
        {
            // fraction weights the start, matching how fraction was measured from the end.
            float qx = fraction * segmentStart.X + (1 - fraction) * segmentEnd.X;
            float qy = fraction * segmentStart.Y + (1 - fraction) * segmentEnd.Y;
            float qz = fraction * segmentStart.Z + (1 - fraction) * segmentEnd.Z;
            dx = point.X - qx;
            dy = point.Y - qy;
            dz = point.Z - qz;
            distance = dx * dx + dy * dy + dz * dz;
        }
    }

    /// <summary>Orientation of two 2D vectors with tie-breaking</summary>
    private static int Orient2D(double x1, double y1, double x2, double y2, out double area)
    {
        // area is the 2D cross product with its sign flipped: (1,0) with (0,1) gives 0 * 0 - 1 * 1
        // = -1, so -1 is returned.
        area = y1 * x2 - x1 * y2;
        if (area > 0) return 1;
        if (area < 0) return -1;
        // For exactly collinear vectors the coordinates break the tie. A point on a shared edge
        // then gets a non-zero sign, so it counts for one of the two triangles sharing that edge.
        // 0 is returned only when both vectors are equal.
        if (y2 > y1) return 1;
        if (y2 < y1) return -1;
        if (x1 > x2) return 1;
        if (x1 < x2) return -1;
        return 0;
    }

    /// <summary>2D triangle ray test V4</summary>
    private static bool PointInTriangle2D(double px, double py, double ax, double ay, double bx, double by, double cx, double cy, out double weightA, out double weightB, out double weightC)
    {
        weightA = 0;
        weightB = 0;
        weightC = 0;
        // The query point is moved to the origin, so each orientation below is the signed area of
        // the sub-triangle the point forms with one edge.
        ax -= px;
        bx -= px;
        cx -= px;
        ay -= py;
        by -= py;
        cy -= py;
        // weightA comes from edge B-C, so it is proportional to the sub-triangle opposite A. The
        // same holds for B and C. All three orientations must share the first sign for the point
        // to be inside.
        int sign = Orient2D(bx, by, cx, cy, out weightA);
        // A zero sign means B and C coincide relative to the point, and the triangle is rejected.
        if (sign == 0) { return false; }
        if (Orient2D(cx, cy, ax, ay, out weightB) != sign) { return false; }
        if (Orient2D(ax, ay, bx, by, out weightC) != sign) { return false; }
        double sum = weightA + weightB + weightC;
        // If the three areas cancel to zero, they cannot be normalized into weights, and an
        // exception is raised.
        if (sum == 0) { throw new Exception("2D triangle divisor is zero"); }
        // After dividing by the sum the weights add to 1 and are the point's barycentric
        // coordinates, which RasterizeTriangle uses to interpolate x.
        weightA /= sum; weightB /= sum; weightC /= sum;
        return true;
    }

    /// <summary>Distance at position optimized for cubemark</summary>
    private float Interpolate(ref Vector33 position, int x, int y, int z, ref Vector33 corner, float offset)
    {
        float[][][] grid = this.Distances;
        // Maps position from the cell whose minimum corner is corner to -1..1 per axis. x, y and z
        // must be at most Count - 2, since x + 1, y + 1 and z + 1 are read.
        var local = (position - corner) * this.twoOverSize - Vector33.One;
        float sum = 0;
        float x0 = 1 - local.X; float x1 = 1 + local.X;
        float y0 = 1 - local.Y; float y1 = 1 + local.Y;
        float z0 = 1 - local.Z; float z1 = 1 + local.Z;
        // Trilinear weights (1 ± u)(1 ± v)(1 ± w) sum to 8, hence the factor 0.125. At the cell
        // center every weight is 1 and the result is the average of the eight corners. At the
        // minimum corner u = v = w = -1, so only grid[x][y][z] gets weight 8 and is returned
        // unchanged.
        sum += x0 * y0 * z0 * grid[x][y][z];
        sum += x1 * y0 * z0 * grid[x + 1][y][z];
        sum += x1 * y1 * z0 * grid[x + 1][y + 1][z];
        sum += x0 * y1 * z0 * grid[x][y + 1][z];
        sum += x0 * y0 * z1 * grid[x][y][z + 1];
        sum += x1 * y0 * z1 * grid[x + 1][y][z + 1];
        sum += x1 * y1 * z1 * grid[x + 1][y + 1][z + 1];
        sum += x0 * y1 * z1 * grid[x][y + 1][z + 1];
        // offset is subtracted from the interpolated value, so callers can move the zero level,
        // for example to test against a surface offset from the mesh.
        return 0.125f * sum - offset;
    }

    /// <summary>Query a voxel for CubeMark</summary>
    private DataBuffers GetCell(int x, int y, int z)
    {
        // An index equal to a count yields null. Any other index must be at most Count - 2, since
        // the cell reads x + 1, y + 1 and z + 1.
        if (x == this.CountX || y == this.CountY || z == this.CountZ) return null;
        DataBuffers cell = new DataBuffers();
        double x0 = this.Origin.X + this.VoxelSize * x;
        double y0 = this.Origin.Y + this.VoxelSize * y;
        double z0 = this.Origin.Z + this.VoxelSize * z;
        double x1 = this.Origin.X + this.VoxelSize * (x + 1);
        double y1 = this.Origin.Y + this.VoxelSize * (y + 1);
        double z1 = this.Origin.Z + this.VoxelSize * (z + 1);
        // Corner order: 0 to 3 walk the y0 face as (x0,z0), (x1,z0), (x1,z1), (x0,z1), and 4 to 7
        // repeat that on the y1 face. Weights use the same order, so Entries[i] and Weights[i]
        // describe the same corner.
        cell.Entries[0].X = x0; cell.Entries[0].Y = y0; cell.Entries[0].Z = z0;
        cell.Entries[1].X = x1; cell.Entries[1].Y = y0; cell.Entries[1].Z = z0;
        cell.Entries[2].X = x1; cell.Entries[2].Y = y0; cell.Entries[2].Z = z1;
        cell.Entries[3].X = x0; cell.Entries[3].Y = y0; cell.Entries[3].Z = z1;
        cell.Entries[4].X = x0; cell.Entries[4].Y = y1; cell.Entries[4].Z = z0;
        cell.Entries[5].X = x1; cell.Entries[5].Y = y1; cell.Entries[5].Z = z0;
        cell.Entries[6].X = x1; cell.Entries[6].Y = y1; cell.Entries[6].Z = z1;
        cell.Entries[7].X = x0; cell.Entries[7].Y = y1; cell.Entries[7].Z = z1;
        cell.Weights[0] = this.Distances[x][y][z];
        cell.Weights[1] = this.Distances[x + 1][y][z]; cell.Weights[2] = this.Distances[x + 1][y][z + 1];
        cell.Weights[3] = this.Distances[x][y][z + 1]; cell.Weights[4] = this.Distances[x][y + 1][z];
        cell.Weights[5] = this.Distances[x + 1][y + 1][z]; cell.Weights[6] = this.Distances[x + 1][y + 1][z + 1]; cell.Weights[7] = this.Distances[x][y + 1][z + 1];
        return cell;
    }

    /// <summary>Ray against axis aligned box</summary>
    private bool IntersectBox(ref InverseRay ray, ref Vector33 min, ref Vector33 max, out float tNear, out float tFar)
    {
        // Slab test: each axis gives the ray parameters where it crosses that axis's two bounding
        // planes, using the precomputed inverse direction.
        float x0 = (min.X - ray.Origin.X) * ray.InverseDirection.X;
        float x1 = (max.X - ray.Origin.X) * ray.InverseDirection.X;
        float y0 = (min.Y - ray.Origin.Y) * ray.InverseDirection.Y;
        float y1 = (max.Y - ray.Origin.Y) * ray.InverseDirection.Y;
        float z0 = (min.Z - ray.Origin.Z) * ray.InverseDirection.Z;
        float z1 = (max.Z - ray.Origin.Z) * ray.InverseDirection.Z;
        // A zero direction component with the origin on a slab plane gives 0 * infinity = NaN.
        // Replacing it with float.MinValue keeps the min/max steps below well defined.
        if (float.IsNaN(x0)) x0 = float.MinValue;
        if (float.IsNaN(x1)) x1 = float.MinValue;
        if (float.IsNaN(y0)) y0 = float.MinValue;
        if (float.IsNaN(y1)) y1 = float.MinValue;
        if (float.IsNaN(z0)) z0 = float.MinValue;
        if (float.IsNaN(z1)) z1 = float.MinValue;
        // tNear is the latest entry over the three slabs and tFar the earliest exit. The ray hits
        // the box only where tNear <= tFar and the exit is not behind the origin.
        tNear = Math.Max(Math.Max(Math.Min(x0, x1), Math.Min(y0, y1)), Math.Min(z0, z1));
        tFar = Math.Min(Math.Min(Math.Max(x0, x1), Math.Max(y0, y1)), Math.Max(z0, z1));
        // tNear may be negative when the ray origin is inside the box; that still counts as a hit.
        if (tFar < 0) return false;
        if (tNear > tFar) return false;
        return true;
    }

    /// <summary>Draw debug points where the field changes sign along grid edges</summary>
    private void DrawSurfaceCrossings()
    {
        DebugDraw.FlushAll();
        int z, y, x;
        // Loops stop at Count - 2 so that x + 1, y + 1 and z + 1 stay in range.
        for (z = 0; z < this.CountZ - 1; z++)
        {
            for (y = 0; y < this.CountY - 1; y++)
            {
                for (x = 0; x < this.CountX - 1; x++)
                {
                    var z1 = z + 1;
                    var y1 = y + 1;
                    var x1 = x + 1;
                    float v000 = this.Distances[x][y][z];
                    float v100 = this.Distances[x1][y][z];
                    float v110 = this.Distances[x1][y1][z];
                    float v010 = this.Distances[x][y1][z];
                    float v001 = this.Distances[x][y][z1];
                    float v101 = this.Distances[x1][y][z1];
                    float v111 = this.Distances[x1][y1][z1];
                    float v011 = this.Distances[x][y1][z1];
                    // Each cell tests its 12 edges: four along x, four along y and four along z.
                    // Each starts at the corner whose coordinate on that axis is smaller.
                    var p000 = new Vector33(x * this.VoxelSize, y * this.VoxelSize, z * this.VoxelSize) + this.Origin;
                    this.DrawEdgeCrossing(ref v000, ref v100, ref p000, true, false, false);
                    var p010 = p000 + new Vector33(0, this.VoxelSize, 0);
                    this.DrawEdgeCrossing(ref v010, ref v110, ref p010, true, false, false);
                    var p001 = p000 + new Vector33(0, 0, this.VoxelSize);
                    this.DrawEdgeCrossing(ref v001, ref v101, ref p001, true, false, false);
                    var p011 = p000 + new Vector33(0, this.VoxelSize, this.VoxelSize);
                    this.DrawEdgeCrossing(ref v011, ref v111, ref p011, true, false, false);
                    this.DrawEdgeCrossing(ref v000, ref v010, ref p000, false, true, false);
                    this.DrawEdgeCrossing(ref v001, ref v011, ref p001, false, true, false);
                    var p100 = p000 + new Vector33(this.VoxelSize, 0, 0);
                    this.DrawEdgeCrossing(ref v100, ref v110, ref p100, false, true, false);
                    var p101 = p000 + new Vector33(this.VoxelSize, 0, this.VoxelSize);
                    this.DrawEdgeCrossing(ref v101, ref v111, ref p101, false, true, false);
                    this.DrawEdgeCrossing(ref v000, ref v001, ref p000, false, false, true);
                    this.DrawEdgeCrossing(ref v100, ref v101, ref p100, false, false, true);
                    var p110 = p000 + new Vector33(this.VoxelSize, this.VoxelSize, 0);
                    this.DrawEdgeCrossing(ref v110, ref v111, ref p110, false, false, true);
                    this.DrawEdgeCrossing(ref v010, ref v011, ref p010, false, false, true);
                }
            }
        }
    }

    /// <summary>Test edge</summary>
    private void DrawEdgeCrossing(ref float value0, ref float value1, ref Vector33 position, bool alongX, bool alongY, bool alongZ)
    {
        // Math.Sign gives 0 for an exact zero, so a zero next to a non-zero value also counts as a
        // sign change.
        if (Math.Sign(value0) == Math.Sign(value1)) return;
        // Linear root along the edge. Example: values -1 and 3 with VoxelSize 0.5 give 1 / 4 * 0.5
        // = 0.125 from the edge start.
        float offset = Math.Abs(value0) / (Math.Abs(value0) + Math.Abs(value1)) * this.VoxelSize;
        var point = position;
        if (alongX) point.X += offset;
        else if (alongY) point.Y += offset;
        else point.Z += offset;
        DebugDraw.AddPoint(point, false, SkiaSharp.SKColors.Black, 13, null);
    }

    /// <summary>Test voxel</summary>
    private void DrawVoxel(Vector33 from, Vector33 to, SKColor color, float width, int x, int y, int z)
    {
        // The line object is created with the given width and not kept.
        new DebugLine(from, to) { Width = width };
        // Labels the eight corners of cell (x, y, z) with their stored values rounded to whole
        // numbers, so x, y and z must be at most Count - 2.
        for (int i = x; i <= x + 1; i++)
        {
            for (int j = y; j <= y + 1; j++)
            {
                for (int k = z; k <= z + 1; k++)
                {
                    var point = new Vector33(i * this.VoxelSize, j * this.VoxelSize, k * this.VoxelSize) + this.Origin;
                    var label = this.Distances[i][j][k].ToString("0");
                    DebugDraw.AddPoint(point, true, SKColors.Black, 5, label);
                }
            }
        }
    }

    /// <summary>Normal of the nearest surface triangle in the voxel at position</summary>
    public Vector33 NearestSurfacePoint(ref Vector33 position)
    {
        // look for surface field supported voxels
        Vector33 cellPosition = (position - this.Origin) / this.VoxelSize;
        // Clamping to Count - 2 keeps the cell inside the grid, so positions outside the box use
        // the nearest border cell.
        int x = MathUtil.ClampValue((int)Math.Floor(cellPosition.X), 0, this.CountX - 2);
        int y = MathUtil.ClampValue((int)Math.Floor(cellPosition.Y), 0, this.CountY - 2);
        int z = MathUtil.ClampValue((int)Math.Floor(cellPosition.Z), 0, this.CountZ - 2);
        Vector33 result;
        {
            float minDistance, distance;
            // get voxel data
            var cell = this.GetCell(x, y, z); // function 4D
            // The triangles come from the mesher's reconstruction for this one cell, not from the
            // source mesh.
            var mesher = new MarchingCubesMesher(this, 0, true); // function 3D(4D)
            var triangles = mesher.CollectCellTriangles(cell); // TRIs of CubeMark
            // Stays Vector33.Zero when the cell yields no triangles.
            result = Vector33.Zero;
            minDistance = float.MaxValue; // min distance
            foreach (var triangle in triangles)
            {
                triangle.ComputeNormal();
                // Triangles are compared by the squared distance from position to their closest
                // point, and the normal of the nearest one is kept.
                distance = (CurveMath.ClosestPointOnTriangle(triangle.VertexA, triangle.VertexB, triangle.VertexC, triangle.GetNormal(), position) - position).LengthSquared();
                if (distance < minDistance)
                {
                    result = triangle.GetNormal();
                    minDistance = distance;
                }
            }
        }
        return result;
    }

    /// <summary>Ray on TIN</summary>
    public bool IntersectSegment(ref Vector33 start, ref Vector33 end, float offset, List<Vector4> hits)
    {
        // raymarch test AABBs of finite TIN2Field nodes of voxels, direct ray test voxels inside on TIN2Field

        #region Locals
        float startValue, endValue;
        Vector33 startCell, endCell;
        float size;
        int z, y, x;
        float length;
        Vector33 clippedStart;
        int maxX, maxY, maxZ;
        float tNear;
        Vector33 clippedEnd; int minX, minY, minZ;
        float tFar, weight, param;
        Vector33 gridOrigin, cellMin, cellMax;
        float tEnter, tExit;
        bool found;
        Vector33 nearPoint, farPoint;
        int sign;
        #endregion Locals

        // get ray fraction and inters
        var ray = new InverseRay(start, end - start);
        // ray keeps the unclipped start. tEnter and tExit are compared with length, so this code
        // treats the ray parameter in the same units as the segment length.
        var delta = (end - start); length = delta.Length();
        tEnter = 0; tExit = 0;
        // A segment whose line misses the padded box Origin..originMax reports no hit.
        if (!this.IntersectBox(ref ray, ref this.Origin, ref this.originMax, out tEnter, out tExit)) return false;
        clippedStart = start; clippedEnd = end;
        // Both clipped ends are pulled 0.0001 along the direction, to lie just inside the box
        // rather than on its faces.
        if (tEnter > 0) clippedStart = ray.PointAt(tEnter) + ray.Direction * 0.0001f;
        if (length > tExit) clippedEnd = ray.PointAt(tExit) - ray.Direction * 0.0001f;
        delta = (clippedEnd - clippedStart); length = delta.Length();

        // get bounding box voxels
        startCell = (clippedStart - this.Origin) / this.VoxelSize; endCell = (clippedEnd - this.Origin) / this.VoxelSize;
        minX = MathUtil.ClampValue((int)Math.Floor(Math.Min(startCell.X, endCell.X)), 0, this.CountX - 1);
        maxX = MathUtil.ClampValue((int)Math.Ceiling(Math.Max(startCell.X, endCell.X)), 0, this.CountX - 1);
        minY = MathUtil.ClampValue((int)Math.Floor(Math.Min(startCell.Y, endCell.Y)), 0, this.CountY - 1);
        maxY = MathUtil.ClampValue((int)Math.Ceiling(Math.Max(startCell.Y, endCell.Y)), 0, this.CountY - 1);
        minZ = MathUtil.ClampValue((int)Math.Floor(Math.Min(startCell.Z, endCell.Z)), 0, this.CountZ - 1);
        maxZ = MathUtil.ClampValue((int)Math.Ceiling(Math.Max(startCell.Z, endCell.Z)), 0, this.CountZ - 1);
        // The loops below run from min up to but not including max, so equal bounds would visit no
        // cells. They are widened by one, toward the inside at the last index.
        if (minX == maxX) { if (maxX < this.CountX - 1) maxX++; else minX--; }
        if (minY == maxY) { if (maxY < this.CountY - 1) maxY++; else minY--; }
        if (minZ == maxZ) { if (maxZ < this.CountZ - 1) maxZ++; else minZ--; }

        // raymarch
        size = this.VoxelSize; gridOrigin = this.Origin; tNear = 0; tFar = 0;
        var clippedRay = new InverseRay(clippedStart, clippedEnd - clippedStart);
        found = false;
        cellMin = Vector33.Zero;
        cellMax = Vector33.Zero;
        nearPoint = Vector33.Zero;
        farPoint = Vector33.Zero;
        // Every cell in the index box is tested, not only those the ray passes through. Cells the
        // ray misses are dropped by IntersectBox.
        for (z = minZ; z < maxZ; z++)
        {
            for (y = minY; y < maxY; y++)
            {
                for (x = minX; x < maxX; x++)
                {
                    cellMin.X = x * size + gridOrigin.X;
                    cellMin.Y = y * size + gridOrigin.Y;
                    cellMin.Z = z * size + gridOrigin.Z;
                    cellMax.X = cellMin.X + size;
                    cellMax.Y = cellMin.Y + size;
                    cellMax.Z = cellMin.Z + size;
                    var hit = this.IntersectBox(ref clippedRay, ref cellMin, ref cellMax, out tNear, out tFar);
                    // tNear at or past the clipped length means the ray enters this cell only
                    // beyond the segment end.
                    if (!hit || tNear >= length) continue;
                    if (length < tFar) tFar = length;
                    if (tNear < 0) tNear = 0;
                    nearPoint = clippedRay.PointAt(tNear); farPoint = clippedRay.PointAt(tFar);
                    // Values at the entry and exit points of this cell, shifted by offset, so the
                    // zero level sits at the offset surface.
                    startValue = this.Interpolate(ref nearPoint, x, y, z, ref cellMin, offset);
                    endValue = this.Interpolate(ref farPoint, x, y, z, ref cellMin, offset);
                    // A cell with no negative value at either end is not a hit. One negative end
                    // sets found, even without a sign change.
                    if (!(startValue < 0 || endValue < 0)) continue;
                    // opposite signs or straights
                    found = true;
                    if (hits == null) continue;
                    // Only a change of sign between entry and exit adds a crossing; cells that are
                    // negative at both ends set found only.
                    if (startValue >= 0 && endValue < 0 || endValue >= 0 && startValue < 0)
                    {
                        sign = 1;
                        // W is positive where the value drops below zero along the ray (entering)
                        // and negative where it rises back (leaving).
                        if (endValue >= 0 && startValue < 0) sign = -1;
                        startValue = Math.Abs(startValue); endValue = Math.Abs(endValue); weight = 1 / (startValue + endValue);
                        param = startValue * weight * tNear + endValue * weight * tFar;
                        // Example: start value 1 and end value -3 give weight 0.25, so the point
                        // is 0.25 * farPoint + 0.75 * nearPoint, a quarter of the way from near to
                        // far. Linear interpolation puts the zero there.
                        var crossing = new Vector4(startValue * weight * farPoint + endValue * weight * nearPoint, sign * param);
                        hits.Add(crossing);
                    }
                }
            }
        }
        return found;
    }

    /// <summary>Ray at TIN</summary>
    public void CollectSegments(ref Vector33 start, ref Vector33 end, float offset, List<Vector4> hits, List<Span2> segments, bool skipFirstOnEmpty, float tolerance)
    {
        // the idea is to order all intersections and ignore ones close together: for sweeps
        if (!this.IntersectSegment(ref start, ref end, offset, hits)) return;
        // hits may already hold entries from the caller; all of them are sorted together.
        if (hits.Count == 0) return;
        // Sorted by the magnitude of W, the interpolated ray parameter from IntersectSegment, with
        // its sign dropped.
        var sorted = hits.OrderBy(b => Math.Abs(b.W)).ToList();
        int i;
        var segmentStart = start;
        // If the earliest crossing is a leaving one (negative W), the segment starts at that
        // crossing instead of at start.
        if (sorted[0].W < 0)
        {
            segmentStart = sorted[0].Xyz();
            sorted.RemoveAt(0); // remove the outside-running intersection
        }
        bool isOpen = true; // next take has first is true
        // reference is never updated in the loop, so every crossing is compared with the first
        // segment start.
        var reference = segmentStart;
        for (i = 0; i < sorted.Count; i++)
        {
            // Only the Z coordinate is compared. Crossings whose height is within tolerance of the
            // reference are dropped, whatever their X and Y.
            if (Math.Abs(sorted[i].Z - reference.Z) < tolerance) continue; // skip close points
            if (isOpen)
            {
                isOpen = false;
                // With skipFirstOnEmpty set, the first closed segment is dropped while the
                // caller's segments list is still empty.
                if (!skipFirstOnEmpty || segments.Count != 0)
                {
                    segments.Add(new Span2(segmentStart, sorted[i].Xyz())); // front take
                }
            }
            else
            {
                segmentStart = sorted[i].Xyz();
                isOpen = true;
            }
        }
        // An open segment left at the end is closed at the point with segmentStart's Xy() and Z =
        // 0.
        if (isOpen) { segments.Add(new Span2(segmentStart, new Vector33(segmentStart.Xy(), 0))); } // missing back take
    }

    /// <summary>Distance at position</summary>
    public float SampleValue(ref Vector33 position)
    {
        // look for a surface near voxel
        var cellPosition = (position - Origin) / VoxelSize;
        // Clamped to Count - 2 like the other queries. Positions outside the grid use the nearest
        // border cell, where the trilinear weights go outside 0..2 and the result extrapolates
        // linearly.
        int x = MathUtil.ClampValue((int)Math.Floor(cellPosition.X), 0, CountX - 2);
        int y = MathUtil.ClampValue((int)Math.Floor(cellPosition.Y), 0, CountY - 2);
        int z = MathUtil.ClampValue((int)Math.Floor(cellPosition.Z), 0, CountZ - 2);
        var corner = new Vector33(x * VoxelSize, y * VoxelSize, z * VoxelSize) + Origin;
        // Offset 0, so the stored field value itself is interpolated, with any negative sign
        // ApplySigns set.
        float value = this.Interpolate(ref position, x, y, z, ref corner, 0);
        return value;
    }

    /// <summary>
    /// After this, every query maps positions through the shifted Origin and so sees the same field
    /// moved by offset.
    /// </summary>
    public void Translate(ref Vector33 offset)
    {
        // Origin and originMax move; stored values and crossing counts stay as they are.
        this.Origin += offset;
        this.originMax += offset;
    }

    /// <summary>
    /// Component form of the Translate above.
    /// </summary>
    public void Translate(float x, float y, float z)
    {
        // Origin and originMax move; stored values and crossing counts stay as they are.
        this.Origin.X += x;
        this.Origin.Y += y;
        this.Origin.Z += z;
        this.originMax.X += x;
        this.originMax.Y += y;
        this.originMax.Z += z;
    }
    #endregion Methods


    #region Classes
    /// <summary>Holds data and methods for thread use</summary>
    private sealed class DistanceSweepContext
    {
        #region Variables
        /// <summary>
        /// Triangles handled per ProcessChunk call; chunk c covers indices c * ChunkSize up to
        /// ItemCount.
        /// </summary>
        public int ChunkSize; // range
        public int ItemCount; // count of triangles
        public VoxelSdfGrid Owner; // instance
        public Vector33[] Vertices; // vertex positions
        public Vector33[] Normals; // triangle normals
        public Vector33[] localVertices; // vertex positions in voxel units
        /// <summary>
        /// Voxels added around each triangle's bounding box before its distances are computed.
        /// </summary>
        public int Radius; // finite amount voxels length
        public float CellSize; // voxel size
        public Vector33 GridOrigin; // matrix start minimum
        public int HalfX; // half voxels matrix depth
        public int HalfY; // half voxels matrix height
        /// <summary>
        /// Maximum distance from a triangle's plane for a voxel to be tested against that triangle.
        /// </summary>
        public float Threshold; // matrix dimension to test
        public int HalfZ; // half voxels matrix width
        /// <summary>
        /// Eight locks, one per octant split by HalfZ on x, HalfX on y and HalfY on z.
        /// </summary>
        public object[] locks; // thread blocking
        #endregion Variables

        #region Methods
        /// <summary>
        /// For each triangle in the chunk, visits the voxels of its bounding box grown by Radius.
        /// Each visited voxel is lowered to the triangle's squared distance when that is smaller
        /// than what is stored.
        /// </summary>
        internal void ProcessChunk(int chunk, System.Threading.Tasks.ParallelLoopState state) // race condition tested and fine
        {
            for (int offset = 0; offset < this.ChunkSize; offset++)
            {
                int index = chunk * this.ChunkSize + offset;
                if (index >= this.ItemCount) return;
                if (this.Owner.AbortRequested) return; // abort check
                // The triangle list is fetched from the mesh again for each vertex id.
                int i0 = this.Owner.mesh.GetTriangles()[index].Vertices.I;
                int i1 = this.Owner.mesh.GetTriangles()[index].Vertices.J;
                int i2 = this.Owner.mesh.GetTriangles()[index].Vertices.K;
                Vector33 v0 = this.Vertices[i0]; Vector33 v1 = this.Vertices[i1]; Vector33 v2 = this.Vertices[i2];
                // Normals are indexed by triangle, matching how the constructor's normal array is
                // used.
                Vector33 normal = this.Normals[index];
                Vector33 l0 = this.localVertices[i0]; Vector33 l1 = this.localVertices[i1]; Vector33 l2 = this.localVertices[i2];
                Vector33 edge0 = v1 - v0; Vector33 edge1 = v2 - v0;
                // Edge dot products depend only on the triangle, so they are computed once here
                // and reused for every voxel in DistanceSquaredToTriangle.
                float a00 = Vector33.InnerProduct(ref edge0, ref edge0), a01 = Vector33.InnerProduct(ref edge0, ref edge1), a11 = Vector33.InnerProduct(ref edge1, ref edge1);
                // Truncation to int, minus Radius, and a max side of + Radius + 1 make the box
                // cover at least Radius voxels past the triangle on every side, clamped to the
                // grid.
                int minX = MathUtil.ClampValue((int)MathUtil.Min3(l0.X, l1.X, l2.X) - this.Radius, 0, this.Owner.CountX - 1);
                int maxX = MathUtil.ClampValue((int)MathUtil.Max3(l0.X, l1.X, l2.X) + this.Radius + 1, 0, this.Owner.CountX - 1);
                int minY = MathUtil.ClampValue((int)MathUtil.Min3(l0.Y, l1.Y, l2.Y) - this.Radius, 0, this.Owner.CountY - 1);
                int maxY = MathUtil.ClampValue((int)MathUtil.Max3(l0.Y, l1.Y, l2.Y) + this.Radius + 1, 0, this.Owner.CountY - 1);
                int minZ = MathUtil.ClampValue((int)MathUtil.Min3(l0.Z, l1.Z, l2.Z) - this.Radius, 0, this.Owner.CountZ - 1);
                int maxZ = MathUtil.ClampValue((int)MathUtil.Max3(l0.Z, l1.Z, l2.Z) + this.Radius + 1, 0, this.Owner.CountZ - 1);
                Vector33 position = Vector33.Zero, diff = Vector33.Zero;
                float current = float.MaxValue, planeDistance = float.MaxValue, distance = float.MaxValue;
                for (int z = minZ; z <= maxZ; z++)
                {
                    position.Z = z * this.CellSize + this.GridOrigin.Z;
                    // diff = v0 - voxel position, built one axis per loop level so each inner step
                    // updates only X.
                    diff.Z = v0.Z - position.Z;
                    for (int y = minY; y <= maxY; y++)
                    {
                        // The y and z bits of the lock index are fixed for the whole inner x loop;
                        // the x bit is added per voxel.
                        int lockBits = (y >= this.HalfX ? 1 : 0) | (z < this.HalfY ? 0 : 2);
                        position.Y = y * this.CellSize + this.GridOrigin.Y;
                        diff.Y = v0.Y - position.Y;
                        for (int x = minX; x <= maxX; x++)
                        {
                            current = this.Owner.Distances[x][y][z];
                            position.X = x * this.CellSize + this.GridOrigin.X;
                            diff.X = v0.X - position.X;
                            // |diff · normal| is the distance from the voxel to the triangle's
                            // plane when the normal is unit length. That is a lower bound on the
                            // distance to the triangle, so if its square already reaches the
                            // stored value the exact test is skipped.
                            planeDistance = Math.Abs(diff.X * normal.X + diff.Y * normal.Y + diff.Z * normal.Z);
                            if (planeDistance * planeDistance >= current || planeDistance > this.Threshold) continue;
                            distance = this.Owner.DistanceSquaredToTriangle(ref position, ref diff, ref edge0, ref edge1, a00, a01, a11);
                            // current was read without a lock, so it only pre-filters. The lock
                            // below compares against the stored value again before writing,
                            // keeping the minimum when several triangles write the same voxel.
                            if (distance >= current) continue;
                            int lockIndex = lockBits | (x < this.HalfZ ? 0 : 4);
                            lock (this.locks[lockIndex]) { if (distance < this.Owner.Distances[x][y][z]) this.Owner.Distances[x][y][z] = distance; }
                        }
                    }
                }
            }
        }
        #endregion Methods

    }

    /// <summary>Holds data and methods for thread use</summary>
    private sealed class RasterContext
    {
        #region Variables
        public VoxelSdfGrid Owner; // instance
        public double MinX;
        public double InverseSize; // reciprocal of voxel size for simplification
        public double MinY;
        public double MinZ;
        public int HalfX; // half voxels matrix depth
        public int HalfY; // half voxels matrix height
        public object[] locks; // thread blocking
        #endregion Variables

        #region Methods
        /// <summary>
        /// Projects one triangle onto the y-z plane in voxel units. For each integer (y, z) grid
        /// line inside it, adds a crossing step at the first voxel at or past the point where the
        /// triangle crosses that line.
        /// </summary>
        internal void RasterizeTriangle(int index) // race condition tested and fine
        {
            // Only triangles whose index is a multiple of 100 read AbortRequested, and only those
            // return early.
            if (index % 100 == 0 && this.Owner.AbortRequested) return; // abort check
            var ids = this.Owner.mesh.GetTriangles()[index].Vertices; var corners = new[] { this.Owner.vertices[ids.I], this.Owner.vertices[ids.J], this.Owner.vertices[ids.K] }; var normal = this.Owner.normals[index];
            // The step is +1 unless normal.X is positive. ApplySigns adds these along +x, so a
            // face whose normal points toward -x starts a positive run.
            short step = 1; if (normal.X > 0) step = -1;
            var p0 = new Point3D2((double)corners[0].X, (double)corners[0].Y, (double)corners[0].Z);
            var p1 = new Point3D2((double)corners[1].X, (double)corners[1].Y, (double)corners[1].Z);
            var p2 = new Point3D2((double)corners[2].X, (double)corners[2].Y, (double)corners[2].Z);
            double x0 = (p0[0] - this.MinX) * this.InverseSize, y0 = (p0[1] - this.MinY) * this.InverseSize, z0 = (p0[2] - this.MinZ) * this.InverseSize;
            double x1 = (p1[0] - this.MinX) * this.InverseSize, y1 = (p1[1] - this.MinY) * this.InverseSize, z1 = (p1[2] - this.MinZ) * this.InverseSize;
            double x2 = (p2[0] - this.MinX) * this.InverseSize, y2 = (p2[1] - this.MinY) * this.InverseSize, z2 = (p2[2] - this.MinZ) * this.InverseSize;
            // Ceiling of the min and Floor of the max select exactly the integer grid lines inside
            // the projected y and z range.
            int minY = MathUtil.ClampValue((int)Math.Ceiling(MathUtil.Min3(y0, y1, y2)), 0, this.Owner.CountY - 1);
            int maxY = MathUtil.ClampValue((int)Math.Floor(MathUtil.Max3(y0, y1, y2)), 0, this.Owner.CountY - 1);
            int minZ = MathUtil.ClampValue((int)Math.Ceiling(MathUtil.Min3(z0, z1, z2)), 0, this.Owner.CountZ - 1);
            int maxZ = MathUtil.ClampValue((int)Math.Floor(MathUtil.Max3(z0, z1, z2)), 0, this.Owner.CountZ - 1);
            for (int z = minZ; z <= maxZ; z++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    int lockIndex = (y >= this.HalfX ? 1 : 0) | (z < this.HalfY ? 0 : 2);
                    // Grid line (y, z) is tested against the projected triangle. The barycentric
                    // weights then give the crossing's x in voxel units.
                    if (VoxelSdfGrid.PointInTriangle2D(y, z, y0, z0, y1, z1, y2, z2, out double w0, out double w1, out double w2))
                    {
                        // Ceiling moves the step to the first voxel at or past the crossing.
                        // Example: a crossing at x = 3.2 marks voxel 4, so voxels 4 and up see the
                        // change in ApplySigns.
                        int x = (int)Math.Ceiling(w0 * x0 + w1 * x1 + w2 * x2); // flipped sign correctly when straight
                        if (x < 0)
                        {
                            // A crossing before the grid start is put on voxel 0, so it affects
                            // the whole row.
                            lock (this.locks[lockIndex]) { this.Owner.hitCounts[0][y][z] += step; }
                        }
                        else if (x < this.Owner.CountX)
                        {
                            // Crossings at or past CountX are dropped, since no voxel in the row
                            // lies beyond them.
                            lock (this.locks[lockIndex]) { this.Owner.hitCounts[x][y][z] += step; }
                        }
                    }
                }
            }
        }
        #endregion Methods
    }
    #endregion Classes
}
