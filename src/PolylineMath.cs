/*
 * Static helpers for 2D polylines (FloatPoint, DoublePoint) and 3D polylines (Vector33). They
 * cover thinning by distance or turn angle, Douglas-Peucker simplification, resampling at fixed
 * arc-length steps, crossings with regular grid lines, nearest-point queries and conversion
 * between arc-length fraction and position. The methods share no state; most build and return a
 * new list or value. OffsetAll, CollectContourCrossings and PlaceLabelsAlongPath instead write
 * into lists the caller passes in. Each public Douglas-Peucker overload marks kept indices in a
 * bool array through a recursive private helper, then collects the marked points in their original
 * order.
 */
using System;
using System.Collections.Generic;
using FCore.objects;
using static System.Math;

internal sealed class PolylineMath
{
	/// <summary>
	/// Returns the row of the grid that holds the vertex nearest to p, and sets i to that vertex's
	/// index within the row. The last `skip` rows are not searched. Squared distances are compared,
	/// and the strict &lt; keeps the first vertex found on ties.
	/// </summary>
	public static List<DoublePoint> FindNearestPoint(DoublePoint p, List<List<DoublePoint>> grid, out int i, int skip)
	{
		var shortest = double.MaxValue;
		i = 0;

		var gridRowCount = (grid?.Count ?? 0) - skip;
		// When no rows are left to search, the method returns null before any row is indexed, with
		// i already set to 0.
		if (gridRowCount <= 0) return null;
		if (grid == null || grid.Count == 0) return null;

		// The first row is the default result, so if every searched row is empty it is returned
		// with i = 0.
		var cRow = grid[0];

		for (var y = 0; y < gridRowCount; y++)
		{
			var row = grid[y];
			for (var x = 0; x < row.Count; x++)
			{
				//find the closest vertex
				var v = row[x];
				var dist = (v - p).LengthSquared();

				//closer == better
				if (dist < shortest)
				{
					shortest = dist;
					cRow = row;
					i = x;
				}
			}
		}

		return cRow;
	}

	/// <summary>
	/// Keeps the first point, then each later point that is at least dist from the last kept point.
	/// The distance is taken from the last kept point, not from the previous input point, so a run
	/// of small steps is cut until their sum reaches dist. Example: x = 0, 0.4, 0.8, 1.2 with dist
	/// 1 keeps 0 and 1.2. An empty input is returned as the same instance.
	/// </summary>
	public static List<DoublePoint> RemoveClosePoints(List<DoublePoint> snapshotBaseline, double dist)
	{
		if (snapshotBaseline.Count == 0)  return snapshotBaseline;
		var snapshot = new List<DoublePoint>();

		var an = snapshotBaseline[0];
		snapshot.Add(an);
		for (var i = 1; i < snapshotBaseline.Count; ++i)
		{
			// Because the < test is negated, a point exactly dist away is kept.
			if (!((an - snapshotBaseline[i]).Length() < dist))
			{
				an = snapshotBaseline[i];
				snapshot.Add(snapshotBaseline[i]);
			}
		}

		return snapshot;
	}

	/// <summary>
	/// Same greedy thinning as the DoublePoint overload, using FloatPoint and a float distance.
	/// </summary>
	public static List<FloatPoint> RemoveClosePoints(List<FloatPoint> ufo, float dist)
	{
		if (ufo.Count == 0) return ufo;
		var snapshot = new List<FloatPoint>();

		var an = ufo[0];
		snapshot.Add(an);
		for (var i = 1; i < ufo.Count; ++i)
		{
			if (!((an - ufo[i]).Length() < dist))
			{
				an = ufo[i];
				snapshot.Add(ufo[i]);
			}
		}

		return snapshot;
	}

