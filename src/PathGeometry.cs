/*
 * Static helpers for polylines held as lists of Point2D, Vector2 or Vector3: nearest-vertex and
 * nearest-segment searches, point thinning, even resampling by arc length, grid-line crossings,
 * recursive simplification and arc-length parametrisation. Each public method stands alone apart
 * from a few internal calls: each SimplifyPath overload drives its matching SimplifyRecursive
 * through a shared keep array and counter, each ShiftPreviousGroups calls its ShiftPreviousPoints,
 * and ArcLengthRatio and PointAtArcFraction both measure through PerimeterLength. Closed shapes
 * are handled by wrapping the last index back to 0, not by repeating the first point. Most methods
 * build a new list, but TranslatePoints edits its argument in place, and several early exits
 * return the input list instance itself.
 */
using System.Collections.Generic;

internal sealed class PathGeometry {
	/// <summary>
	/// Scans the vertices of the first Count - excludedTail polylines by squared distance and
	/// returns the polyline holding the nearest vertex, with that vertex's index in pointIndex.
	/// Null, empty or fully excluded input gives null with pointIndex 0. Because the comparison is
	/// strict, ties keep the earliest vertex found; if every searched polyline is empty,
	/// polylines[0] comes back with pointIndex 0.
	/// </summary>
	public static System.Collections.Generic.List<Point2D> FindClosestPolyline(Point2D point, System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> polylines, out int pointIndex, int excludedTail)
	{
		int pointIdx;
		int lineIdx;
		System.Collections.Generic.List<Point2D> polyline;
		double bestDistance = double.MaxValue;
		pointIndex = 0;
		if (polylines == null || polylines.Count == 0)
		{
			return null;
		}
		// Lists are excluded from the end: with 5 polylines and excludedTail 2, only indices 0 to
		// 2 are searched.
		int searchCount = polylines.Count - excludedTail;
		if (searchCount <= 0)
		{
			return null;
		}
		System.Collections.Generic.List<Point2D> closest = polylines[0];
		for (lineIdx = 0; lineIdx < searchCount; lineIdx++)
		{
			polyline = polylines[lineIdx];
			for (pointIdx = 0; pointIdx < polyline.Count; pointIdx++)
			{
				// Squared length keeps the same ordering as true distance without a square root.
				double distance = (polyline[pointIdx] - point).LengthSquared();
				if (distance < bestDistance)
				{
					bestDistance = distance;
					closest = polyline;
					pointIndex = pointIdx;
				}
			}
		}
		return closest;
	}

