/*
 * Builds a closed triangle mesh from stacked horizontal contour layers, each a height mapped to
 * closed 2D polygons. Prepare measures the contours and sizes a grid with a margin of twice Radius
 * cells on every side. Each layer is then turned into a signed 2D distance field, negative inside,
 * and marching cubes runs over the slab between consecutive fields. The sequential path keeps a
 * three-layer window in the builder's own arrays. The parallel path splits the sorted layers into
 * up to four overlapping bands with their own arrays, all adding to the shared vertex dictionary
 * and triangle bag. Build must run before ToMesh, which copies that shared state into a FaceMesh.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

internal sealed class SurfaceBuilder
{
	/// <summary>
	/// Source layers, enumerated as pairs of height and list of polygons; each polygon is closed by
	/// joining its last point back to its first.
	/// </summary>
	private CurveGroup curves;

	/// <summary>
	/// Z spacing of the grid: the gap between the two lowest layer heights, or 1 when there are
	/// fewer than two layers.
	/// </summary>
	private float layerStep;

	private float cellSize;

	private bool optionFlag;

	private Vector3 size;

	private Vector3 center;

	/// <summary>
	/// World position of grid index (0,0,0): the contour bounds minus a margin of 2*Radius cells,
	/// so the lowest contour sits well inside the grid.
	/// </summary>
	private Vector3 origin;

	private int countX;

	private int countY;

	private int countZ;

	/// <summary>
	/// Half-width in cells of the window around each segment where distances are computed; it also
	/// sets the grid margin.
	/// </summary>
	private int radius;

	/// <summary>
	/// Fill value meaning no segment in reach, (CountX + CountY + CountZ) * CellSize. Points inside
	/// a polygon that keep it become exactly -MaxDistance, which the cap rules test for.
	/// </summary>
	private float maxDistance;

	private Vector3 boundsMin;

	private Vector3 boundsMax;

	/// <summary>
	/// Layers finished across all bands, incremented with Interlocked for progress reporting.
	/// </summary>
	private int processedLayers;

	private bool useParallel;

	/// <summary>
	/// Per column and row, the net count of polygon edges crossing that row at or just left of the
	/// grid point. A running sum along X gives the inside test.
	/// </summary>
	private short[][] crossings;

	/// <summary>
	/// Oldest field of the three-layer window, two layers below the current one; it is the lower
	/// face of the slab being polygonized.
	/// </summary>
	private float[][] shiftX;

	/// <summary>
	/// Middle field of the window, the previous layer; it is the upper face of the slab.
	/// </summary>
	private float[][] shiftY;

	/// <summary>
	/// Field of the layer currently being rasterized.
	/// </summary>
	private float[][] distances;

	/// <summary>
	/// Surface threshold: corners whose value is below it count as inside. It is zero unless set,
	/// which is the boundary of the signed field.
	/// </summary>
	public float IsoLevel;

	/// <summary>
	/// Vertex index triples. It is a concurrent bag so that bands can add at the same time, and its
	/// enumeration order is not fixed.
	/// </summary>
	public ConcurrentBag<IntVector3> Triangles = new ConcurrentBag<IntVector3>();

	/// <summary>
	/// Maps each exact interpolated point to its vertex index, so triangles from neighbouring cells
	/// share vertices.
	/// </summary>
	public Dictionary<Coordinate3D, int> VertexIndices;

	public int VertexCount;

	public Stopwatch Timer = new Stopwatch();

	public string Label;

	private static readonly object syncRoot = new object();

	/// <summary>
	/// Guards VertexIndices and VertexCount while bands run in parallel.
	/// </summary>
	private SpinLock vertexLock;

	/// <summary>
	/// Radius is fixed at 10 here. Parallel work is turned off for fewer than 20 layers, whatever
	/// the flag says.
	/// </summary>
	public SurfaceBuilder(string label, CurveGroup curveGroup, bool flag, float gridCellSize, bool parallel)
	{
		SetRadius(10);
		SetCurves(curveGroup);
		SetOptionFlag(flag);
		SetCellSize(gridCellSize);
		useParallel = parallel;
		Label = label;

		if (curveGroup.GetLayers().Count < 20)
		{
			useParallel = false;
		}
	}

	private CurveGroup GetCurves()
	{
		return curves;
	}

	private void SetCurves(CurveGroup value)
	{
		curves = value;
	}

	private float GetLayerStep()
	{
		return layerStep;
	}

	private void SetLayerStep(float value)
	{
		layerStep = value;
	}

	private float GetCellSize()
	{
		return cellSize;
	}

	private void SetCellSize(float value)
	{
		cellSize = value;
	}

	private bool GetOptionFlag()
	{
		return optionFlag;
	}

	private void SetOptionFlag(bool value)
	{
		optionFlag = value;
	}

	private Vector3 GetSize()
	{
		return size;
	}

	private void SetSize(Vector3 value)
	{
		size = value;
	}

	private Vector3 GetCenter()
	{
		return center;
	}

	private void SetCenter(Vector3 value)
	{
		center = value;
	}

	private Vector3 GetOrigin()
	{
		return origin;
	}

	private void SetOrigin(Vector3 value)
	{
		origin = value;
	}

	private int GetCountX()
	{
		return countX;
	}

	private void SetCountX(int value)
	{
		countX = value;
	}

	private int GetCountY()
	{
		return countY;
	}

	private void SetCountY(int value)
	{
		countY = value;
	}

	private int GetCountZ()
	{
		return countZ;
	}

	private void SetCountZ(int value)
	{
		countZ = value;
	}

	public int GetRadius()
	{
		return radius;
	}

	public void SetRadius(int value)
	{
		radius = value;
	}

	private float GetMaxDistance()
	{
		return maxDistance;
	}

	private void SetMaxDistance(float value)
	{
		maxDistance = value;
	}

	public short[][] GetCrossings()
	{
		return crossings;
	}

	public void SetCrossings(short[][] value)
	{
		crossings = value;
	}

	public float[][] GetShiftX()
	{
		return shiftX;
	}

	public void SetShiftX(float[][] value)
	{
		shiftX = value;
	}

	public float[][] GetShiftY()
	{
		return shiftY;
	}

	public void SetShiftY(float[][] value)
	{
		shiftY = value;
	}

	public float[][] GetDistances()
	{
		return distances;
	}

	public void SetDistances(float[][] value)
	{
		distances = value;
	}

	/// <summary>
	/// Prepare runs before the stopwatch starts, so the logged time covers only field and triangle
	/// work. Both build paths reset the vertex and triangle state, so an earlier build's results
	/// are dropped.
	/// </summary>
	public void Build()
	{
		Prepare();
		Timer.Start();
		if (useParallel)
		{
			BuildParallel();
		}
		else
		{
			BuildSequential();
		}
		Timer.Stop();
		DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582393622), Timer);
	}

	private void Prepare()
	{
		// Bounds start at plus and minus float.MaxValue so that the first point replaces them.
		boundsMin = new Vector3(3.40282347E+38f);
		boundsMax = new Vector3(-3.40282347E+38f);
		foreach (KeyValuePair<float, List<Vector2[]>> layer in GetCurves().GetLayers())
		{
			boundsMin.Z = Math.Min(layer.Key, boundsMin.Z);
			boundsMax.Z = Math.Max(layer.Key, boundsMax.Z);
			foreach (Vector2[] contour in layer.Value)
			{
				for (int index = 0; index < contour.Length; index++)
				{
					int next = (index + 1) % contour.Length;
					boundsMin.SetXY(Vector2.Min(contour[index], boundsMin.GetXY()));
					boundsMin.SetXY(Vector2.Min(contour[next], boundsMin.GetXY()));
					boundsMax.SetXY(Vector2.Max(contour[index], boundsMax.GetXY()));
					boundsMax.SetXY(Vector2.Max(contour[next], boundsMax.GetXY()));
				}
			}
		}
		SetCenter((boundsMax + boundsMin) / 2f);
		SetSize(boundsMax - boundsMin);
		// With fewer than two layers there is no gap to measure, so a unit step keeps the Z count
		// and Z index math from dividing by zero.
		if (GetCurves().GetLayers().Count < 2)
		{
			SetLayerStep(1f);
		}
		else
		{
			// Gap between the two lowest heights; for example, heights 2, 2.5 and 3 give a step of
			// 0.5. Each layer's height is later rounded to the nearest step.
			KeyValuePair<float, List<Vector2[]>> entry = (from layer in GetCurves().GetLayers()
			orderby layer.Key
			select layer).Skip(1).First<KeyValuePair<float, List<Vector2[]>>>();
			float secondHeight = entry.Key;
			entry = (from layer in GetCurves().GetLayers()
			orderby layer.Key
			select layer).First<KeyValuePair<float, List<Vector2[]>>>();
			float firstHeight = entry.Key;
			SetLayerStep(secondHeight - firstHeight);
		}
		// Example: with CellSize 1 and Radius 10, bounds X 0..5 give origin -20, upper corner 25
		// and CountX = 45/1 + 1 = 46. The margin leaves room for each segment's window and for the
		// z-2 slab offset used when polygonizing.
		float marginXY = 2f * GetCellSize() * (float)GetRadius();
		float marginZ = 2f * GetLayerStep() * (float)GetRadius();
		SetOrigin(boundsMin - new Vector3(marginXY, marginXY, marginZ));
		Vector3 upperCorner = boundsMax + new Vector3(marginXY, marginXY, marginZ);
		SetCountX((int)((upperCorner.X - GetOrigin().X) / GetCellSize()) + 1);
		SetCountY((int)((upperCorner.Y - GetOrigin().Y) / GetCellSize()) + 1);
		SetCountZ((int)((upperCorner.Z - GetOrigin().Z) / GetLayerStep()) + 1);
		SetMaxDistance((float)(GetCountX() + GetCountY() + GetCountZ()) * GetCellSize());

		// In the parallel path each band gets its own arrays, so the builder allocates these only
		// for the sequential path. The float fields start at MaxDistance and crossings start at
		// zero.
		if (!useParallel)
		{
			SetCrossings(new short[GetCountX()][]);
			for (int i = 0; i < GetCrossings().Length; i++)
			{
				GetCrossings()[i] = new short[GetCountY()];
			}
			SetShiftX(new float[GetCountX()][]);
			for (int j = 0; j < GetShiftX().Length; j++)
			{
				GetShiftX()[j] = new float[GetCountY()];
			}

			SetShiftY(new float[GetCountX()][]);
			for (int k = 0; k < GetShiftY().Length; k++)
			{
				GetShiftY()[k] = new float[GetCountY()];
			}

			SetDistances(new float[GetCountX()][]);
			for (int l = 0; l < GetDistances().Length; l++)
			{
				GetDistances()[l] = new float[GetCountY()];
			}

			ArrayUtil2.FillFloatJagged(GetDistances(), GetMaxDistance());
			ArrayUtil2.FillFloatJagged(GetShiftY(), GetMaxDistance());
			ArrayUtil2.FillFloatJagged(GetShiftX(), GetMaxDistance());
		}
	}

	/// <summary>
	/// Handles one layer at a time. It rasterizes the layer into Distances, signs it from the
	/// crossings, applies the cap rules, polygonizes the slab between ShiftX and ShiftY, then moves
	/// the window up one layer. On the second layer ShiftX still holds only the fill value, so that
	/// first slab closes the bottom below the first layer. The slab below the last layer is done
	/// after the loop.
	/// </summary>
	private void BuildSequential()
	{
		double stepZ = this.GetLayerStep();
		double step = this.GetCellSize();
		double originX = this.GetOrigin().X;
		double originY = this.GetOrigin().Y;
		double originZ = this.GetOrigin().Z;
		CubeCell cell = new CubeCell();
		Coordinate3D[] edgePoints = new Coordinate3D[12];
		this.VertexCount = 0;
		this.Triangles = new ConcurrentBag<IntVector3>();
		this.VertexIndices = new Dictionary<Coordinate3D, int>();
		int layerIndex = 0;
		int lastZ = -1;
		foreach (KeyValuePair<float, List<Vector2[]>> layer in this.GetCurves().GetLayers())
		{
			// Grid Z index of the layer, rounded. With Radius 10 the lowest layer lands at z = 20
			// because of the 2*Radius margin.
			int z = (int)Math.Round((layer.Key - originZ) / stepZ);
			lastZ = z;
			foreach (Vector2[] contour in layer.Value)
			{
				for (int i = 0; i < contour.Length; i++)
				{
					int next = (i + 1) % contour.Length;
					double x0 = (contour[i].X - originX) / step;
					double x1 = (contour[next].X - originX) / step;
					double y0 = (contour[i].Y - originY) / step;
					double y1 = (contour[next].Y - originY) / step;
					// Window of grid points around the segment's bounding box, widened by Radius
					// cells and clamped to the grid; points outside every window keep MaxDistance.
					int minX = MathUtil.Clamp((int)Math.Min(x0, x1) - this.GetRadius(), 0, this.GetCountX() - 1);
					int maxX = MathUtil.Clamp((int)Math.Max(x0, x1) + this.GetRadius() + 1, 0, this.GetCountX() - 1);
					int minY = MathUtil.Clamp((int)Math.Min(y0, y1) - this.GetRadius(), 0, this.GetCountY() - 1);
					int maxY = MathUtil.Clamp((int)Math.Max(y0, y1) + this.GetRadius() + 1, 0, this.GetCountY() - 1);
					Vector2 edge = contour[next] - contour[i];
					// t is the grid point's projection onto the segment, clamped to [0,1], so the
					// distance is to the nearest point of the segment rather than of the infinite
					// line. Each grid point keeps the minimum over all segments in the layer.
					float inverseLengthSquared = 1f / Vector2.Dot(edge, edge);
					float t = 0f;
					float distance = float.MaxValue;
					Vector2 point = Vector2.Zero2;
					for (int y = minY; y <= maxY; y++)
					{
						point.Y = y * this.GetCellSize() + this.GetOrigin().Y;
						for (int x = minX; x <= maxX; x++)
						{
							point.X = x * this.GetCellSize() + this.GetOrigin().X;
							t = Vector2.Dot(point - contour[i], edge) * inverseLengthSquared;
							if (t < 0f) t = 0f;
							if (t > 1f) t = 1f;
							distance = (contour[i] + edge * t - point).Length();
							if (distance < this.GetDistances()[x][y])
							{
								this.GetDistances()[x][y] = distance;
							}
						}
					}
					// Scanline crossings: for each grid row the segment spans, find where it
					// crosses that row and record it at the first column at or right of the
					// crossing (Math.Ceiling). Rows are half-open, [y0, y1) going up and (y1, y0]
					// going down, so a row through a vertex shared by two edges running the same
					// way is counted by exactly one of them. Horizontal edges are skipped.
					for (int y = minY; y <= maxY; y++)
					{
						if (Math.Abs(y1 - y0) != 0.0)
						{
							double crossX = x0;
							if (Math.Abs(x1 - x0) > 0.0)
							{
								// Example: for a segment from (2,0) to (6,4) the slope is 1, so
								// row 1 crosses at x = 3; the edge goes up, so column 3 of row 1
								// is decremented.
								double slope = (y1 - y0) / (x1 - x0);
								crossX = x0 + ((double)y - y0) / slope;
							}
							int column = (int)Math.Ceiling(crossX);
							if (y >= y0 && y < y1 || (y > y1 && y <= y0))
							{
								// Crossings left of the grid collapse onto column 0; those past
								// the last column are dropped.
								if (column < 0) column = 0;
								if (column < this.GetCountX())
								{
									if (y >= y0 && y < y1) this.GetCrossings()[column][y] -= 1;
									else this.GetCrossings()[column][y] += 1;
								}
							}

						}
					}
				}
			}
			// Running sum of crossings along each row. Where the sum is positive, the point is
			// taken as inside and its distance is negated, which makes the field signed.
			for (int y = 0; y < this.GetCountY(); y++)
			{
				int winding = 0;
				for (int x = 0; x < this.GetCountX(); x++)
				{
					winding += (int)this.GetCrossings()[x][y];
					if (winding > 0)
					{
						this.GetDistances()[x][y] = -this.GetDistances()[x][y];
					}
				}
				// A row whose sum has not returned to zero by its last column ends negative. For
				// rows with neighbours on both sides, the scan walks left from the end to the
				// first column where the row above or below is negative, then flips signs from
				// that column to the end, once per row.
				if (this.GetDistances()[this.GetCountX() - 1][y] < 0f && y > 0 && y < this.GetCountY() - 1)
				{
					bool repaired = false;
					for (int x = this.GetCountX() - 1; !repaired && x > 0; x--)
					{
						if (this.GetDistances()[x][y + 1] < 0f || this.GetDistances()[x][y - 1] < 0f)
						{
							repaired = true;
							for (int k = x; k < this.GetCountX(); k++)
							{
								this.GetDistances()[k][y] = -this.GetDistances()[k][y];
							}
						}
					}
				}
			}
			// Cap rules compare each point across the window (oldest, middle, newest). The exact
			// ±MaxDistance tests pick points with no segment in reach, whose sign comes only from
			// the crossings.
			for (int y = 0; y < this.GetCountY(); y++)
			{
				for (int x = 0; x < this.GetCountX(); x++)
				{
					float oldest = this.GetShiftX()[x][y];
					float middle = this.GetShiftY()[x][y];
					float newest = this.GetDistances()[x][y];
					// Bottom: with IsoLevel 0, a far-outside lower corner (+MaxDistance) and an
					// upper corner of -0.001 interpolate to a point almost on the upper layer. The
					// bottom cap therefore sits at that layer rather than halfway to the empty one
					// below.
					if (layerIndex < 2)
					{
						if (oldest == this.GetMaxDistance() && middle == -this.GetMaxDistance())
						{
							this.GetShiftY()[x][y] = -0.001f;
						}
					}
					// Top: on the last layer every negative value becomes 0.001, which makes the
					// whole layer outside so that the final slab closes the top. A single-layer
					// input skips this because layerIndex must be above 0.
					if (layerIndex == this.GetCurves().GetLayers().Count - 1 && layerIndex > 0)
					{
						if (newest == -this.GetMaxDistance() && middle == -this.GetMaxDistance())
						{
							this.GetDistances()[x][y] = 0.001f;
						}
						if (this.GetDistances()[x][y] < 0f)
						{
							this.GetDistances()[x][y] = 0.001f;
						}
					}
					else if (layerIndex >= 2)
					{
						if (oldest == -this.GetMaxDistance() && middle == this.GetMaxDistance() && newest == this.GetMaxDistance())
						{
							this.GetShiftY()[x][y] = 0.001f;
						}
						if (oldest == this.GetMaxDistance() && middle == -this.GetMaxDistance() && newest == -this.GetMaxDistance())
						{
							this.GetShiftX()[x][y] = 0.001f;
						}
					}
				}
			}
			// Slab from z-2 to z-1 with ShiftX as the lower face and ShiftY as the upper. The
			// loops stop one short in X and Y because AdvanceCell reads column x+1 and row y+1.
			if (layerIndex > 0)
			{
				for (int y = 0; y < this.GetCountY() - 1; y++)
				{
					this.InitCell(cell, 0, y, z - 2);
					this.PolygonizeCell(cell, edgePoints);
					for (int x = 1; x < this.GetCountX() - 1; x++)
					{
						this.AdvanceCell(cell, x, y, z - 2);
						this.PolygonizeCell(cell, edgePoints);
					}
				}
			}
			// Moves the window up: the middle becomes the oldest, the current field becomes the
			// middle, and Distances and Crossings are reset for the next layer. Copying Distances
			// first would overwrite the middle before it is saved.
			ArrayUtil2.CopyJagged(this.GetShiftY(), this.GetShiftX());
			ArrayUtil2.CopyJagged(this.GetDistances(), this.GetShiftY());
			ArrayUtil2.FillFloatJagged(this.GetDistances(), this.GetMaxDistance());
			ArrayUtil2.FillShortJagged(this.GetCrossings(), (short)0);
			layerIndex++;
			ProgressReporter.Report(layerIndex, this.GetCurves().GetLayers().Count, ResourceStrings2.GetProgressCaption(), this.Label);
		}
		// After the loop, ShiftX and ShiftY hold the last two layers, the last one set to all
		// outside, so this pass closes the top slab.
		for (int y = 0; y < this.GetCountY() - 1; y++)
		{
			this.InitCell(cell, 0, y, lastZ - 1);
			this.PolygonizeCell(cell, edgePoints);
			for (int x = 1; x < this.GetCountX() - 1; x++)
			{
				this.AdvanceCell(cell, x, y, lastZ - 1);
				this.PolygonizeCell(cell, edgePoints);
			}
		}
	}

	/// <summary>
	/// Groups the sorted layers into consecutive runs of ceil(count/4), giving at most four bands;
	/// for example, 22 layers give runs of 6, 6, 6 and 4. Parallel.ForEach processes the bands
	/// independently and waits for all of them. Only VertexIndices, VertexCount, Triangles and
	/// processedLayers are shared between bands.
	/// </summary>
	private void BuildParallel()
	{
		int bandCount = 4;
		SurfaceBuilder.SliceContext context = new SurfaceBuilder.SliceContext();
		context.owner = this;
		context.stepZ = this.GetLayerStep();
		context.stepXY = this.GetCellSize();
		context.originX = this.GetOrigin().X;
		context.originY = this.GetOrigin().Y;
		context.originZ = this.GetOrigin().Z;
		this.VertexCount = 0;
		this.Triangles = new ConcurrentBag<IntVector3>();
		this.VertexIndices = new Dictionary<Coordinate3D, int>();
		List<SliceBand> bands = new List<SliceBand>();
		// Copy sorted by height, so each group is a contiguous height range.
		SortedDictionary<float, List<Vector2[]>> sortedLayers = new SortedDictionary<float, List<Vector2[]>>(this.GetCurves().GetLayers());

		context.groupCounter = 0;
		context.groupSize = Convert.ToInt32(Math.Ceiling((decimal)sortedLayers.Count / (decimal)bandCount));
		// GroupOf numbers layers in the order GroupBy reads them, which is source order, so the
		// keys run 0,0,…,1,1,…. The counter is reset just above for this reason.
		foreach (IGrouping<int, KeyValuePair<float, List<Vector2[]>>> group in sortedLayers.GroupBy(new Func<KeyValuePair<float, List<Vector2[]>>, int>(context.GroupOf)))
		{
			SliceBand band = new SliceBand(this.GetCountX(), this.GetCountY(), this.GetMaxDistance());
			foreach (KeyValuePair<float, List<Vector2[]>> layer in group)
			{
				band.GetHeights().Add(layer.Key);
				band.GetContours().Add(layer.Value);
			}
			bands.Add(band);
		}
		// A single band is both first and last.
		bands.First<SliceBand>().SetIsFirst(true);
		bands.Last<SliceBand>().SetIsLast(true);
		foreach (SliceBand band in bands)
		{
			if (!band.IsLast() && !band.IsFirst())
			{
				band.SetIsMiddle(true);
			}
		}
		// Bands overlap: each band first gets the next band's first layer appended, then the
		// previous band's current last layer prepended. The second loop reads lists that the first
		// loop has already extended.
		for (int i = 0; i < bands.Count - 1; i++)
		{
			bands[i].GetContours().Add(bands[i + 1].GetContours().First<List<Vector2[]>>());
			bands[i].GetHeights().Add(bands[i + 1].GetHeights().First<float>());
		}
		for (int j = 1; j < bands.Count; j++)
		{
			bands[j].GetContours().Insert(0, bands[j - 1].GetContours().Last<List<Vector2[]>>());
			bands[j].GetHeights().Insert(0, bands[j - 1].GetHeights().Last<float>());
		}
		Parallel.ForEach<SliceBand>(bands, new Action<SliceBand>(context.ProcessBand));
	}

	/// <summary>
	/// Copies the shared build state into a FaceMesh. Vertices are placed at their dictionary
	/// index, which runs from 0 to VertexCount-1 without gaps, and their doubles are narrowed to
	/// float. Triangles are filled in the bag's enumeration order.
	/// </summary>
	public FaceMesh ToMesh()
	{
		FaceMesh mesh = new FaceMesh(AppSettings.GetMeshCapacity(this.Triangles.Count), AppSettings.GetMeshOptions());
		mesh.SetVertices(new Vector3[this.VertexIndices.Count]);
		foreach (KeyValuePair<Coordinate3D, int> entry in this.VertexIndices)
		{
			mesh.GetVertices()[entry.Value].X = (float)entry.Key.X;
			mesh.GetVertices()[entry.Value].Y = (float)entry.Key.Y;
			mesh.GetVertices()[entry.Value].Z = (float)entry.Key.Z;
		}
		mesh.SetTriangles(new Triangle2[this.Triangles.Count]);
		mesh.PrepareTriangles();
		int index = 0;
		foreach (IntVector3 triangle in this.Triangles)
		{
			mesh.GetTriangles()[index].VertexIndices[0] = triangle.X;
			mesh.GetTriangles()[index].VertexIndices[1] = triangle.Y;
			mesh.GetTriangles()[index].VertexIndices[2] = triangle.Z;
			index++;
		}
		mesh.UpdateIndices();
		mesh.AssignNeighbors(60, 35, true);
		mesh.FinalizeMesh();
		return mesh;
	}

	/// <summary>
	/// Corners 0–3 lie on row y and corners 4–7 on row y+1. Within each group of four, the first
	/// two are at height z and the next two at z+1, and corners 0, 3, 4 and 7 are on the left.
	/// Bottom corners take ShiftX and top corners take ShiftY, all read here at column x, row y;
	/// AdvanceCell then reads per-column values as the cell moves.
	/// </summary>
	private void InitCell(CubeCell cell, int x, int y, int z)
	{
		double left = this.GetOrigin().X + (double)(this.GetCellSize() * (float)x);
		double front = this.GetOrigin().Y + (double)(this.GetCellSize() * (float)y);
		double bottom = this.GetOrigin().Z + (double)(this.GetLayerStep() * (float)z);
		double right = this.GetOrigin().X + (double)(this.GetCellSize() * (float)(x + 1));
		double back = this.GetOrigin().Y + (double)(this.GetCellSize() * (float)(y + 1));
		double top = this.GetOrigin().Z + (double)(this.GetLayerStep() * (float)(z + 1));
		cell.Corners[0].X = left;
		cell.Corners[0].Y = front;
		cell.Corners[0].Z = bottom;
		cell.Corners[1].X = right;
		cell.Corners[1].Y = front;
		cell.Corners[1].Z = bottom;
		cell.Corners[2].X = right;
		cell.Corners[2].Y = front;
		cell.Corners[2].Z = top;
		cell.Corners[3].X = left;
		cell.Corners[3].Y = front;
		cell.Corners[3].Z = top;
		cell.Corners[4].X = left;
		cell.Corners[4].Y = back;
		cell.Corners[4].Z = bottom;
		cell.Corners[5].X = right;
		cell.Corners[5].Y = back;
		cell.Corners[5].Z = bottom;
		cell.Corners[6].X = right;
		cell.Corners[6].Y = back;
		cell.Corners[6].Z = top;
		cell.Corners[7].X = left;
		cell.Corners[7].Y = back;
		cell.Corners[7].Z = top;
		cell.Values[0] = this.GetShiftX()[x][y];
		cell.Values[1] = this.GetShiftX()[x][y];
		cell.Values[2] = this.GetShiftY()[x][y];
		cell.Values[3] = this.GetShiftY()[x][y];
		cell.Values[4] = this.GetShiftX()[x][y];
		cell.Values[5] = this.GetShiftX()[x][y];
		cell.Values[6] = this.GetShiftY()[x][y];
		cell.Values[7] = this.GetShiftY()[x][y];
	}

	/// <summary>
	/// Same corner layout as InitCell, with the lower and upper fields passed in so that a band can
	/// use its own arrays.
	/// </summary>
	private void InitCellFrom(CubeCell cell, int x, int y, int z, float[][] lower, float[][] upper)
	{
		double left = this.GetOrigin().X + (double)(this.GetCellSize() * (float)x);
		double front = this.GetOrigin().Y + (double)(this.GetCellSize() * (float)y);
		double bottom = this.GetOrigin().Z + (double)(this.GetLayerStep() * (float)z);
		double right = this.GetOrigin().X + (double)(this.GetCellSize() * (float)(x + 1));
		double back = this.GetOrigin().Y + (double)(this.GetCellSize() * (float)(y + 1));
		double top = this.GetOrigin().Z + (double)(this.GetLayerStep() * (float)(z + 1));
		cell.Corners[0].X = left;
		cell.Corners[0].Y = front;
		cell.Corners[0].Z = bottom;
		cell.Corners[1].X = right;
		cell.Corners[1].Y = front;
		cell.Corners[1].Z = bottom;
		cell.Corners[2].X = right;
		cell.Corners[2].Y = front;
		cell.Corners[2].Z = top;
		cell.Corners[3].X = left;
		cell.Corners[3].Y = front;
		cell.Corners[3].Z = top;
		cell.Corners[4].X = left;
		cell.Corners[4].Y = back;
		cell.Corners[4].Z = bottom;
		cell.Corners[5].X = right;
		cell.Corners[5].Y = back;
		cell.Corners[5].Z = bottom;
		cell.Corners[6].X = right;
		cell.Corners[6].Y = back;
		cell.Corners[6].Z = top;
		cell.Corners[7].X = left;
		cell.Corners[7].Y = back;
		cell.Corners[7].Z = top;
		cell.Values[0] = lower[x][y];
		cell.Values[1] = lower[x][y];
		cell.Values[2] = upper[x][y];
		cell.Values[3] = upper[x][y];
		cell.Values[4] = lower[x][y];
		cell.Values[5] = lower[x][y];
		cell.Values[6] = upper[x][y];
		cell.Values[7] = upper[x][y];
	}

	/// <summary>
	/// Slides the cell one column right: the old right face becomes the left face, and only the new
	/// right-face values are read, at column x+1 for rows y and y+1. The Y and Z corners are left
	/// as they are, so the cell must already sit at column x-1 in the same row and slab.
	/// </summary>
	private void AdvanceCell(CubeCell cell, int x, int y, int z)
	{
		double left = cell.Corners[1].X;
		double right = this.GetOrigin().X + (double)(this.GetCellSize() * (float)(x + 1));
		cell.Corners[0].X = left;
		cell.Corners[1].X = right;
		cell.Corners[2].X = right;
		cell.Corners[3].X = left;
		cell.Corners[4].X = left;
		cell.Corners[5].X = right;
		cell.Corners[6].X = right;
		cell.Corners[7].X = left;
		cell.Values[0] = cell.Values[1];
		cell.Values[3] = cell.Values[2];
		cell.Values[4] = cell.Values[5];
		cell.Values[7] = cell.Values[6];
		cell.Values[1] = this.GetShiftX()[x + 1][y];
		cell.Values[2] = this.GetShiftY()[x + 1][y];
		cell.Values[5] = this.GetShiftX()[x + 1][y + 1];
		cell.Values[6] = this.GetShiftY()[x + 1][y + 1];
	}

	/// <summary>
	/// Same slide as AdvanceCell, reading the passed-in band fields.
	/// </summary>
	private void AdvanceCellFrom(CubeCell cell, int x, int y, int z, float[][] lower, float[][] upper)
	{
		double left = cell.Corners[1].X;
		double right = this.GetOrigin().X + (double)(this.GetCellSize() * (float)(x + 1));
		cell.Corners[0].X = left;
		cell.Corners[1].X = right;
		cell.Corners[2].X = right;
		cell.Corners[3].X = left;
		cell.Corners[4].X = left;
		cell.Corners[5].X = right;
		cell.Corners[6].X = right;
		cell.Corners[7].X = left;
		cell.Values[0] = cell.Values[1];
		cell.Values[3] = cell.Values[2];
		cell.Values[4] = cell.Values[5];
		cell.Values[7] = cell.Values[6];
		cell.Values[1] = lower[x + 1][y];
		cell.Values[2] = upper[x + 1][y];
		cell.Values[5] = lower[x + 1][y + 1];
		cell.Values[6] = upper[x + 1][y + 1];
	}

	/// <summary>
	/// Marching cubes on one cell. Corner i sets bit 1&lt;&lt;i when its value is below IsoLevel;
	/// for example, only corners 0 and 2 inside gives index 5. EdgeFlags marks which of the 12
	/// edges cross the level, and TriangleTable lists edge triples ended by -1. Returns true when
	/// at least one triangle was added.
	/// </summary>
	private bool PolygonizeCell(CubeCell cell, Coordinate3D[] edgePoints)
	{
		int cubeIndex = 0;
		int bit = 1;
		int corner;
		for (corner = 0; corner < 8; corner++)
		{
			if ((double)cell.Values[corner] < this.IsoLevel)
			{
				cubeIndex |= bit;
			}
			bit *= 2;
		}
		if (CellLookupTables.EdgeFlags[cubeIndex] == 0)
		{
			return false;
		}
		bit = 1;
		for (int edge = 0; edge <= 11; edge++)
		{
			if ((CellLookupTables.EdgeFlags[cubeIndex] & bit) != 0)
			{
				int startCorner = CellLookupTables.EdgeCorners[edge, 0];
				int endCorner = CellLookupTables.EdgeCorners[edge, 1];
				this.InterpolateEdge(ref cell.Corners[startCorner], ref cell.Corners[endCorner], (double)cell.Values[startCorner], (double)cell.Values[endCorner], ref edgePoints[edge]);
			}
			bit *= 2;
		}
		int added = 0;
		for (int entry = 0; CellLookupTables.TriangleTable[cubeIndex, entry] != -1; entry += 3)
		{
			int edgeA = CellLookupTables.TriangleTable[cubeIndex, entry];
			// Points become shared vertex indices before any check, so a vertex can be registered
			// even when its triangle is then skipped.
			int indexA = this.GetVertexIndex(edgePoints[edgeA]);
			int edgeB = CellLookupTables.TriangleTable[cubeIndex, entry + 1];
			int indexB = this.GetVertexIndex(edgePoints[edgeB]);
			int edgeC = CellLookupTables.TriangleTable[cubeIndex, entry + 2];
			int indexC = this.GetVertexIndex(edgePoints[edgeC]);
			// Triangles whose corners map to the same vertex index are dropped.
			if (indexA != indexB && indexA != indexC && indexB != indexC)
			{
				Vector3 keyA = new Vector3((float)edgePoints[edgeA].X, (float)edgePoints[edgeA].Y, (float)edgePoints[edgeA].Z);
				Vector3 keyB = new Vector3((float)edgePoints[edgeB].X, (float)edgePoints[edgeB].Y, (float)edgePoints[edgeB].Z);
				Vector3 keyC = new Vector3((float)edgePoints[edgeC].X, (float)edgePoints[edgeC].Y, (float)edgePoints[edgeC].Z);
				if (keyA != keyC || keyA != keyB || keyC != keyB)
				{
					this.Triangles.Add(new IntVector3(indexA, indexB, indexC));
					added++;
				}
			}
		}
		return added > 0;
	}

	/// <summary>
	/// Nearly equal values give the midpoint, and a value within 1e-5 of the level puts the point
	/// almost on that corner. Otherwise it interpolates from the lower value to the higher: with
	/// IsoLevel 0, -1 at x=0 and 3 at x=1, the fraction is 0.25 and x is 0.25. Ordering by value
	/// gives the same result whichever way round the edge is passed, so cells sharing an edge
	/// produce equal points and one dictionary entry.
	/// </summary>
	private void InterpolateEdge(ref Coordinate3D start, ref Coordinate3D end, double startValue, double endValue, ref Coordinate3D result)
	{
		if (Math.Abs(startValue - endValue) < 1E-05)
		{
			result = (start + end) * 0.5;
			return;
		}
		if (Math.Abs((double)this.IsoLevel - startValue) < 1E-05)
		{
			result = 0.999999 * start + 1.0000000000287557E-06 * end;
			return;
		}
		if (Math.Abs((double)this.IsoLevel - endValue) < 1E-05)
		{
			result = 0.999999 * end + 1.0000000000287557E-06 * start;
			return;
		}
		Coordinate3D low = start;
		Coordinate3D high = end;
		double lowValue = startValue;
		double highValue = endValue;
		if (endValue < startValue)
		{
			low = end;
			high = start;
			highValue = startValue;
			lowValue = endValue;
		}
		double fraction = ((double)this.IsoLevel - lowValue) / (highValue - lowValue);
		result.X = low.X + fraction * (high.X - low.X);
		result.Y = low.Y + fraction * (high.Y - low.Y);
		result.Z = low.Z + fraction * (high.Z - low.Z);
	}

	/// <summary>
	/// Returns the index of an exact point, adding it with the next index if it is new, so indices
	/// run from 0 in first-seen order. The spin lock is taken only in parallel mode, where bands
	/// call this at the same time.
	/// </summary>
	private int GetVertexIndex(Coordinate3D point)
	{
		bool lockTaken = false;
		if (useParallel)
		{
			vertexLock.Enter(ref lockTaken);
		}
		int result;
		if (!this.VertexIndices.TryGetValue(point, out result))
		{
			this.VertexIndices[point] = this.VertexCount;
			this.VertexCount++;
			result = this.VertexCount - 1;
		}
		if (useParallel && lockTaken)
		{
			this.vertexLock.Exit();
		}
		return result;
	}


	/// <summary>
	/// Band worker state: grid origin and spacing copied from the owner, the owner itself for its
	/// grid and shared output, and the counter used by GroupOf.
	/// </summary>
	private sealed class SliceContext
	{

		public int groupCounter;

		public int groupSize;

		public double originZ;

		public double stepZ;

		public double originX;

		public double stepXY;

		public double originY;

		public SurfaceBuilder owner;

		internal int GroupOf(KeyValuePair<float, List<Vector2[]>> layer)
		{
			int current = this.groupCounter;
			this.groupCounter = current + 1;
			return current / this.groupSize;
		}

		/// <summary>
		/// Runs the layer loop on one band's own arrays. Bottom rules apply only in the first band,
		/// top rules only on the last layer of the last band, and middle rules otherwise; exactly
		/// one rule set is tried per point. Slabs are polygonized once layerIndex is above 0 in the
		/// first band, or above 2 in the other bands. The pass after the loop covers the band's top
		/// slab.
		/// </summary>
		internal void ProcessBand(SliceBand band)
		{
			CubeCell cell = new CubeCell();
			Coordinate3D[] edgePoints = new Coordinate3D[12];
			int layerIndex = 0;
			int lastZ = -1;
			int heightIndex = 0;
			foreach (List<Vector2[]> layer in band.GetContours())
			{
				// Heights and contours are parallel lists, indexed together.
				int z = (int)Math.Round((band.GetHeights()[heightIndex] - this.originZ) / this.stepZ);
				lastZ = z;
				DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582393702) + z);
				foreach (Vector2[] contour in layer)
				{
					for (int i = 0; i < contour.Length; i++)
					{
						int next = (i + 1) % contour.Length;
						double x0 = (contour[i].X - this.originX) / this.stepXY;
						double x1 = (contour[next].X - this.originX) / this.stepXY;
						double y0 = (contour[i].Y - this.originY) / this.stepXY;
						double y1 = (contour[next].Y - this.originY) / this.stepXY;
						int minX = MathUtil.Clamp((int)Math.Min(x0, x1) - this.owner.GetRadius(), 0, this.owner.GetCountX() - 1);
						int maxX = MathUtil.Clamp((int)Math.Max(x0, x1) + this.owner.GetRadius() + 1, 0, this.owner.GetCountX() - 1);
						int minY = MathUtil.Clamp((int)Math.Min(y0, y1) - this.owner.GetRadius(), 0, this.owner.GetCountY() - 1);
						int maxY = MathUtil.Clamp((int)Math.Max(y0, y1) + this.owner.GetRadius() + 1, 0, this.owner.GetCountY() - 1);

						Vector2 edge = contour[next] - contour[i];
						float inverseLengthSquared = 1f / Vector2.Dot(edge, edge);
						float t = 0f;
						float distance = float.MaxValue;
						Vector2 point = Vector2.Zero2;
						for (int y = minY; y <= maxY; y++)
						{
							point.Y = y * this.owner.GetCellSize() + this.owner.GetOrigin().Y;
							for (int x = minX; x <= maxX; x++)
							{
								point.X = x * this.owner.GetCellSize() + this.owner.GetOrigin().X;
								t = Vector2.Dot(point - contour[i], edge) * inverseLengthSquared;
								if (t < 0f)
								{
									t = 0f;
								}

								if (t > 1f)
								{
									t = 1f;
								}

								distance = (contour[i] + edge * t - point).Length();
								if (distance < band.GetDistances()[x][y])
								{
									band.GetDistances()[x][y] = distance;
								}
							}
						}
						for (int y = minY; y <= maxY; y++)
						{
							if (Math.Abs(y1 - y0) != 0.0)
							{
								double crossX = x0;
								if (Math.Abs(x1 - x0) > 0.0)
								{
									// Same crossing as the sequential path, computed with the
									// inverse slope, which gives the same x.
									double inverseSlope = (x1 - x0) / (y1 - y0);
									crossX = x0 + ((double)y - y0) * inverseSlope;
								}
								int column = (int)Math.Ceiling(crossX);
								if (y >= y0 && y < y1 || (y > y1 && y <= y0))
								{
									if (column < 0) column = 0;
									if (column < this.owner.GetCountX())
									{
										if (y >= y0 && y < y1) band.GetCrossings()[column][y] -= 1;
										else band.GetCrossings()[column][y] += 1;
									}
								}
							}
						}
					}
				}
				for (int y = 0; y < this.owner.GetCountY(); y++)
				{
					int winding = 0;
					for (int x = 0; x < this.owner.GetCountX(); x++)
					{
						winding += (int)band.GetCrossings()[x][y];
						if (winding > 0)
						{
							band.GetDistances()[x][y] = -band.GetDistances()[x][y];
						}
					}
					// Same row repair as the sequential path, on the band's fields.
					if (band.GetDistances()[this.owner.GetCountX() - 1][y] < 0f && y > 0 && y < this.owner.GetCountY() - 1)
					{
						bool repaired = false;
						for (int x = this.owner.GetCountX() - 1; !repaired && x > 0; x--)
						{
							if (band.GetDistances()[x][y + 1] < 0f || band.GetDistances()[x][y - 1] < 0f)
							{
								repaired = true;
								for (int k = x; k < this.owner.GetCountX(); k++)
								{
									band.GetDistances()[k][y] = -band.GetDistances()[k][y];
								}
							}
						}
					}
				}
				for (int y = 0; y < this.owner.GetCountY(); y++)
				{
					for (int x = 0; x < this.owner.GetCountX(); x++)
					{
						float oldest = band.GetShiftX()[x][y];
						float middle = band.GetShiftY()[x][y];
						float newest = band.GetDistances()[x][y];
						if (layerIndex < 2 && band.IsFirst())
						{
							if (oldest == this.owner.GetMaxDistance() && middle == -this.owner.GetMaxDistance())
							{
								band.GetShiftY()[x][y] = -0.001f;
							}
						}
						else if (layerIndex == band.GetContours().Count - 1 && band.IsLast())
						{
							if (newest == -this.owner.GetMaxDistance() && middle == -this.owner.GetMaxDistance())
							{
								band.GetDistances()[x][y] = 0.001f;
							}
							if (band.GetDistances()[x][y] < 0f)
							{
								band.GetDistances()[x][y] = 0.001f;
							}
						}
						else
						{
							if (oldest == -this.owner.GetMaxDistance() && middle == this.owner.GetMaxDistance() && newest == this.owner.GetMaxDistance())
							{
								band.GetShiftY()[x][y] = 0.001f;
							}
							if (oldest == this.owner.GetMaxDistance() && middle == -this.owner.GetMaxDistance() && newest == -this.owner.GetMaxDistance())
							{
								band.GetShiftX()[x][y] = 0.001f;
							}
						}
					}
				}
				if ((layerIndex > 0 && band.IsFirst()) || layerIndex > 2)
				{
					for (int y = 0; y < this.owner.GetCountY() - 1; y++)
					{
						this.owner.InitCellFrom(cell, 0, y, z - 2, band.GetShiftX(), band.GetShiftY());
						this.owner.PolygonizeCell(cell, edgePoints);
						for (int x = 1; x < this.owner.GetCountX() - 1; x++)
						{
							this.owner.AdvanceCellFrom(cell, x, y, z - 2, band.GetShiftX(), band.GetShiftY());
							this.owner.PolygonizeCell(cell, edgePoints);
						}
					}
					// Progress is counted across all bands with Interlocked, against the total
					// layer count.
					ProgressReporter.Report(Interlocked.Increment(ref this.owner.processedLayers), this.owner.GetCurves().GetLayers().Count, ResourceStrings2.GetProgressCaption(), this.owner.Label);
				}
				// Moves the band's window up one layer; the order matters, as in the sequential
				// path.
				ArrayUtil2.CopyJagged(band.GetShiftY(), band.GetShiftX());
				ArrayUtil2.CopyJagged(band.GetDistances(), band.GetShiftY());
				ArrayUtil2.FillFloatJagged(band.GetDistances(), this.owner.GetMaxDistance());
				ArrayUtil2.FillShortJagged(band.GetCrossings(), (short)0);
				layerIndex++;
				heightIndex++;
			}
			// Closes the slab between the band's last two layers.
			for (int y = 0; y < this.owner.GetCountY() - 1; y++)
			{
				this.owner.InitCellFrom(cell, 0, y, lastZ - 1, band.GetShiftX(), band.GetShiftY());
				this.owner.PolygonizeCell(cell, edgePoints);
				for (int x = 1; x < this.owner.GetCountX() - 1; x++)
				{
					this.owner.AdvanceCellFrom(cell, x, y, lastZ - 1, band.GetShiftX(), band.GetShiftY());
					this.owner.PolygonizeCell(cell, edgePoints);
				}
			}
		}
	}
}