	/// <summary>
	/// Removes points where the direction changes by less than a certain angle
	/// </summary>
	/// <param name="minAngle">DEG</param>
	public static List<FloatPoint> SimplifyByAngle(List<FloatPoint> ufo, float minAngle)
	{
		//because we don't want to disconnect our two vertices
		if (ufo.Count == 2) return ufo;

		// Two-point input was returned unchanged above. The first point is always kept and acts as
		// the anchor ii for the first angle.
		var snapshot = new List<FloatPoint>();

		var ii = ufo[0]; 
		snapshot.Add(ii);
		int i;
		for (i = 1; i < ufo.Count - 1; ++i)
		{
			var cs0 = ufo[i] - ii;
			var cs1 = ufo[i + 1] - ufo[i];

			// The turn in degrees between the direction from the anchor to point i and the
			// direction from point i to point i+1; 0 means straight on. Example: anchor (0,0),
			// points (1,0) and (2,0.01) give about 0.57 degrees.
			var pi = MathUtil.RadToDeg * MathUtil.Acos(FloatPoint.Dot(cs0, cs1) / (cs0.Length() * cs1.Length()));

			// On a turn below minAngle, point i is dropped and point i+1 is kept and becomes the
			// anchor. The extra ++i steps past it, so in a straight run every second point is
			// dropped, not all of them.
			if (pi < minAngle)
			{
				ii = ufo[i + 1];
				++i;
				snapshot.Add(ufo[i]);
			}
			else
			{
				ii = ufo[i];
				snapshot.Add(ufo[i]);
			}
		}

		// The last point is added only if the loop did not already add it by skipping forward.
		// That skip leaves i at Count after the loop, so the last point is never added twice.
		if (i == ufo.Count - 1) snapshot.Add(ufo[ufo.Count - 1]);

		return snapshot;
	}

	/// <summary>
	/// Treats the list as a closed ring and always keeps the first point. A later point is kept
	/// only when the turn from the last kept point, through it, to its successor exceeds minAngle.
	/// </summary>
	public static List<DoublePoint> SimplifyRingByAngle(List<DoublePoint> ufo, float minAngle, bool noSwitch)
	{
		var snapshot = new List<DoublePoint>();

		var start = ufo[0]; //as to restart checking every point above a certain angle from each other
		snapshot.Add(start);
		for (var i = 1; i < ufo.Count; ++i)
		{
			var j = i + 1;
			// For the last point, the successor wraps to point 0, closing the ring.
			if (i == ufo.Count - 1) j = 0;

			var cs0 = ufo[i] - start;
			var cs1 = ufo[j] - ufo[i];

			// The cosine is computed in double and cast to float before Acos.
			var pi = MathUtil.Acos((float)(DoublePoint.Dot(cs0, cs1) / (cs0.Length() * cs1.Length())));

			if (MathUtil.RadToDeg * pi > minAngle)
			{
				start = ufo[i];
				snapshot.Add(ufo[i]);
			}
		}

		return snapshot;
	}

