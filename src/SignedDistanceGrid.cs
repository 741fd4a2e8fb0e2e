/*
 * Builds a signed distance field on a regular grid around a triangle mesh and answers queries
 * against it. Compute runs InitGrid, MarkDistances, MarkCrossings and PropagateSigns in that
 * order: unsigned distances go to nodes near each triangle, surface crossings are counted along X
 * rows, and a running sum along each row negates the nodes it counts as inside. Queries read
 * Distances through trilinear interpolation inside one cell. SampleAt samples a single point,
 * ClipSegment and ClipSegmentHits walk a segment cell by cell and record where the field changes
 * sign, CollectCrossings turns those crossings into segments, and FindNearestVertex triangulates
 * one cell. Queries need Compute to have finished and ReleaseGrids not to have run since.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;

internal sealed class SignedDistanceGrid {
	/// <summary>
	/// Edge length of one cubic cell; nodes sit at GridStart + index * CellSize.
	/// </summary>
	public float CellSize;
	float cellDiagonal;
	float paddingSize;
	/// <summary>
	/// Whole cells of margin added on each side of the mesh bounds; InitGrid recomputes it from
	/// PaddingDistance.
	/// </summary>
	int paddingCells;
	public bool Enabled;
	Mesh mesh;
	bool useForHoles;
	/// <summary>
	/// Lower corner of the node grid; gridEnd is the far corner of the box that the segment queries
	/// clip against.
	/// </summary>
	public Vector3 GridStart;
	Vector3 gridEnd;
	public int SizeX;
	public int SizeY;
	public int SizeZ;
	/// <summary>
	/// Starting value for every node, the sum of the three grid side lengths, which is at least the
	/// grid's diagonal length and so exceeds any distance measured inside it.
	/// </summary>
	float infinity;
	/// <summary>
	/// 2 / CellSize, which maps a point inside a cell to the range -1..1 on each axis in
	/// Interpolate.
	/// </summary>
	float inverseHalfCell;
	/// <summary>
	/// Per-node count of surface crossings; MarkCrossings adds +1 or -1 at the first node past each
	/// crossing along +X, and PropagateSigns sums the counts.
	/// </summary>
	short[][][] plusMinus;
	/// <summary>
	/// Node values indexed [x][y][z]: negative inside, positive outside, and the infinity value
	/// where no triangle came close enough.
	/// </summary>
	public float[][][] Distances;
	/// <summary>
	/// Checked between stages and inside the parallel loops, so another thread can set it to stop
	/// Compute early, which leaves the arrays partly filled.
	/// </summary>
	public bool IsCancelled;
	public float PaddingDistance;
	public bool CanCreateNewTriangles;
	Vector3[] vertices;
	Vector3[] faceNormals;
	public bool ShowDebug;
	public SignedDistanceGrid(Mesh source, float cellSize, bool forHoles, float padding = 0f, bool allowNewTriangles = false, Vector3[] customVertices = null) {
		CellSize = cellSize;
		// Length of a cell's space diagonal, sqrt(3) * CellSize.
		cellDiagonal = (float)Math.Sqrt (3) * CellSize;
		inverseHalfCell = 2f / CellSize;
		useForHoles = forHoles;
		mesh = source;
		paddingCells = 1;
		PaddingDistance = padding;
		CanCreateNewTriangles = allowNewTriangles;
		// The grid's bounds are taken in the mesh's world frame (its transform applied): the distances
		// and crossings are too, from these vertices, as the twin VoxelSdfGrid takes transformed vertices and normals.
		if (customVertices != null) {
			vertices = customVertices;
		}
		else {
			vertices = source.GetWorldVertices ();
		}
		// Caches one normal per face, indexed by face number, for the plane-distance test in
		// MarkDistances.
		faceNormals = Enumerable.Range (0, source.GetFaces ().Length).Select (source.GetFaceNormal).ToArray ();
	}
	/// <summary>
	/// Drops both arrays; any later query that reads Distances will throw until Compute runs again.
	/// </summary>
	public void ReleaseGrids() {
		Distances = null;
		plusMinus = null;
	}
	/// <summary>
	/// The stages must run in this order because each reads what the previous one wrote. A set
	/// IsCancelled stops the run between stages, and each stage's time is logged in milliseconds.
	/// </summary>
	public void Compute() {
		Stopwatch stopwatch = new Stopwatch ();

		InitGrid ();
		if (IsCancelled) {
			return;
		}

		stopwatch.Restart ();
		MarkDistances ();
		stopwatch.Stop ();
		DebugDrawing.LogDebugMessage ("1: " + stopwatch.ElapsedMilliseconds);

		if (IsCancelled) {
			return;
		}

		stopwatch.Restart ();
		MarkCrossings ();
		stopwatch.Stop ();
		DebugDrawing.LogDebugMessage ("2: " + stopwatch.ElapsedMilliseconds);

		if (IsCancelled) {
			return;
		}

		stopwatch.Restart ();
		PropagateSigns ();
		stopwatch.Stop ();
		DebugDrawing.LogDebugMessage ("3: " + stopwatch.ElapsedMilliseconds);
	}
	/// <summary>
	/// Sizes and allocates the arrays. Example: with padding 0 and CellSize 0.5, paddingCells is 1
	/// and paddingSize 0.5, so a mesh 2 wide spans 3, giving 3 / 0.5 + 2 = 8 nodes on X.
	/// </summary>
	void InitGrid() {
		BoundingBox bounds = mesh.ComputeBounds (null);
		paddingCells = 1;
		if (PaddingDistance != 0) {
			// Rounds the padding down to whole cells, then adds one; padding 0.25 with CellSize
			// 0.1 gives 3 cells.
			paddingCells = (int)(Math.Abs (PaddingDistance) / CellSize) + 1;
		}
		paddingSize = CellSize * paddingCells;

		GridStart = bounds.GetMin () - new Vector3 (paddingSize);

		Vector3 p = bounds.GetMax () + new Vector3 (paddingSize);

		// The +2 adds a node past the truncated extent, so the padded box stays inside the node
		// range.
		SizeX = (int)((p.X - GridStart.X) / CellSize) + 2;
		SizeY = (int)((p.Y - GridStart.Y) / CellSize) + 2;
		SizeZ = (int)((p.Height - GridStart.Height) / CellSize) + 2;
		infinity = (SizeX + SizeY + SizeZ) * CellSize;
		gridEnd = GridStart + new Vector3 (SizeX * CellSize, SizeY * CellSize, SizeZ * CellSize);

		Distances = new float[SizeX][][];
		plusMinus = new short[SizeX][][];
		for (int a = 0; a < Distances.Length; a++) {
			Distances [a] = new float[SizeY][];
			plusMinus [a] = new short[SizeY][];
			for (int b = 0; b < Distances [a].Length; b++) {
				Distances [a] [b] = new float[SizeZ];
				plusMinus [a] [b] = new short[SizeZ];
			}
		}
		ArrayUtil2.FillFloatJagged3 (Distances, infinity);
	}
	/// <summary>
	/// Each triangle writes the squared distance into the nodes within paddingCells of its bounding
	/// box, keeping the smallest value per node. A final pass then takes square roots.
	/// </summary>
	void MarkDistances() {
		int i, j, m;
		float d;

		float h = (float)(1d / CellSize);

		int halfX = SizeX / 2;
		int halfY = SizeY / 2;
		int halfZ = SizeZ / 2;

		object[] obj = new object[8];
		for (i = 0; i < 8; i++) {
			obj [i] = new object ();
		}

		// Vertices in grid units, so their integer part is the index of the node at or below them.
		Vector3[] tri = new Vector3[vertices.Length];
		for (i = 0; i < vertices.Length; i++) {
			tri [i] = h * (vertices [i] - GridStart);
		}

		int length = 1000;
		// Triangles are handled in batches of 1000 per parallel task; 2500 faces give 3 batches,
		// and the last batch stops at index 2500.
		int part = mesh.GetFaces ().Length / length + 1;

		float s = CellSize;
		int ss = paddingCells;
		float k = paddingSize * 2f;
		Vector3 origin = GridStart;
		ParallelRunner.For (true, 0, part, (batch, state) => {
			for (int q = 0; q < length; q++) {
				int indexOfTri = batch * length + q;
				if (indexOfTri >= mesh.GetFaces ().Length) {
					return;
				}
				if (IsCancelled) {
					return;
				}
				int n = mesh.GetFaces ()[indexOfTri].Indices.A;
				int l = mesh.GetFaces ()[indexOfTri].Indices.B;
				int z = mesh.GetFaces ()[indexOfTri].Indices.C;

				Vector3 p1 = vertices [mesh.GetFaces ()[indexOfTri].Indices.A];
				Vector3 p2 = vertices [mesh.GetFaces ()[indexOfTri].Indices.B];
				Vector3 p3 = vertices [mesh.GetFaces ()[indexOfTri].Indices.C];

				int minXX = MathUtil.Clamp ((int)MathUtil.Min3 (tri [n].X, tri [l].X, tri [z].X) - ss, 0, SizeX - 1);
				// The + 1 on the upper bounds makes up for the int cast rounding down, so the box
				// covers the ceiling too.
				int maxXX = MathUtil.Clamp ((int)MathUtil.Max3 (tri [n].X, tri [l].X, tri [z].X) + ss + 1, 0, SizeX - 1);
				int minYY = MathUtil.Clamp ((int)MathUtil.Min3 (tri [n].Y, tri [l].Y, tri [z].Y) - ss, 0, SizeY - 1);
				int maxYY = MathUtil.Clamp ((int)MathUtil.Max3 (tri [n].Y, tri [l].Y, tri [z].Y) + ss + 1, 0, SizeY - 1);
				int minZZ = MathUtil.Clamp ((int)MathUtil.Min3 (tri [n].Height, tri [l].Height, tri [z].Height) - ss, 0, SizeZ - 1);
				int maxZZ = MathUtil.Clamp ((int)MathUtil.Max3 (tri [n].Height, tri [l].Height, tri [z].Height) + ss + 1, 0, SizeZ - 1);

				Vector3 posCoord = Vector3.Zero2;
				Vector3 xCoord2 = Vector3.Zero2;
				float dij2, d2Max, dist;
				for (int m2 = minZZ; m2 <= maxZZ; m2++) {
					posCoord.Height = m2 * s + origin.Height;
					for (int k2 = minYY; k2 <= maxYY; k2++) {
						// Eight locks, one per half-grid octant: bit 1 is the upper Y half, bit 2
						// the upper Z half, and bit 4 (added below) the upper X half.
						int binaryPart = (k2 >= halfY ? 1 : 0) | (m2 < halfZ ? 0 : 2);
						posCoord.Y = k2 * s + origin.Y;
						for (int i2 = minXX; i2 <= maxXX; i2++) {
							dij2 = Distances [i2] [k2] [m2];
							posCoord.X = i2 * s + origin.X;
							xCoord2.X = posCoord.X - p1.X;
							xCoord2.Y = posCoord.Y - p1.Y;
							xCoord2.Height = posCoord.Height - p1.Height;
							// Projection of the node offset onto the face normal; with a unit
							// normal this is the distance to the triangle's plane, a lower bound
							// on the distance to the triangle.
							d2Max = Math.Abs (xCoord2.X * faceNormals [indexOfTri].X +
								xCoord2.Y * faceNormals [indexOfTri].Y +
								xCoord2.Height * faceNormals [indexOfTri].Height);

							// The stored values are squared, so the plane distance is squared
							// before the comparison; a node that is already nearer to another
							// triangle is skipped without the full test.
							if (d2Max * d2Max >= dij2) {
								continue;
							}

							// Nodes farther from the plane than twice the padding size are
							// skipped.
							if (d2Max > k) {
								continue;
							}

							dist = PointToTriangleDistanceSquared (ref posCoord, ref p1, ref p2, ref p3);
							// The first test reads without a lock; the value is checked again
							// under the octant lock, because another task may have stored a
							// smaller distance in the meantime.
							if (dist < dij2) {
								int lockIndex = binaryPart | (i2 < halfX ? 0 : 4);

								lock (obj [lockIndex]) {
									if (dist < Distances [i2] [k2] [m2]) {
										Distances [i2] [k2] [m2] = dist;
									}
								}
							}
						}
					}
				}
			}
		});

		// Equals the infinity value from InitGrid, so nodes no triangle reached keep it unchanged
		// instead of taking its square root.
		float maxDist = (SizeX + SizeY + SizeZ) * CellSize;

		d = 0;

		for (i = 0; i < Distances.Length; i++) {
			for (j = 0; j < Distances [i].Length; j++) {
				for (m = 0; m < Distances [i] [j].Length; m++) {
					d = Distances [i] [j] [m];
					if (d != maxDist) {
						Distances [i] [j] [m] = (float)Math.Sqrt (d);
					}
				}
			}
		}
	}
	/// <summary>
	/// Casts rays along +X through every integer (Y, Z) node position. For each triangle whose Y-Z
	/// projection contains the position, it adds a sign to the first node at or past the hit.
	/// </summary>
	void MarkCrossings() {
		double avv = 1d / CellSize;

		double miX = GridStart.X;
		double miY = GridStart.Y;
		double miZ = GridStart.Height;

		int halfY = SizeY / 2;
		int halfZ = SizeZ / 2;

		object[] obj = new object[8];
		for (int i = 0; i < 8; i++) {
			obj [i] = new object ();
		}
		Parallel.For (0, mesh.GetFaces ().Length, (x) => {
			// Cancellation is polled only on every 100th triangle.
			if (x % 100 == 0 && IsCancelled) {
				return;
			}
			Vector3[] triangle = { vertices [mesh.GetFaces ()[x].Indices.A], vertices [mesh.GetFaces ()[x].Indices.B], vertices [mesh.GetFaces ()[x].Indices.C] };

			Vector3 b = mesh.GetFaceNormal (x);

			// A face whose normal points toward +X adds -1, and any other face adds +1, so
			// entering and leaving the surface cancel out in the running sum.
			short e = 1;
			if (b.X > 0) {
				e = -1;
			}
			Coordinate3D c1 = new Coordinate3D (triangle [0].X, triangle [0].Y, triangle [0].Height);
			Coordinate3D c2 = new Coordinate3D (triangle [1].X, triangle [1].Y, triangle [1].Height);
			Coordinate3D c3 = new Coordinate3D (triangle [2].X, triangle [2].Y, triangle [2].Height);

			double x1 = (c1 [0] - miX) * avv;
			double y1 = (c1 [1] - miY) * avv;
			double z1 = (c1 [2] - miZ) * avv;
			double x2 = (c2 [0] - miX) * avv;
			double y2 = (c2 [1] - miY) * avv;
			double z2 = (c2 [2] - miZ) * avv;
			double x3 = (c3 [0] - miX) * avv;
			double y3 = (c3 [1] - miY) * avv;
			double z3 = (c3 [2] - miZ) * avv;

			// Ceiling of the minimum and floor of the maximum keep only the integer rows that lie
			// inside the triangle's Y and Z extent.
			int minY = MathUtil.Clamp ((int)Math.Ceiling (MathUtil.Min3 (y1, y2, y3)), 0, SizeY - 1);
			int maxY = MathUtil.Clamp ((int)Math.Floor (MathUtil.Max3 (y1, y2, y3)), 0, SizeY - 1);

			int minZ = MathUtil.Clamp ((int)Math.Ceiling (MathUtil.Min3 (z1, z2, z3)), 0, SizeZ - 1);
			int maxZ = MathUtil.Clamp ((int)Math.Floor (MathUtil.Max3 (z1, z2, z3)), 0, SizeZ - 1);

			double u;
			double v;
			double w;
			for (int l = minZ; l <= maxZ; l++) {
				for (int k = minY; k <= maxY; k++) {
					int index = (k >= halfY ? 1 : 0) | (l < halfZ ? 0 : 2);

					if (!PointInTriangle2D (k, l, y1, z1, y2, z2, y3, z3, out u, out v, out w)) {
						continue;
					}
					// Barycentric weights from the Y-Z test give the X at which the ray hits the
					// triangle, rounded up to the next node. Hits before the grid go to node 0,
					// and hits at or past SizeX are dropped.
					int i2 = (int)Math.Ceiling (u * x1 + v * x2 + w * x3);

					if (i2 < 0) {
						lock (obj [index]) {
							plusMinus [0] [k] [l] += e;
						}
					} else {
						if (i2 < SizeX) {
							lock (obj [index]) {
								plusMinus [i2] [k] [l] += e;
							}
						}
					}
				}
			}
		});
	}
	/// <summary>
	/// Walks each X row from index 0, keeping a running sum of crossing counts; while the sum is
	/// positive, the node's distance is negated. A mesh with no crossings leaves every value
	/// positive.
	/// </summary>
	void PropagateSigns() {
		short positive;
		for (int i = 0; i < SizeZ; i++) {
			for (int j = 0; j < SizeY; j++) {
				positive = 0;
				for (int x = 0; x < SizeX; x++) {
					if (IsCancelled) {
						return;
					}
					positive += plusMinus [x] [j] [i];
					if (positive > 0) {
						Distances [x] [j] [i] = -1*Distances [x] [j] [i];
					}
				}
			}
		}
	}
	/// <summary>
	/// Solves for the closest point in the triangle's plane with weights yStart (first), yEnd
	/// (second) and yEnd2 (third), found from the normal equations relative to the third vertex. If
	/// a weight is negative, the projection falls outside, and the nearer of two edges is used.
	/// </summary>
	float PointToTriangleDistanceSquared(ref Vector3 point, ref Vector3 first, ref Vector3 second, ref Vector3 third) {
		float v3x = first.X - third.X;
		float v3y = first.Y - third.Y;
		float v3z = first.Height - third.Height;
		float v12x = second.X - third.X;
		float v12y = second.Y - third.Y;
		float v12z = second.Height - third.Height;

		float v1px = point.X - third.X;
		float v1py = point.Y - third.Y;
		float v1pz = point.Height - third.Height;

		float d11 = v12x * v12x + v12y * v12y + v12z * v12z;
		float d12 = v12x * v3x + v12y * v3y + v12z * v3z;
		float d22 = v3x * v3x + v3y * v3y + v3z * v3z;

		float d1p = v12x * v1px + v12y * v1py + v12z * v1pz;
		float d2p = v3x * v1px + v3y * v1py + v3z * v1pz;

		// The floor on the determinant keeps a degenerate triangle from dividing by zero.
		float denom = 1f / Math.Max (d22 * d11 - d12 * d12, 1e-30f);
		float yStart = denom * (d11 * d2p - d12 * d1p);
		float yEnd = denom * (d22 * d1p - d12 * d2p);
		float yEnd2 = 1f - yStart - yEnd;

		if(yStart >= 0 && yEnd >= 0 && yEnd2 >= 0) {
			float projx = yStart * first.X + yEnd * second.X + yEnd2 * third.X;
			float projy = yStart * first.Y + yEnd * second.Y + yEnd2 * third.Y;
			float projz = yStart * first.Height + yEnd * second.Height + yEnd2 * third.Height;

			return (projx - point.X) * (projx - point.X) + (projy - point.Y) * (projy - point.Y) + (projz - point.Height) * (projz - point.Height);
		}
		float d2b, d3b;
		d2b = 0;
		d3b = 0;
		// The edge pair is chosen by the first positive weight in the order first, second.
		if (yStart > 0) {
			PointToSegmentDistanceSquared (ref point, ref first, ref second, ref d2b);
			PointToSegmentDistanceSquared (ref point, ref first, ref third, ref d3b);
			if (d2b < d3b) {
				return d2b;
			}
			return d3b;
		}
		if (yEnd > 0) {
			PointToSegmentDistanceSquared (ref point, ref first, ref second, ref d2b);
			PointToSegmentDistanceSquared (ref point, ref second, ref third, ref d3b);
			if (d2b < d3b) {
				return d2b;
			}
			return d3b;
		}
		PointToSegmentDistanceSquared (ref point, ref first, ref third, ref d2b);
		PointToSegmentDistanceSquared (ref point, ref second, ref third, ref d3b);
		if (d2b < d3b) {
			return d2b;
		}
		return d3b;
	}
	/// <summary>
	/// Parameter i1 is 0 at segmentStart and 1 at segmentEnd. Example: segmentEnd (0,0,0),
	/// segmentStart (2,0,0) and point (0.5,1,0) give i1 = 3/4 = 0.75, closest point (0.5,0,0) and
	/// result 1. Values outside 0..1 clamp to the nearer endpoint.
	/// </summary>
	void PointToSegmentDistanceSquared(ref Vector3 point, ref Vector3 segmentEnd, ref Vector3 segmentStart, ref float result) {
		float dx, dy, dz;
		float d1x = segmentStart.X - segmentEnd.X;
		float d1y = segmentStart.Y - segmentEnd.Y;
		float d1z = segmentStart.Height - segmentEnd.Height;

		float v1x = segmentStart.X - point.X;
		float v1y = segmentStart.Y - point.Y;
		float v1z = segmentStart.Height - point.Height;

		float i1 = ((v1x * d1x + v1y * d1y + v1z * d1z) / (d1x*d1x+d1y*d1y+d1z*d1z));
		dx = 0;
		dy = 0;
		dz = 0;
		if (i1 < 0) {
			dx = point.X - segmentStart.X;
			dy = point.Y - segmentStart.Y;
			dz = point.Height - segmentStart.Height;
			result = (dx * dx + dy * dy + dz * dz);
			return;
		}
		if (i1 > 1) {
			dx = point.X - segmentEnd.X;
			dy = point.Y - segmentEnd.Y;
			dz = point.Height - segmentEnd.Height;

			result = (dx * dx + dy * dy + dz * dz);
			return;
		}
		float yy = i1 * segmentEnd.X + (1 - i1) * segmentStart.X;
		float yy2 = i1 * segmentEnd.Y + (1 - i1) * segmentStart.Y;
		float yy3 = i1 * segmentEnd.Height + (1 - i1) * segmentStart.Height;

		dx = point.X - yy;
		dy = point.Y - yy2;
		dz = point.Height - yy3;

		result = (dx * dx + dy * dy + dz * dz);
	}
	/// <summary>
	/// Returns the sign of the cross product of a and b. Exact zeros are broken by comparing
	/// coordinates, so 0 is returned only when a and b are the same point.
	/// </summary>
	static int Orient2D(double ax, double ay, double bx, double by, out double cross) {
		cross = (ay * bx - ax * by);
		if (cross > 0) {
			return 1;
		}
		if (cross < 0) {
			return -1;
		}
		if (by > ay) {
			return 1;
		}
		if (by < ay) {
			return -1;
		}
		if (ax > bx) {
			return 1;
		}
		if (ax < bx) {
			return -1;
		}
		return 0;
	}
	/// <summary>
	/// Tests whether p lies in triangle a,b,c in 2D and returns normalized barycentric weights.
	/// Example: a (0,0), b (2,0), c (0,2) and p (0.5,0.5) give raw values -2, -1, -1 with sum -4,
	/// so alpha 0.5, beta 0.25 and gamma 0.25.
	/// </summary>
	static bool PointInTriangle2D(double px, double py, double ax, double ay, double bx, double by, double cx, double cy, out double alpha, out double beta, out double gamma) {
		gamma = 0;
		beta = 0;
		alpha = 0;

		ax -= px;
		bx -= px;
		cx -= px;
		ay -= py;
		by -= py;
		cy -= py;

		// The three signed areas must share one sign; any mismatch means p is outside.
		int on = Orient2D (bx, by, cx, cy, out alpha);
		if (on == 0) {
			return false;
		}
		if (Orient2D (cx, cy, ax, ay, out beta) != on) {
			return false;
		}
		if (Orient2D (ax, ay, bx, by, out gamma) != on) {
			return false;
		}
		double sum = alpha + beta + gamma;
		if (sum == 0) {
			throw new Exception ("Bad input data: triangle must have size greater than zero");
		}
		alpha = alpha / sum;
		beta = beta / sum;
		gamma = gamma / sum;

		return true;
	}
	/// <summary>
	/// Clips the segment to the grid box, then visits every cell in its index range. A cell counts
	/// as a hit when the field at its entry or exit point lies below level, and a sign change there
	/// appends a crossing.
	/// </summary>
	public bool ClipSegment(PointPair segment, float level, List<Vector4> crossings) {
		Ray ray = new Ray (segment.Start, segment.End - segment.Start);
		Vector3 delta = segment.End - segment.Start;
		float length = delta.Length ();
		float tNear = 0f;
		float tFar = 0f;
		// t values are compared with the segment length below, so they are treated as distances
		// along the ray.
		if (!IntersectBox (ref ray, ref GridStart, ref gridEnd, out tNear, out tFar)) {
			return false;
		}
		Vector3 from = segment.Start;
		Vector3 to = segment.End;
		if (tNear > 0f) {
			// Nudges the clipped endpoints a little way inside the box so that their cells fall
			// within the index range.
			from = ray.PointAt (tNear) + ray.Direction * 0.0001f;
		}
		if (length > tFar) {
			to = ray.PointAt (tFar) - ray.Direction * 0.0001f;
		}
		delta = to - from;
		length = delta.Length ();
		Vector3 fromCell = (from - GridStart) / CellSize;
		Vector3 toCell = (to - GridStart) / CellSize;
		int minX = MathUtil.Clamp ((int)Math.Floor ((double)Math.Min (fromCell.X, toCell.X)), 0, SizeX - 1);
		int maxX = MathUtil.Clamp ((int)Math.Ceiling ((double)Math.Max (fromCell.X, toCell.X)), 0, SizeX - 1);
		int minY = MathUtil.Clamp ((int)Math.Floor ((double)Math.Min (fromCell.Y, toCell.Y)), 0, SizeY - 1);
		int maxY = MathUtil.Clamp ((int)Math.Ceiling ((double)Math.Max (fromCell.Y, toCell.Y)), 0, SizeY - 1);
		int minZ = MathUtil.Clamp ((int)Math.Floor ((double)Math.Min (fromCell.Height, toCell.Height)), 0, SizeZ - 1);
		int maxZ = MathUtil.Clamp ((int)Math.Ceiling ((double)Math.Max (fromCell.Height, toCell.Height)), 0, SizeZ - 1);
		// The cell loops run up to max exclusive, so a zero-width range is widened by one cell,
		// toward the lower side when it is already at the last index.
		if (minX == maxX) {
			if (maxX < SizeX - 1) {
				maxX++;
			} else {
				minX--;
			}
		}
		if (minY == maxY) {
			if (maxY < SizeY - 1) {
				maxY++;
			} else {
				minY--;
			}
		}
		if (minZ == maxZ) {
			if (maxZ < SizeZ - 1) {
				maxZ++;
			} else {
				minZ--;
			}
		}
		Vector3 cellExtent = new Vector3 (CellSize);
		float tEnter = 0f;
		float tExit = 0f;
		Ray clipped = new Ray (from, to - from);
		bool hit = false;
		for (int z = minZ; z < maxZ; z++) {
			for (int y = minY; y < maxY; y++) {
				for (int x = minX; x < maxX; x++) {
					Vector3 corner = new Vector3 (x * CellSize, y * CellSize, z * CellSize) + GridStart;
					Vector3 farCorner = corner + cellExtent;
					if (!IntersectBox (ref clipped, ref corner, ref farCorner, out tEnter, out tExit) || tEnter >= length) {
						continue;
					}
					if (length < tExit) {
						tExit = length;
					}
					if (tEnter < 0f) {
						tEnter = 0f;
					}
					Vector3 enter = clipped.PointAt (tEnter);
					Vector3 exit = clipped.PointAt (tExit);
					float v0 = Interpolate (ref enter, x, y, z, ref corner, level);
					float v1 = Interpolate (ref exit, x, y, z, ref corner, level);
					if (v0 < 0f || v1 < 0f) {
						if (crossings != null) {
							// Linear interpolation between the entry and exit values places the
							// crossing. Example: v0 1 and v1 -3 put the point at 0.75 of the way
							// from exit toward enter. W holds the parameter, and its sign is -1
							// when leaving the negative region.
							if (v0 >= 0f && v1 < 0f || v1 >= 0f && v0 < 0f) {
								int direction = 1;
								if (v1 >= 0f && v0 < 0f) {
									direction = -1;
								}
								v0 = Math.Abs (v0);
								v1 = Math.Abs (v1);
								float sum = v0 + v1;
								Vector3 point = v0 / sum * exit + v1 / sum * enter;
								float param = v0 / sum * tEnter + v1 / sum * tExit;
								crossings.Add (new Vector4 (point, direction * param));
								if (ShowDebug) {
									DebugDrawing.DrawPoint (point, false, SKColors.Purple, 13f, null);
								}
							}
						}
						hit = true;
					}
				}
			}
		}
		return hit;
	}
	public bool ClipSegment(Vector3 start, Vector3 end, float level, List<Vector4> crossings) {
		PointPair segment = default(PointPair);
		segment.Start = start;
		segment.End = end;
		return ClipSegment (segment, level, crossings);
	}
	/// <summary>
	/// Works like ClipSegment without the debug drawing, and with its vectors kept outside the
	/// loops. hit is set before crossings are recorded, and passing null skips recording.
	/// </summary>
	public bool ClipSegmentHits(ref Vector3 start, ref Vector3 end, float level, List<Vector4> crossings) {
		Ray ray = new Ray (start, end - start);
		Vector3 delta = end - start;
		float length = delta.Length ();
		float tNear = 0f;
		float tFar = 0f;
		if (!IntersectBox (ref ray, ref GridStart, ref gridEnd, out tNear, out tFar)) {
			return false;
		}
		Vector3 from = start;
		Vector3 to = end;
		if (tNear > 0f) {
			from = ray.PointAt (tNear) + ray.Direction * 0.0001f;
		}
		if (length > tFar) {
			to = ray.PointAt (tFar) - ray.Direction * 0.0001f;
		}
		delta = to - from;
		length = delta.Length ();
		Vector3 fromCell = (from - GridStart) / CellSize;
		Vector3 toCell = (to - GridStart) / CellSize;
		int minX = MathUtil.Clamp ((int)Math.Floor ((double)Math.Min (fromCell.X, toCell.X)), 0, SizeX - 1);
		int maxX = MathUtil.Clamp ((int)Math.Ceiling ((double)Math.Max (fromCell.X, toCell.X)), 0, SizeX - 1);
		int minY = MathUtil.Clamp ((int)Math.Floor ((double)Math.Min (fromCell.Y, toCell.Y)), 0, SizeY - 1);
		int maxY = MathUtil.Clamp ((int)Math.Ceiling ((double)Math.Max (fromCell.Y, toCell.Y)), 0, SizeY - 1);
		int minZ = MathUtil.Clamp ((int)Math.Floor ((double)Math.Min (fromCell.Height, toCell.Height)), 0, SizeZ - 1);
		int maxZ = MathUtil.Clamp ((int)Math.Ceiling ((double)Math.Max (fromCell.Height, toCell.Height)), 0, SizeZ - 1);
		if (minX == maxX) {
			if (maxX < SizeX - 1) {
				maxX++;
			} else {
				minX--;
			}
		}
		if (minY == maxY) {
			if (maxY < SizeY - 1) {
				maxY++;
			} else {
				minY--;
			}
		}
		if (minZ == maxZ) {
			if (maxZ < SizeZ - 1) {
				maxZ++;
			} else {
				minZ--;
			}
		}
		float step = CellSize;
		Vector3 origin = GridStart;
		float tEnter = 0f;
		float tExit = 0f;
		Ray clipped = new Ray (from, to - from);
		bool hit = false;
		Vector3 corner = Vector3.Zero2;
		Vector3 farCorner = Vector3.Zero2;
		Vector3 enter = Vector3.Zero2;
		Vector3 exit = Vector3.Zero2;
		for (int z = minZ; z < maxZ; z++) {
			for (int y = minY; y < maxY; y++) {
				for (int x = minX; x < maxX; x++) {
					corner.X = x * step + origin.X;
					corner.Y = y * step + origin.Y;
					corner.Height = z * step + origin.Height;
					farCorner.X = corner.X + step;
					farCorner.Y = corner.Y + step;
					farCorner.Height = corner.Height + step;
					if (!IntersectBox (ref clipped, ref corner, ref farCorner, out tEnter, out tExit) || tEnter >= length) {
						continue;
					}
					if (length < tExit) {
						tExit = length;
					}
					if (tEnter < 0f) {
						tEnter = 0f;
					}
					enter = clipped.PointAt (tEnter);
					exit = clipped.PointAt (tExit);
					float v0 = Interpolate (ref enter, x, y, z, ref corner, level);
					float v1 = Interpolate (ref exit, x, y, z, ref corner, level);
					if (v0 < 0f || v1 < 0f) {
						hit = true;
						if (crossings != null) {
							if (v0 >= 0f && v1 < 0f || v1 >= 0f && v0 < 0f) {
								int direction = 1;
								if (v1 >= 0f && v0 < 0f) {
									direction = -1;
								}
								v0 = Math.Abs (v0);
								v1 = Math.Abs (v1);
								float inverseSum = 1f / (v0 + v1);
								float param = v0 * inverseSum * tEnter + v1 * inverseSum * tExit;
								crossings.Add (new Vector4 (v0 * inverseSum * exit + v1 * inverseSum * enter, direction * param));
							}
						}
					}
				}
			}
		}
		return hit;
	}
	/// <summary>
	/// Builds segments between alternating crossings, ordered along the segment. Crossings whose
	/// Height is within tolerance of the starting point do not toggle, and a segment still open at
	/// the end is closed straight down to Height 0.
	/// </summary>
	public void CollectCrossings(ref Vector3 start, ref Vector3 end, float level, List<Vector4> crossings, List<PointPair> segments, bool skipLeading, float tolerance) {
		if (!ClipSegmentHits (ref start, ref end, level, crossings)) {
			return;
		}
		if (crossings.Count == 0) {
			return;
		}
		// Sorting by |W| orders crossings by their distance along the segment. ToList creates a
		// new list, so the caller's list keeps the unsorted crossings that ClipSegmentHits added.
		crossings = crossings.OrderBy (x => Math.Abs (x.W)).ToList ();
		Vector3 current = start;
		// A first crossing with negative W moves the start point to that crossing and consumes it.
		if (crossings [0].W < 0f) {
			current = crossings [0].ToVector3 ();
			crossings.RemoveAt (0);
		}
		bool open = true;
		Vector3 first = current;
		for (int i = 0; i < crossings.Count; i++) {
			if (!(Math.Abs (crossings [i].Height - first.Height) < tolerance)) {
				if (open) {
					open = false;
					// With skipLeading, the first closed segment is dropped while segments is
					// still empty.
					if (!skipLeading || segments.Count != 0) {
						segments.Add (new PointPair (current, crossings [i].ToVector3 ()));
					}
				} else {
					current = crossings [i].ToVector3 ();
					open = true;
				}
			}
		}
		if (open) {
			segments.Add (new PointPair (current, new Vector3 (current.XY (), 0f)));
		}
	}
	/// <summary>
	/// Clamping to Size - 2 keeps the neighbouring node at x + 1 in range, so points outside the
	/// grid are extrapolated from the border cell.
	/// </summary>
	public float SampleAt(Vector3 point) {
		Vector3 cell = (point - GridStart) / CellSize;
		int x = MathUtil.Clamp ((int)Math.Floor ((double)cell.X), 0, SizeX - 2);
		int y = MathUtil.Clamp ((int)Math.Floor ((double)cell.Y), 0, SizeY - 2);
		int z = MathUtil.Clamp ((int)Math.Floor ((double)cell.Height), 0, SizeZ - 2);
		Vector3 corner = new Vector3 (x * CellSize, y * CellSize, z * CellSize) + GridStart;
		return Interpolate (ref point, x, y, z, ref corner, 0f);
	}
	/// <summary>
	/// Trilinear interpolation: local runs from -1 to 1 across the cell, and each corner's weight
	/// is a product of (1 ± local) terms, with 0.125 rescaling the sum. At the cell centre, the
	/// result is the mean of the eight corners minus offset.
	/// </summary>
	float Interpolate(ref Vector3 point, int x, int y, int z, ref Vector3 corner, float offset) {
		float[][][] values = Distances;
		Vector3 local = (point - corner) * inverseHalfCell - Vector3.One;
		float sum = 0f;
		float x0 = 1f - local.X;
		float x1 = 1f + local.X;
		float y0 = 1f - local.Y;
		float y1 = 1f + local.Y;
		float z0 = 1f - local.Height;
		float z1 = 1f + local.Height;
		sum += x0 * y0 * z0 * values [x] [y] [z];
		sum += x1 * y0 * z0 * values [x + 1] [y] [z];
		sum += x1 * y1 * z0 * values [x + 1] [y + 1] [z];
		sum += x0 * y1 * z0 * values [x] [y + 1] [z];
		sum += x0 * y0 * z1 * values [x] [y] [z + 1];
		sum += x1 * y0 * z1 * values [x + 1] [y] [z + 1];
		sum += x1 * y1 * z1 * values [x + 1] [y + 1] [z + 1];
		sum += x0 * y1 * z1 * values [x] [y + 1] [z + 1];
		return 0.125f * sum - offset;
	}
	/// <summary>
	/// Triangulates the cell containing the point at level 0 and returns the D point of the
	/// triangle whose closest point is nearest. Vector3.Zero2 is returned when the cell yields no
	/// triangles.
	/// </summary>
	public Vector3 FindNearestVertex(ref Vector3 point) {
		Vector3 cell = (point - GridStart) / CellSize;
		int x = MathUtil.Clamp ((int)Math.Floor ((double)cell.X), 0, SizeX - 2);
		int y = MathUtil.Clamp ((int)Math.Floor ((double)cell.Y), 0, SizeY - 2);
		int z = MathUtil.Clamp ((int)Math.Floor ((double)cell.Height), 0, SizeZ - 2);
		CubeCell cube = CreateCell (x, y, z);
		CellLookupTables tables = new CellLookupTables (this, 0f, true);
		List<Triangle> triangles = tables.Triangulate (cube);
		Vector3 nearest = Vector3.Zero2;
		float best = float.MaxValue;
		foreach (Triangle triangle in triangles) {
			triangle.Refresh ();
			float distance = (GeometryIntersection.ClosestPointOnTriangleWithNormal (triangle.GetA (), triangle.GetB (), triangle.GetC (), triangle.GetD (), point) - point).LengthSquared ();
			if (distance < best) {
				nearest = triangle.GetD ();
				best = distance;
			}
		}
		return nearest;
	}
	/// <summary>
	/// Corners 0 to 3 lie on the lower Y face, in the order (x0,z0), (x1,z0), (x1,z1), (x0,z1);
	/// corners 4 to 7 repeat them at y1. Each value comes from the node at its corner.
	/// </summary>
	CubeCell CreateCell(int x, int y, int z) {
		// Returns null for an index equal to a size; callers clamp to Size - 2, so x + 1 stays in
		// range.
		if (x == SizeX) {
			return null;
		}
		if (y == SizeY) {
			return null;
		}
		if (z == SizeZ) {
			return null;
		}
		CubeCell cell = new CubeCell ();
		double x0 = GridStart.X + CellSize * x;
		double y0 = GridStart.Y + CellSize * y;
		double z0 = GridStart.Height + CellSize * z;
		double x1 = GridStart.X + CellSize * (x + 1);
		double y1 = GridStart.Y + CellSize * (y + 1);
		double z1 = GridStart.Height + CellSize * (z + 1);
		cell.Corners [0].X = x0;
		cell.Corners [0].Y = y0;
		cell.Corners [0].Height = z0;
		cell.Corners [1].X = x1;
		cell.Corners [1].Y = y0;
		cell.Corners [1].Height = z0;
		cell.Corners [2].X = x1;
		cell.Corners [2].Y = y0;
		cell.Corners [2].Height = z1;
		cell.Corners [3].X = x0;
		cell.Corners [3].Y = y0;
		cell.Corners [3].Height = z1;
		cell.Corners [4].X = x0;
		cell.Corners [4].Y = y1;
		cell.Corners [4].Height = z0;
		cell.Corners [5].X = x1;
		cell.Corners [5].Y = y1;
		cell.Corners [5].Height = z0;
		cell.Corners [6].X = x1;
		cell.Corners [6].Y = y1;
		cell.Corners [6].Height = z1;
		cell.Corners [7].X = x0;
		cell.Corners [7].Y = y1;
		cell.Corners [7].Height = z1;
		cell.Values [0] = Distances [x] [y] [z];
		cell.Values [1] = Distances [x + 1] [y] [z];
		cell.Values [2] = Distances [x + 1] [y] [z + 1];
		cell.Values [3] = Distances [x] [y] [z + 1];
		cell.Values [4] = Distances [x] [y + 1] [z];
		cell.Values [5] = Distances [x + 1] [y + 1] [z];
		cell.Values [6] = Distances [x + 1] [y + 1] [z + 1];
		cell.Values [7] = Distances [x] [y + 1] [z + 1];
		return cell;
	}
	/// <summary>
	/// Slab test: the ray's entry and exit parameters on each axis pair are combined, largest entry
	/// with smallest exit. It fails when the box lies entirely behind the origin or the slabs do
	/// not overlap, and tNear is negative when the origin starts inside.
	/// </summary>
	bool IntersectBox(ref Ray ray, ref Vector3 min, ref Vector3 max, out float tNear, out float tFar) {
		float tx1 = (min.X - ray.Origin.X) * ray.InverseDirection.X;
		float tx2 = (max.X - ray.Origin.X) * ray.InverseDirection.X;
		float ty1 = (min.Y - ray.Origin.Y) * ray.InverseDirection.Y;
		float ty2 = (max.Y - ray.Origin.Y) * ray.InverseDirection.Y;
		float tz1 = (min.Height - ray.Origin.Height) * ray.InverseDirection.Height;
		float tz2 = (max.Height - ray.Origin.Height) * ray.InverseDirection.Height;
		// NaN comes from 0 times an infinite inverse direction, which happens when the origin lies
		// on a slab plane of an axis the ray runs parallel to. It is replaced with float.MinValue.
		if (float.IsNaN (tx1)) {
			tx1 = float.MinValue;
		}
		if (float.IsNaN (tx2)) {
			tx2 = float.MinValue;
		}
		if (float.IsNaN (ty1)) {
			ty1 = float.MinValue;
		}
		if (float.IsNaN (ty2)) {
			ty2 = float.MinValue;
		}
		if (float.IsNaN (tz1)) {
			tz1 = float.MinValue;
		}
		if (float.IsNaN (tz2)) {
			tz2 = float.MinValue;
		}
		tNear = Math.Max (Math.Max (Math.Min (tx1, tx2), Math.Min (ty1, ty2)), Math.Min (tz1, tz2));
		tFar = Math.Min (Math.Min (Math.Max (tx1, tx2), Math.Max (ty1, ty2)), Math.Max (tz1, tz2));
		if (tFar < 0f) {
			return false;
		}
		if (tNear > tFar) {
			return false;
		}
		return true;
	}
}