	/// <summary>
	/// Greedy thinning: keeps the first point, then each point at least minDistance from the last
	/// kept point, not from its input neighbour. With x = 0, 0.4, 0.8, 1.2 and minDistance 1, only
	/// 0 and 1.2 remain. Empty input is returned as the same instance.
	/// </summary>
	public static System.Collections.Generic.List<Point2D> ThinByDistance(System.Collections.Generic.List<Point2D> points, double minDistance)
	{
		if (points.Count == 0)
		{
			return points;
		}
		System.Collections.Generic.List<Point2D> result = new System.Collections.Generic.List<Point2D>();
		Point2D last = points[0];
		result.Add(last);
		for (int i = 1; i < points.Count; i++)
		{
			// Written as a negated less-than, so a point exactly minDistance away is kept.
			if (!((last - points[i]).Length() < minDistance))
			{
				last = points[i];
				result.Add(points[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Vector2 and float version of ThinByDistance with the same greedy rule and the same
	/// empty-input return.
	/// </summary>
	public static System.Collections.Generic.List<Vector2> ThinByDistanceFloat(System.Collections.Generic.List<Vector2> points, float minDistance)
	{
		if (points.Count == 0)
		{
			return points;
		}
		System.Collections.Generic.List<Vector2> result = new System.Collections.Generic.List<Vector2>();
		Vector2 last = points[0];
		result.Add(last);
		for (int i = 1; i < points.Count; i++)
		{
			if (!((last - points[i]).Length() < minDistance))
			{
				last = points[i];
				result.Add(points[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Walks interior points, measuring in degrees the turn between the edge from the last kept
	/// point and the following edge. A turn below minAngle drops point i and keeps point i + 1
	/// instead; otherwise point i is kept. For four collinear points A, B, C, D the result is A, C,
	/// D. A list of exactly two points is returned as the same instance.
	/// </summary>
	public static System.Collections.Generic.List<Vector2> ThinByCurvature(System.Collections.Generic.List<Vector2> points, float minAngle)
	{
		if (points.Count == 2)
		{
			return points;
		}
		System.Collections.Generic.List<Vector2> result = new System.Collections.Generic.List<Vector2>();
		Vector2 last = points[0];
		result.Add(last);
		int i;
		for (i = 1; i < points.Count - 1; i++)
		{
			Vector2 incoming = points[i] - last;
			Vector2 outgoing = points[i + 1] - points[i];
			if (MathUtil.RadiansToDegrees * MathUtil.ArcCosineClamped(Vector2.Dot(incoming, outgoing) / (incoming.Length() * outgoing.Length())) < minAngle)
			{
				last = points[i + 1];
				// The extra increment moves past the point just added, so the loop's own increment
				// starts the next test one point later.
				i++;
				result.Add(points[i]);
			}
			else
			{
				last = points[i];
				result.Add(points[i]);
			}
		}
		// The last point is added here only when the loop ended on it normally; if a skip at Count
		// - 2 already added it, i has reached Count and this test prevents a duplicate.
		if (i == points.Count - 1)
		{
			result.Add(points[i]);
		}
		return result;
	}

	/// <summary>
	/// Keeps the first point, then each later point whose turn, measured from the last kept point,
	/// exceeds minAngle; nearly straight points are dropped without moving the reference. The
	/// outgoing edge of the final point wraps to points[0], treating the list as a closed ring. An
	/// empty list throws at points[0].
	/// </summary>
	public static System.Collections.Generic.List<Point2D> ThinByAngleClosed(System.Collections.Generic.List<Point2D> points, float minAngle, bool closed)
	{
		System.Collections.Generic.List<Point2D> result = new System.Collections.Generic.List<Point2D>();
		Point2D last = points[0];
		result.Add(last);
		for (int i = 1; i < points.Count; i++)
		{
			int next = i + 1;
			if (i == points.Count - 1)
			{
				next = 0;
			}
			Point2D incoming = points[i] - last;
			Point2D outgoing = points[next] - points[i];
			// The dot ratio is converted to float before MathUtil.ArcCosineClamped, and the angle
			// is turned into degrees by RadiansToDegrees.
			if (MathUtil.RadiansToDegrees * MathUtil.ArcCosineClamped((float)(Point2D.Dot(incoming, outgoing) / (incoming.Length() * outgoing.Length()))) > minAngle)
			{
				last = points[i];
				result.Add(points[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Places samples along the polyline: one at startOffset, then every spacing along the path.
	/// position is the distance of the last sample from the current segment's start and carries
	/// across segments. For a single segment of length 10 with startOffset 1 and spacing 3, samples
	/// fall at 1, 4 and 7, and position leaves as -3. Fewer than two points yield an empty list.
	/// </summary>
	public static System.Collections.Generic.List<Vector3> ResampleAlongPath(System.Collections.Generic.List<Vector3> points, float startOffset, float spacing)
	{
		System.Collections.Generic.List<Vector3> result = new System.Collections.Generic.List<Vector3>();
		if (points.Count < 2)
		{
			return result;
		}
		int i;
		float position = startOffset;
		int k;
		for (i = 1; i < points.Count; i++)
		{
			float segmentLength;
			Vector3 direction;
			Vector3 firstPoint;
			Vector3 sample;
			Vector3 segment = points[i] - points[i - 1];
			segmentLength = segment.Length();
			direction = segment.Normalized();
			// While no sample exists yet, the first one is placed startOffset from the start of
			// the first segment longer than startOffset.
			if (result.Count == 0 && segmentLength > startOffset)
			{
				firstPoint = points[i - 1] + startOffset * direction;
				result.Add(firstPoint);
			}
			// Strict less-than means a sample exactly at a segment end is not made here; position
			// then becomes -spacing... relative, so it reappears at offset 0 of the next segment.
			while (position + spacing < segmentLength)
			{
				position += spacing;
				sample = points[i - 1] + position * direction;
				result.Add(sample);
			}
			// Re-expresses position relative to the next segment's start, which gives zero or a
			// negative value.
			position -= segmentLength;
		}
		// Drops trailing samples closer than startOffset to the final vertex, stopping at the
		// first sample far enough away; k > 0 means result[0] is never removed.
		for (k = result.Count - 1; k > 0; k--)
		{
			if (!((result[k] - points[points.Count - 1]).Length() < startOffset))
			{
				break;
			}
			result.RemoveAt(k);
		}
		return result;
	}

	/// <summary>
	/// Point2D and double version of ResampleAlongPath, with the same carry of position between
	/// segments and the same trailing trim.
	/// </summary>
	public static System.Collections.Generic.List<Point2D> ResampleAlongPathDouble(System.Collections.Generic.List<Point2D> points, double startOffset, double spacing)
	{
		System.Collections.Generic.List<Point2D> result = new System.Collections.Generic.List<Point2D>();
		if (points.Count < 2)
		{
			return result;
		}
		int i;
		double position = startOffset;
		int k;
		for (i = 1; i < points.Count; i++)
		{
			double segmentLength;
			Point2D direction;
			Point2D firstPoint;
			Point2D sample;
			Point2D segment = points[i] - points[i - 1];
			segmentLength = segment.Length();
			direction = segment.Normalized();
			if (result.Count == 0 && segmentLength > startOffset)
			{
				firstPoint = points[i - 1] + startOffset * direction;
				result.Add(firstPoint);
			}
			while (position + spacing < segmentLength)
			{
				position += spacing;
				sample = points[i - 1] + position * direction;
				result.Add(sample);
			}
			position -= segmentLength;
		}
		for (k = result.Count - 1; k > 0; k--)
		{
			if (!((result[k] - points[points.Count - 1]).Length() < startOffset))
			{
				break;
			}
			result.RemoveAt(k);
		}
		return result;
	}

	/// <summary>
	/// Treats points as a closed polygon and, for each edge, returns where it crosses the lines on
	/// which the axis component equals a multiple of step. Edges are flipped so the component
	/// increases, and the range runs from the first multiple at or above start up to, but
	/// excluding, end. Step 1 on axis 0 for an edge from (0.5, 0) to (2.5, 2) gives (1, 0.5) and
	/// (2, 1.5).
	/// </summary>
	public static System.Collections.Generic.List<Point2D> IntersectGridLines(System.Collections.Generic.List<Point2D> points, double step, int axis)
	{
		int i;
		int endIndex;
		int startIndex;
		double coordinate;
		System.Collections.Generic.List<Point2D> result = new System.Collections.Generic.List<Point2D>();
		if (points.Count < 2)
		{
			return result;
		}
		for (i = 1; i < points.Count + 1; i++)
		{
			endIndex = i;
			startIndex = i - 1;
			if (i == points.Count)
			{
				endIndex = 0;
				startIndex = points.Count - 1;
			}
			Point2D edge = points[endIndex] - points[startIndex];
			Point2D start = points[startIndex];
			Point2D end = points[endIndex];
			// Edges with no change along axis would never cross a grid line and would divide by
			// zero below, so they emit nothing.
			if (edge[axis] != 0d)
			{
				if (edge[axis] < 0d)
				{
					edge *= -1d;
					start = points[endIndex];
					end = points[startIndex];
				}
				for (coordinate = step * (int)System.Math.Ceiling(start[axis] / step); coordinate < end[axis]; coordinate += step)
				{
					// Length over edge[axis] times the unit direction equals edge / edge[axis], so
					// advancing by (coordinate - start[axis]) lands exactly on the grid line.
					Point2D crossing = start + edge.Length() / edge[axis] * (coordinate - start[axis]) * edge.Normalized();
					result.Add(crossing);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Treats points as a closed polygon and adds each crossing of a vertical line x = origin + n *
	/// step into rows[n], changing and returning the caller's rows. A row is written only when
	/// ListBounds.IsIndexValid accepts it. Fewer than two points return rows unchanged.
	/// </summary>
	public static System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> ComputeContourCrossings(System.Collections.Generic.List<Point2D> points, double origin, double step, System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> rows)
	{
		if (points.Count < 2)
		{
			return rows;
		}
		for (int i = 1; i < points.Count + 1; i++)
		{
			Point2D edge;
			double x;
			int endIndex = i;
			int startIndex = i - 1;
			if (i == points.Count)
			{
				endIndex = 0;
				startIndex = points.Count - 1;
			}
			edge = points[endIndex] - points[startIndex];
			Point2D start = points[startIndex];
			Point2D end = points[endIndex];
			if (edge.X != 0d)
			{
				if (edge.X < 0d)
				{
					edge *= -1d;
					start = points[endIndex];
					end = points[startIndex];
				}
				// For start.X at or above origin, x snaps down to the grid line at or below
				// start.X and row is its index: origin 0, step 2, start.X 3 gives x 2 and row 1,
				// so the first crossing written is x 4 into row 2.
				x = start.X - (start.X - origin) % step;
				int row = (int)System.Math.Floor((start.X - origin) / step);
				// The first crossing is x + step, so a line exactly at start.X is skipped, and
				// strict less-than also skips a line exactly at end.X.
				while (x + step < end.X)
				{
					x += step;
					row++;
					double slope = edge.Y / edge.X;
					double intercept = end.Y - slope * end.X;
					double y = slope * x + intercept;
					if (ListBounds.IsIndexValid(rows, row))
					{
						rows[row].Add(new Point2D(x, y));
					}
				}
			}
		}
		return rows;
	}

	/// <summary>
	/// Simplifies by recursive splitting: fewer than four points are returned as the same instance.
	/// Both end flags start set and keptCount starts at 2; the recursion marks further points, and
	/// the kept ones are copied out in input order into a list sized by keptCount.
	/// </summary>
	public static System.Collections.Generic.List<Point2D> SimplifyPath(System.Collections.Generic.List<Point2D> points, float tolerance)
	{
		if (points.Count < 4)
		{
			return points;
		}
		bool[] keep;
		int last = points.Count - 1;
		keep = new bool[points.Count];
		keep[0] = true;
		keep[last] = true;
		int i;
		System.Collections.Generic.List<Point2D> result;
		int keptCount = 2;
		// When the ends lie within half the tolerance, the last point is dropped and its
		// predecessor becomes the anchor, so the baseline in SimplifyRecursive is not near zero
		// length.
		if ((points[0] - points[points.Count - 1]).Length() < 0.5f * tolerance)
		{
			keep[last] = false;
			last--;
			keep[last] = true;
		}
		SimplifyRecursive(points, 0, last, tolerance, keep, ref keptCount);
		result = new System.Collections.Generic.List<Point2D>(keptCount);
		for (i = 0; i < keep.Length; i++)
		{
			if (keep[i])
			{
				result.Add(points[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Finds the interior point of first..last with the greatest squared distance from the line
	/// through the two ends. If that exceeds tolerance squared, the point is marked kept and both
	/// halves are processed the same way. farthestIndex stays 0 when no interior point exists,
	/// which also ends the recursion.
	/// </summary>
	private static void SimplifyRecursive(System.Collections.Generic.List<Point2D> points, int first, int last, float tolerance, bool[] keep, ref int keptCount)
	{
		// Throws with a message from ResourceStrings for fewer than two points; SimplifyPath only
		// calls in with four or more.
		if (points.Count < 2)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(1582453513));
		}
		int farthestIndex;
		Point2D start;
		Point2D current;
		Point2D end;
		int i;
		double maxDistance = 0.0;
		farthestIndex = 0;
		start = points[first];
		current = points[0];
		end = points[last];
		double distance;
		double lengthSquared = 0.0;
		distance = 0.0;
		for (i = first + 1; i < last; i++)
		{
			current = points[i];
			lengthSquared = (end - start).LengthSquared();
			// This expression is the cross product of end - start and current - start, twice the
			// triangle's area; squared and divided by the baseline length squared, it gives
			// squared distance to the line.
			double twiceArea = System.Math.Abs(start.X * end.Y + end.X * current.Y + current.X * start.Y - end.X * start.Y - current.X * end.Y - start.X * current.Y);
			distance = twiceArea * twiceArea / lengthSquared;
			if (distance > maxDistance)
			{
				farthestIndex = i;
				maxDistance = distance;
			}
		}
		if (maxDistance > tolerance * tolerance && farthestIndex != 0)
		{
			keep[farthestIndex] = true;
			keptCount = keptCount + 1;
			SimplifyRecursive(points, first, farthestIndex, tolerance, keep, ref keptCount);
			SimplifyRecursive(points, farthestIndex, last, tolerance, keep, ref keptCount);
		}
	}

	/// <summary>
	/// Vector2 version of SimplifyPath; here the last point is dropped only when it exactly equals
	/// the first.
	/// </summary>
	public static System.Collections.Generic.List<Vector2> SimplifyPath(System.Collections.Generic.List<Vector2> points, float tolerance)
	{
		if (points.Count < 4)
		{
			return points;
		}
		bool[] keep;
		int last = points.Count - 1;
		keep = new bool[points.Count];
		keep[0] = true;
		keep[last] = true;
		int i;
		System.Collections.Generic.List<Vector2> result;
		int keptCount = 2;
		if (points[0] == points[points.Count - 1])
		{
			keep[last] = false;
			last--;
			keep[last] = true;
		}
		SimplifyRecursive(points, 0, last, tolerance, keep, ref keptCount);
		result = new System.Collections.Generic.List<Vector2>(keptCount);
		for (i = 0; i < keep.Length; i++)
		{
			if (keep[i])
			{
				result.Add(points[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Vector2 counterpart of the recursion, with the same area-based squared line distance and
	/// tolerance test.
	/// </summary>
	private static void SimplifyRecursive(System.Collections.Generic.List<Vector2> points, int first, int last, float tolerance, bool[] keep, ref int keptCount)
	{
		if (points.Count < 2)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(1582453513));
		}
		int farthestIndex;
		Vector2 start;
		Vector2 current;
		Vector2 end;
		int i;
		double maxDistance = 0.0;
		farthestIndex = 0;
		start = points[first];
		current = points[0];
		end = points[last];
		double distance;
		double lengthSquared = 0.0;
		distance = 0.0;
		for (i = first + 1; i < last; i++)
		{
			current = points[i];
			lengthSquared = (end - start).LengthSquared();
			double twiceArea = System.Math.Abs(start.X * end.Y + end.X * current.Y + current.X * start.Y - end.X * start.Y - current.X * end.Y - start.X * current.Y);
			distance = twiceArea * twiceArea / lengthSquared;
			if (distance > maxDistance)
			{
				farthestIndex = i;
				maxDistance = distance;
			}
		}
		if (maxDistance > tolerance * tolerance && farthestIndex != 0)
		{
			keep[farthestIndex] = true;
			keptCount = keptCount + 1;
			SimplifyRecursive(points, first, farthestIndex, tolerance, keep, ref keptCount);
			SimplifyRecursive(points, farthestIndex, last, tolerance, keep, ref keptCount);
		}
	}

	/// <summary>
	/// Vector3 version of SimplifyPath, also dropping the last point only on exact equality with
	/// the first.
	/// </summary>
	public static System.Collections.Generic.List<Vector3> SimplifyPath(System.Collections.Generic.List<Vector3> points, float tolerance)
	{
		if (points.Count < 4)
		{
			return points;
		}
		bool[] keep;
		int last = points.Count - 1;
		keep = new bool[points.Count];
		keep[0] = true;
		keep[last] = true;
		int i;
		System.Collections.Generic.List<Vector3> result;
		int keptCount = 2;
		if (points[0] == points[points.Count - 1])
		{
			keep[last] = false;
			last--;
			keep[last] = true;
		}
		SimplifyRecursive(points, 0, last, tolerance, keep, ref keptCount);
		result = new System.Collections.Generic.List<Vector3>(keptCount);
		for (i = 0; i < keep.Length; i++)
		{
			if (keep[i])
			{
				result.Add(points[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Same splitting as the 2D recursions, but distance is measured from each point to the point
	/// GeometryIntersection.SegmentTangentPoint returns for it on start to end.
	/// </summary>
	private static void SimplifyRecursive(System.Collections.Generic.List<Vector3> points, int first, int last, float tolerance, bool[] keep, ref int keptCount)
	{
		if (points.Count < 2)
		{
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(1582453513));
		}
		int farthestIndex;
		int i;
		double maxDistance = 0.0;
		farthestIndex = 0;
		Vector3 current;
		double distance;
		Vector3 start = points[first];
		current = points[0];
		Vector3 end = points[last];
		distance = 0.0;
		for (i = first + 1; i < last; i++)
		{
			current = points[i];
			distance = (GeometryIntersection.SegmentTangentPoint(current, start, end) - current).LengthSquared();
			if (distance > maxDistance)
			{
				farthestIndex = i;
				maxDistance = distance;
			}
		}
		if (maxDistance > tolerance * tolerance && farthestIndex != 0)
		{
			keep[farthestIndex] = true;
			keptCount = keptCount + 1;
			SimplifyRecursive(points, first, farthestIndex, tolerance, keep, ref keptCount);
			SimplifyRecursive(points, farthestIndex, last, tolerance, keep, ref keptCount);
		}
	}

	/// <summary>
	/// Adds delta and subtracts limit once if the sum is above it: 350 + 20 with limit 360 gives
	/// 10, while a sum exactly at 360 stays 360.
	/// </summary>
	public static float AdjustedSum(float value, float delta, float limit)
	{
		if (!(value + delta > limit))
		{
			return value + delta;
		}
		return value + delta - limit;
	}

	/// <summary>
	/// Returns the fraction of the perimeter travelled from points[0] to point, taken to lie on
	/// segment segmentIndex, which runs from that index to the next with wrap when closed. Full
	/// segments before it are summed, then the distance from its start to point is added. On a
	/// closed unit square, the middle of segment 2 gives (2 + 0.5) / 4 = 0.625. The -1 that
	/// NearestSegmentPoint reports for no segment is rejected.
	/// </summary>
	public static float ArcLengthRatio(System.Collections.Generic.List<Vector3> points, Vector3 point, int segmentIndex, bool closed)
	{
		float totalLength = PerimeterLength(points, closed);
		if (segmentIndex == -1)
		{
			throw new System.ArgumentOutOfRangeException(nameof(segmentIndex));
		}
		int segmentCount = points.Count - 1;
		if (closed)
		{
			segmentCount++;
		}
		float length = 0f;
		for (int i = 0; i < segmentCount; i++)
		{
			int next = (i + 1) % points.Count;
			if (i != segmentIndex)
			{
				length += (points[i] - points[next]).Length();
			}
			else
			{
				length += (points[i] - point).Length();
				break;
			}
		}
		return length / totalLength;
	}

	/// <summary>
	/// Changes the caller's list in place, writing back each element plus offset.
	/// </summary>
	public static void TranslatePoints(System.Collections.Generic.List<Vector3> points, Vector3 offset)
	{
		int i = 0;
		while (i < points.Count)
		{
			points[i] += offset;
			i++;
		}
	}

	/// <summary>
	/// Turns a fraction of the perimeter into a point by walking segments until the running length
	/// reaches fraction * total, then stepping the remainder along that segment. On a closed unit
	/// square, 0.625 gives target 2.5, passes segments 0 and 1, and lands 0.5 into segment 2. A
	/// target beyond the end matches no segment and Vector3.Zero2 is returned.
	/// </summary>
	public static Vector3 PointAtArcFraction(System.Collections.Generic.List<Vector3> points, float fraction, bool closed)
	{
		int i;
		float travelled;
		int segmentCount;
		float target;
		Vector3 result;
		int next;
		float segmentLength;
		float totalLength = PerimeterLength(points, closed);
		target = fraction * totalLength;
		segmentCount = points.Count - 1;
		if (closed)
		{
			segmentCount++;
		}
		travelled = 0f;
		result = Vector3.Zero2;
		for (i = 0; i < segmentCount; i++)
		{
			next = (i + 1) % points.Count;
			segmentLength = (points[next] - points[i]).Length();
			// With strict less-than, a target exactly on a vertex resolves to the end of the
			// earlier segment, the same point.
			if (travelled + segmentLength < target)
			{
				travelled += segmentLength;
			}
			else
			{
				float remaining = target - travelled;
				result = points[i] + remaining * (points[next] - points[i]).Normalized();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Tests every segment, including the closing one when closed, by squared distance and returns
	/// the point GeometryIntersection.SegmentTangentPoint gives on the best one, with its start
	/// index in segmentIndex. Ties keep the earliest segment; with no segments, segmentIndex is -1
	/// and Vector3.Zero2 is returned.
	/// </summary>
	public static Vector3 NearestSegmentPoint(System.Collections.Generic.List<Vector3> points, Vector3 point, out int segmentIndex, bool closed)
	{
		int i;
		int bestStart;
		int segmentCount;
		float bestDistance = float.MaxValue;
		segmentCount = points.Count - 1;
		if (closed)
		{
			segmentCount++;
		}
		bestStart = -1;
		int bestEnd = -1;
		for (i = 0; i < segmentCount; i++)
		{
			int next = (i + 1) % points.Count;
			float distance = GeometryIntersection.SquaredDistanceToSegment(point, points[i], points[next]);
			if (distance < bestDistance)
			{
				bestStart = i;
				bestEnd = next;
				bestDistance = distance;
			}
		}
		segmentIndex = bestStart;
		if (bestStart == -1)
		{
			return Vector3.Zero2;
		}
		return GeometryIntersection.SegmentTangentPoint(point, points[bestStart], points[bestEnd]);
	}

	/// <summary>
	/// Returns the nearest vertex and its index by squared distance; an empty list gives index -1
	/// and Vector3.Zero2.
	/// </summary>
	public static Vector3 NearestVertex(System.Collections.Generic.List<Vector3> points, Vector3 point, out int index)
	{
		float bestDistance = float.MaxValue;
		index = -1;
		for (int i = 0; i < points.Count; i++)
		{
			Vector3 offset = points[i] - point;
			float distance = offset.LengthSquared();
			if (distance < bestDistance)
			{
				index = i;
				bestDistance = distance;
			}
		}
		if (index == -1)
		{
			return Vector3.Zero2;
		}
		return points[index];
	}

	/// <summary>
	/// Sums distances between neighbours and adds the closing edge when closed; a single point
	/// gives 0, while an empty list with closed set throws at index -1.
	/// </summary>
	public static float PerimeterLength(System.Collections.Generic.List<Vector3> points, bool closed)
	{
		float length = 0f;
		int i = 0;
		while (i < points.Count - 1)
		{
			int next = i + 1;
			length += (points[i] - points[next]).Length();
			i++;
		}
		if (closed)
		{
			length += (points[0] - points[points.Count - 1]).Length();
		}
		return length;
	}

	/// <summary>
	/// Builds a new list of the same capacity holding the same elements in the same order.
	/// </summary>
	public static System.Collections.Generic.List<Vector2> ShiftPreviousPoints(System.Collections.Generic.List<Vector2> points)
	{
		Vector2 current = default(Vector2);
		System.Collections.Generic.List<Vector2> result = new System.Collections.Generic.List<Vector2>(points.Count);
		foreach (Vector2 point in points)
		{
			current = point;
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Builds a new outer list in which each group is replaced by the new list ShiftPreviousPoints
	/// makes from it.
	/// </summary>
	public static System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> ShiftPreviousGroups(System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> groups)
	{
		System.Collections.Generic.List<Vector2> current = null;
		System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> result = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2>>(groups.Count);
		foreach (System.Collections.Generic.List<Vector2> group in groups)
		{
			current = group;
			result.Add(ShiftPreviousPoints(current));
		}
		return result;
	}

	/// <summary>
	/// Point2D counterpart: a new list holding the same elements in the same order.
	/// </summary>
	public static System.Collections.Generic.List<Point2D> ShiftPreviousPoints(System.Collections.Generic.List<Point2D> points)
	{
		Point2D current = default(Point2D);
		System.Collections.Generic.List<Point2D> result = new System.Collections.Generic.List<Point2D>(points.Count);
		foreach (Point2D point in points)
		{
			current = point;
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Point2D counterpart, giving a new outer list of new inner lists.
	/// </summary>
	public static System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> ShiftPreviousGroups(System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> groups)
	{
		System.Collections.Generic.List<Point2D> current = null;
		System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> result = new System.Collections.Generic.List<System.Collections.Generic.List<Point2D>>(groups.Count);
		foreach (System.Collections.Generic.List<Point2D> group in groups)
		{
			current = group;
			result.Add(ShiftPreviousPoints(current));
		}
		return result;
	}

	/// <summary>
	/// Treats points as a closed polygon; each edge, including last to first, emits its start point
	/// and, if longer than maxLength, evenly spaced interior points. Edge length 10 with maxLength
	/// 3 gives 4 parts of 2.5, adding points at 2.5, 5 and 7.5. Because each edge adds only its
	/// start, no vertex appears twice.
	/// </summary>
	public static System.Collections.Generic.List<Vector2> SubdividePolygon(System.Collections.Generic.List<Vector2> points, float maxLength)
	{
		int i;
		Vector2 start;
		int k;
		System.Collections.Generic.List<Vector2> result = new System.Collections.Generic.List<Vector2>();
		for (i = 0; i < points.Count; i++)
		{
			start = points[i];
			Vector2 end = points[i == points.Count - 1 ? 0 : i + 1];
			result.Add(start);
			float length;
			int parts;
			Vector2 edge = end - start;
			length = edge.Length();
			edge = end - start;
			Vector2 direction = edge.Normalized();
			// An edge no longer than maxLength, including one exactly equal to it, is left
			// unsplit.
			if (!(length > maxLength))
			{
				continue;
			}
			parts = (int)System.Math.Ceiling(length / maxLength);
			float partLength = length / parts;
			for (k = 1; k < parts; k++)
			{
				result.Add(start + (float)k * (direction * partLength));
			}
		}
		return result;
	}
}