	/// <summary>
	/// Treats the edges as one continuous path and visits positions at dynamicsMax, dynamicsMax +
	/// dynamics, and so on, measured along the whole path. At each position on an edge not classed
	/// as inner, a Node can be appended to reference. A dynamics of 0 returns early, since the step
	/// would never advance.
	/// </summary>
	public static void PlaceLabelsAlongPath(ObjectGroup renderer, MeshModel maze, Guid slice, bool isOuter, List<Node> reference, List<HalfEdge> outerEdgeList, Vector33[] prevVertices, Vector33[] verticesB, bool skinChart, float dynamics, float dynamismMin, float dynamicsMax)
	{
		if (outerEdgeList.Count == 0)  return;
		if (dynamics == 0f) return;

		var progress = 0f;
		var step = dynamicsMax;
		Vector33 psnapshot;
		var lastSnapshot = Vector33.Zero;
		var isInner = false;
		var minDistSq = dynamics * dynamics;

		var oldLength = 0f;

		Vector33 oldMid;
		foreach (var outerEdge in outerEdgeList)
		{
			// Bind is called before any of the edge's points, indices or neighbors are read in
			// this iteration.
			outerEdge.Bind(maze, prevVertices, verticesB);

			oldMid = outerEdge.StartPoint;
			var dir = outerEdge.EndPoint - oldMid;
			oldLength = dir.Length();
			isInner = false;

			/* quickly check if part of outer edge is dangling (one of its vertices does not connect to another edge) */
			if (outerEdge.LeftNeighbor == -1 || outerEdge.RightNeighbor == -1)
			{
				// Edges missing a neighbor face, or with an invalid direction, count as inner. No
				// nodes are placed on them, but their length still advances progress.
				isInner = true;
			}
			else if (ListUtil.IsInvalid(outerEdge.Direction))
			{
				isInner = true;
			}
			else
			{
				// For an edge with two faces, the inner test uses both face normals and the right
				// triangle's vertex that is not on this edge. All three ConeMath checks must hold,
				// and skinChart must be true, for the edge to count as inner.
				var p0 = maze.GetFaceNormal(outerEdge.LeftNeighbor);
				var p1 = maze.GetFaceNormal(outerEdge.RightNeighbor);

				var nextP1 = maze.GetTriangles()[outerEdge.RightNeighbor].Indices
						.GetOther(outerEdge.StartIndex, outerEdge.EndIndex);
				var np1 = maze.GetTransformedVertex(nextP1);

				var p1Smooth = ConeMath.IsBehindPlane(ref p0, ref oldMid, ref np1);

				var p1Sane = ConeMath.IsBelowLimit(ref p0, ref p1);
				var p0Sane = ConeMath.IsWithinConeAngle(ref p0, ref p1);

				isInner = (p1Smooth) && (p1Sane) && (p0Sane) && skinChart;
			}

			// step is an absolute path length, so any remainder carries over to the next edge.
			// Example: dynamicsMax 0.5, dynamics 1, edges of length 2 then 1.2 give local offsets
			// 0.5 and 1.5 on the first edge and 0.5 on the second.
			for (; progress + oldLength >= step; step += dynamics)
			{
				var ss = step - progress;
				// grad is the fraction of the current edge at which the sample lies.
				var grad = ss / oldLength;

				psnapshot = oldMid + grad * dir;

				if (!isInner)
				{
					// Enforces the minimum spacing against the last accepted sample. lastSnapshot
					// starts at the zero vector, so a first sample within dynamics of the origin
					// is skipped.
					if ((psnapshot - lastSnapshot).LengthSquared() > minDistSq)
					{
						var pos = maze.TransformNormalRef(ref psnapshot);
						var pochi = isOuter ? EdgeKind.Outer : EdgeKind.Inner;

						if (psnapshot.Z > dynamismMin)
						{
							// The node's index is reference.Count, which is its position once
							// added. It also carries both neighbor face indices.
							var cc = new Node(renderer, pos, outerEdge.Direction, pochi, slice, reference.Count, new List<int>() { outerEdge.LeftNeighbor, outerEdge.RightNeighbor });
							cc.ApplyTransform(maze);
							reference.Add(cc);
						}

						// lastSnapshot moves even when the Z test rejected the node, so rejected
						// samples still enforce spacing.
						lastSnapshot = psnapshot;
					}
				}
			}

			progress += oldLength;
		}

	}

	/// <summary>
	/// Samples points at path lengths fromHere, fromHere + b, and so on, including the closing
	/// segment when loop is set. Fewer than two points, or b = 0, gives an empty list; the zero
	/// check keeps the while loop from running forever.
	/// </summary>
	public static List<Vector33> ResampleAlongPath(List<Vector33> a, float b, float fromHere, bool geomTolerance, bool loop)
	{
		var results = new List<Vector33>();
		if (a.Count < 2)
			return results;
		if (b == 0)
			return results;

		// Length of already visited sections
		float progress = 0f;

		float step = fromHere;

		float localProgress = 0;

		var snapshot = Vector33.Zero;
		var lastSnapshot = Vector33.Zero;

		// Square min distance to remove duplicate vertices
		var pdsq = b * b;

		for (var i = 0; i < (loop ? a.Count : a.Count - 1); i++)
		{
			// The modulo makes the extra iteration under loop use the segment from the last point
			// back to point 0.
			var id = (i + 1) % a.Count;

			var dir = a[id] - a[i];

			localProgress = dir.Length();
			while (progress + localProgress >= step)
			{
				// Fraction of this segment at which the sample lies. Example: a segment from
				// (0,0,0) to (4,0,0) with progress 0 and step 1 gives 0.25, so the sample is
				// (1,0,0).
				var sInSegment = (step - progress) / localProgress;

				// step advances before the tolerance check so that the continue below still moves
				// the loop forward.
				step += b;

				snapshot = a[i] + sInSegment * dir;

				// With geomTolerance, a sample closer than b to the previous kept sample is
				// dropped.
				if (geomTolerance && results.Count > 0)
				{
					if ((lastSnapshot - snapshot).LengthSquared() < pdsq)
						continue;
				}

				results.Add(snapshot);
				lastSnapshot = snapshot;
			}
			progress += localProgress;
		}
		return results;
	}

	/// <summary>
	/// Always treats the input as closed, since j wraps to 0 on the last point. Samples are taken
	/// at path lengths b, b + distKeep, and so on.
	/// </summary>
	public static List<FloatPoint> ResampleAlongPath(List<FloatPoint> a, float distKeep, float b)
	{
		int i;
		var results = new List<FloatPoint>();
		if (a.Count < 2)
			return results;
		if (distKeep == 0)
			return results;

		float dist = 0f;
		var lastLen = 0f;

		float progr = b;
		var localrog = 0f;

		for (i = 0; i < a.Count; i++)
		{
			int j = (i + 1) % a.Count;
			var deigh = a[j] - a[i];

			dist = deigh.Length();
			while (lastLen + dist >= progr)
			{
				localrog = (progr - lastLen) / dist;
				results.Add(a[i] + (float) localrog * deigh);
				progr += distKeep;
			}
			lastLen += dist;
		}

		return results;
	}

	/// <summary>
	/// Returns the points where the edges of the closed polygon a cross the lines whose axis
	/// coordinate is a multiple of stepDist.
	/// </summary>
	public static List<DoublePoint> IntersectGridLines(List<DoublePoint> a, double stepDist, int axis)
	{

		var result = new List<DoublePoint>();

		if (a.Count < 2)  return result;
		
		for (var i = 1; i < a.Count + 1; i++)
		{
			var i1 = i;
			var i0 = i - 1;
			if (i == a.Count)
			{
				i1 = 0;
				i0 = a.Count - 1;
			}

			var dir = a[i1] - a[i0];

			var commonX = a[i0];
			var commonY = a[i1];
			// Edges with no extent along the axis lie parallel to the grid lines and give no
			// points.
			if (dir[axis] != 0)
			{
				// Reverses the edge so the axis coordinate rises from commonX to commonY.
				if (dir[axis] < 0)
				{
					dir *= -1;
					commonX = a[i1];
					commonY = a[i0];
				}

				// Starts at the first multiple of stepDist at or above the lower end and stops
				// strictly below the upper end. Example: 0.3 to 2.1 with step 1 gives 1 and 2.
				for (var b = stepDist * (int) Ceiling(commonX[axis] / stepDist);
			     b < commonY[axis];
			     b += stepDist)
			{
				// dir.Length() / dir[axis] turns a distance along the axis into a distance along
				// the edge. Example: from (0,0) with dir (2,2), axis 0 and b = 1, this gives
				// (1,1).
				var res = commonX + dir.Length() / dir[axis] * (b - commonX[axis]) * dir.Normalized();
				result.Add(res);
			}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Appends each crossing of a polygon edge with the vertical lines x = dist + k·axisToStep to
	/// input[k]. Crossings whose k has no row are dropped. The same input list is returned.
	/// </summary>
	public static List<List<DoublePoint>> CollectContourCrossings(List<DoublePoint> verts, double dist, double axisToStep, List<List<DoublePoint>> input)
	{
		if (verts.Count < 2)  return input;
		for (var i = 1; i < verts.Count + 1; i++)
		{
			var i1 = i;
			var i0 = i - 1;
			if (i == verts.Count)
			{
				i1 = 0;
				i0 = verts.Count - 1;
			}

			var dir = verts[i1] - verts[i0];

			var commonX = verts[i0];
			var commonY = verts[i1];
			if (dir.X != 0)
			{
				if (dir.X < 0)
				{
					dir *= -1;
					commonX = verts[i1];
					commonY = verts[i0];
				}

				// b is the grid line at or below the edge's lower x, and bt is its k. Since the
				// loop adds axisToStep before use, only lines strictly between the two end x
				// values are added. Example: dist 0, step 1, x from 0.5 to 3 adds x = 1 and 2 to
				// rows 1 and 2.
				var b = dist + Floor((commonX.X - dist) / axisToStep) * axisToStep;

				var bt = (int) Floor((commonX.X - dist) / axisToStep);
				
				while (b + axisToStep < commonY.X)
				{
					b += axisToStep;
					bt++;
					// Slope and intercept of the edge's line. The value named x below is the y at
					// line b.
					var mg = dir.Y / dir.X;
					var xt = commonY.Y - mg * commonY.X;

					var x = (mg * b + xt);

					if (ListExtensions.IsValidIndex(input, bt))
					{
						input[bt].Add(new DoublePoint(b, x));
					}
				}
			}
		}

		return input;
	}
	
	/// <summary>
	/// Inputs with fewer than four points are returned as the same instance. The first and last
	/// points are always kept.
	/// </summary>
	public static List<DoublePoint> SimplifyDouglasPeucker(List<DoublePoint> points, float distinctThres)
	{

		if (points.Count < 4) return points;

		var lastID = points.Count - 1;
		var rememberR = new bool[points.Count];
		rememberR[0] = true;
		rememberR[lastID] = true;

		int rCount = 2;

		// When the ends lie within half the threshold of each other, the last point is left out
		// and the one before it becomes the end. This keeps the baseline from shrinking to near
		// zero length.
		if ((points[0] - points[points.Count - 1]).Length() < 0.5f * distinctThres)
		{
			rememberR[lastID] = false;
			lastID--;
			rememberR[lastID] = true;
		}

		RamerDouglasPeucker(points, 0, lastID, distinctThres, rememberR ,ref rCount);
		

		// rCount, the number of marked points, serves only as the list capacity. The loop below
		// keeps the input order.
		var result = new List<DoublePoint>(rCount);

		for (var i = 0; i < rememberR.Length; i++)
		{
			
			if (rememberR[i])
			{
				result.Add(points[i]);
				
			}
		}
		
		return result;
	}

	/// <summary>
	/// Finds the interior point with the largest squared distance to the line through the start and
	/// end points. If that distance exceeds thres², the point is marked and counted, and both
	/// halves are processed the same way.
	/// </summary>
	private static void RamerDouglasPeucker(List<DoublePoint> a, int startID, int endID, float thres, bool[] outData, ref int rCnt)
	{
		if (a.Count < 2) throw new ArgumentOutOfRangeException(EncodedStringTable.LookupString(-2032454347));

		var biggestDist = 0d;
		var lastbd = 0;

		DoublePoint testP;
		int index;

		double dist;

		lastbd = 0;
		var start = a[startID];
		testP = a[0];
		var end = a[endID];

		for (index = startID + 1; index < endID; index++)
		{
			testP = a[index];
			var daDist = (end - start).LengthSquared();

            // da is the absolute cross product, twice the triangle's area, so da² / |end − start|²
            // is the squared distance to the line. Example: (0,0), (4,0) and test point (2,1) give
            // 16 / 16 = 1.
            var da = Abs(start.X * end.Y +
                         end.X * testP.Y +
                         testP.X * start.Y
                         - end.X * start.Y
                         - testP.X * end.Y
                         - start.X * testP.Y);

			dist = da * da / daDist;

			if (dist > biggestDist)
            {
                lastbd = index;
                biggestDist = dist;
            }
		}

		// lastbd stays 0 when there is no interior point or every distance is 0, which ends the
		// recursion.
		if (biggestDist > thres * thres && lastbd != 0)
		{
			outData[lastbd] = true;

			rCnt++;
			RamerDouglasPeucker(a, startID, lastbd, thres, outData, ref rCnt);

			RamerDouglasPeucker(a, lastbd, endID, thres, outData, ref rCnt);
		}
	}

	public static List<FloatPoint> SimplifyDouglasPeucker(List<FloatPoint> points, float distinctThres)
	{

		if (points.Count < 4) return points;

		var lastID = points.Count - 1;
		var rememberR = new bool[points.Count];
		rememberR[0] = true;
		rememberR[lastID] = true;

		int rCount = 2;

		// Unlike the DoublePoint overload, the end is dropped only when the first and last points
		// are exactly equal.
		if (points[0] == points[points.Count - 1])
		{
			rememberR[lastID] = false;
			lastID--;
			rememberR[lastID] = true;
		}

		RamerDouglasPeucker(points, 0, lastID, distinctThres, rememberR ,ref rCount);
		

		var result = new List<FloatPoint>(rCount);

		for (var i = 0; i < rememberR.Length; i++)
		{
			
			if (rememberR[i])
			{
				result.Add(points[i]);
				
			}
		}
		
		return result;
	}

	private static void RamerDouglasPeucker(List<FloatPoint> a, int startID, int endID, float thres, bool[] outData, ref int rCnt)
	{
		if (a.Count < 2) throw new ArgumentOutOfRangeException(EncodedStringTable.LookupString(-2032454347));
		// Adjacent indices have no interior point to test.
		if (endID - startID == 1) return;

		var biggestDist = 0d;
		var lastbd = 0;

		FloatPoint testP;
		int index;

		double dist;

		var start = a[startID];
		testP = a[0];
		var end = a[endID];

		for (index = startID + 1; index < endID; index++)
		{
			testP = a[index];
			double daDist = (end - start).LengthSquared();

			  double da = Abs(start.X * end.Y +
						   end.X * testP.Y +
						   testP.X * start.Y
						   - end.X * start.Y
						   - testP.X * end.Y
						   - start.X * testP.Y);

			dist = da * da / daDist;

			if (dist > biggestDist)
			{
				lastbd = index;
				biggestDist = dist;
			}
		}

		if (biggestDist > thres * thres && lastbd != 0)
		{
			outData[lastbd] = true;
			rCnt++;

			RamerDouglasPeucker(a, startID, lastbd, thres, outData, ref rCnt);
			RamerDouglasPeucker(a, lastbd, endID, thres, outData, ref rCnt);
		}
	}

	public static List<Vector33> SimplifyDouglasPeucker(List<Vector33> points, float distinctThres)
	{

		if (points.Count < 4) return points;

		var lastID = points.Count - 1;
		var rememberR = new bool[points.Count];
		rememberR[0] = true;
		rememberR[lastID] = true;

		int rCount = 2;

		if (points[0] == points[points.Count - 1])
		{
			rememberR[lastID] = false;
			lastID--;
			rememberR[lastID] = true;
		}

		RamerDouglasPeucker(points, 0, lastID, distinctThres, rememberR ,ref rCount);
		

		var result = new List<Vector33>(rCount);

		for (var i = 0; i < rememberR.Length; i++)
		{
			
			if (rememberR[i])
			{
				result.Add(points[i]);
				
			}
		}
		
		return result;
	}

	private static void RamerDouglasPeucker(List<Vector33> a, int startID, int endID, float thres, bool[] outData, ref int rCnt)
	{
		if (a.Count < 2) throw new ArgumentOutOfRangeException(EncodedStringTable.LookupString(-2032454347));

		var biggestDist = 0d;
		var lastbd = 0;

		Vector33 start, testP, end;
		int index;

		double dist;

		start = a[startID];
		testP = a[0];
		end = a[endID];

		for (index = startID + 1; index < endID; index++)
		{
			testP = a[index];

			// Uses the squared distance to the point that CurveMath.ClosestPointOnSegment gives,
			// not the 2D cross-product formula.
			dist = (CurveMath.ClosestPointOnSegment(testP, start, end) - testP).LengthSquared();

			if (dist>biggestDist)
			{
				lastbd = index;
				biggestDist = dist;
			}

		}

		if (biggestDist > thres * thres && lastbd != 0)
		{
			outData[lastbd] = true;
			rCnt++;

			RamerDouglasPeucker(a, startID, lastbd, thres, outData, ref rCnt);
			RamerDouglasPeucker(a, lastbd, endID, thres, outData, ref rCnt);
		}
	}

	/// <summary>
	/// Adds and wraps once past expectedVal. Example: 0.8 + 0.5 with expectedVal 1 gives 0.3. A sum
	/// equal to expectedVal is not wrapped, and only one expectedVal is ever subtracted.
	/// </summary>
	public static float AddWrapped(float next, float cCurve, float expectedVal)
	{
		var v = next + cCurve;
		if (v > expectedVal) return next + cCurve - expectedVal;
		return next + cCurve;
	}

	/// <summary>
	/// Returns the share of the total length from point 0 to p, taking p to lie on segment prevPID.
	/// Example: points at x = 0, 2, 4 with p at x = 3 and prevPID 1 give 3 / 4 = 0.75. prevPID
	/// follows the same i-to-(i+1) numbering as idSp from FindClosestSegmentPoint.
	/// </summary>
	public static float FractionBeforePoint(List<Vector33> points, Vector33 p, int prevPID, bool loop)
	{
		var totalLength = TotalLength(points, loop);

		if (prevPID == -1)
		{
			throw new ArgumentOutOfRangeException(nameof(prevPID));
		}
		
		var stop = points.Count - 1;
		if (loop) stop++;
		
		var partLength = 0f;

		for (var i = 0; i < stop; i++)
		{
			var j = (i + 1) % points.Count;
			if (i != prevPID)
			{
				partLength += (points[i] - points[j]).Length();
			}
			else
			{
				partLength += (points[i] - p).Length();
				break;
			}
		}
		
		return partLength / totalLength;
	}

	/// <summary>
	/// Changes the caller's list in place.
	/// </summary>
	public static void OffsetAll(List<Vector33> tpc, Vector33 translate)
	{
		for (var i = 0; i < tpc.Count; i++)
		{
			tpc[i] += translate;
		}
	}

	/// <summary>
	/// Walks the segments until it reaches positionT × total length. Example: x = 0, 2, 4 with
	/// positionT 0.75 gives x = 3. A target beyond the whole length reaches no segment and returns
	/// Vector33.Zero.
	/// </summary>
	public static Vector33 PointAtDistance(List<Vector33> points, float positionT, bool loop)
	{
		var totalDist = TotalLength(points, loop);
		var travelTo = positionT * totalDist;

		var stop = points.Count - 1;

		if (loop) stop++;

		var traveled = 0f;
		var result = Vector33.Zero;

		for (var i = 0; i < stop; i++)
		{
			var j = (i + 1) % points.Count;
			var dest = (points[j] - points[i]).Length();

			if (traveled + dest < travelTo)
			{
				traveled += dest;
			}
			else
			{
				var rem = travelTo - traveled;
				result = points[i] + rem * (points[j] - points[i]).Normalized();
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Finds the segment closest to q, including the closing segment under loop, and returns the
	/// nearest point on it. idSp is that segment's start index. With no segment, idSp is -1 and the
	/// result is Vector33.Zero.
	/// </summary>
	public static Vector33 FindClosestSegmentPoint(List<Vector33> points, Vector33 q, out int idSp, bool loop)
	{
		var currSpD = float.MaxValue;

		var i = 0;
		var cStop = points.Count - 1;

		if (loop)
		{
			cStop++;
		}

		var fst = -1;
		var snd = -1;
		for (i = 0; i < cStop; i++)
		{
			var r = (i + 1) % points.Count;

			var current = CurveMath.SquaredDistanceToSegment(q, points[i], points[r]);
			
			// The strict < keeps the earliest segment when distances tie.
			if (current < currSpD)
			{
				fst = i;
				snd = r;
				currSpD = current;
			}
		}

		idSp = fst;
		if (fst == -1)
		{
			return Vector33.Zero;
		}

		return CurveMath.ClosestPointOnSegment(q, points[fst], points[snd]);

	}

	/// <summary>
	/// Linear scan by squared distance. An empty list gives index -1 and Vector33.Zero.
	/// </summary>
	public static Vector33 FindNearestVertex(List<Vector33> points, Vector33 p, out int nearByIndex)
	{
		var minFound = float.MaxValue;
		nearByIndex = -1;

		for (var i = 0; i < points.Count; i++)
		{
			var pD = points[i] - p;
			var iD = pD.LengthSquared();
			if (iD < minFound)
			{
				nearByIndex = i;
				minFound = iD;
			}
		}

		if (nearByIndex == -1)
		{
			return Vector33.Zero;
		}

		return points[nearByIndex];
	}

	/// <summary>
	/// Sums the consecutive segment lengths, adding the segment from the last point to the first
	/// when loop is set.
	/// </summary>
	public static float TotalLength(List<Vector33> points, bool loop)
	{
		var len = 0f;
		
		for (var i = 0; i < points.Count-1; i++)
		{
			var j = i + 1;
			len += (points[i] - points[j]).Length();
		}

		if (loop)
		{
			len += (points[0]-points[points.Count-1]).Length();
		}
		
		return len;
	}
	
	/// <summary>
	/// Returns a new list holding the same elements in the same order; prev only holds the current
	/// element.
	/// </summary>
	public static List<FloatPoint> ShiftPreviousPoints(List<FloatPoint> p)
	{
		FloatPoint prev = default;
		var res = new List<FloatPoint>(p.Count);

		//liste in liste umwandeln
		foreach (var ip in p)
		{
			prev = ip;
			res.Add(prev);
		}

		return res;
	}

	/// <summary>
	/// Builds a new outer list and a new inner list for each path through ShiftPreviousPoints.
	/// </summary>
	public static List<List<FloatPoint>> ShiftEachPath(List<List<FloatPoint>> p)
	{
		List<FloatPoint> prevList = default;
		var result = new List<List<FloatPoint>>(p.Count);

		foreach (var inner in p)
		{
			prevList = inner;
			result.Add(ShiftPreviousPoints(prevList));
		}

		return result;
	}
	
	public static List<DoublePoint> ShiftPreviousPoints(List<DoublePoint> p)
	{
		DoublePoint prev = default;
		var res = new List<DoublePoint>(p.Count);

		//liste in liste umwandeln
		foreach (var ip in p)
		{
			prev = ip;
			res.Add(prev);
		}

		return res;
	}
	
	public static List<List<DoublePoint>> ShiftEachPath(List<List<DoublePoint>> p)
	{
		List<DoublePoint> prevList = default;
		var result = new List<List<DoublePoint>>(p.Count);

		foreach (var inner in p)
		{
			prevList = inner;
			result.Add(ShiftPreviousPoints(prevList));
		}

		return result;
	}

	/// <summary>
	/// Treats the input as a closed ring. Each edge longer than maxL gets evenly spaced points
	/// inserted after its start vertex. Example: length 10 with maxL 3 gives ceil(3.33) = 4 pieces
	/// of 2.5, so points go in at 2.5, 5 and 7.5.
	/// </summary>
	public static List<FloatPoint> SubdivideEdges(List<FloatPoint> input, float maxL)
	{
		var result = new List<FloatPoint>();
        for (var ktg = 0; ktg < input.Count; ++ktg)
        {
            var u0 = input[ktg];
            // The last vertex's edge wraps to vertex 0. The end vertex of each edge is not added
            // here, since it is added as the next edge's start.
            var u1 = input[(ktg == input.Count - 1 ? 0 : ktg + 1)];

            result.Add(u0);

            var elCount = 0;
            var elLen = 0f;
            var probeAne = default(FloatPoint);
            
            /* we want to separate long straight sections by adding extra
			 * points.
			 */
            
            var dir = (u1 - u0);
            var len = dir.Length();
            var nDir = (u1 - u0).Normalized();
            
            if (len > maxL)
            {
	            elCount = (int) Ceiling((double)(len / maxL));
	            elLen = len / elCount;
	            
	            for (var collisiongridthechasso = 1; collisiongridthechasso < elCount; collisiongridthechasso++)
	            {
		            probeAne = u0 + (float)collisiongridthechasso * (nDir * elLen);
		            result.Add(probeAne);
	            }
            }
        }

        return result;
	}
}
