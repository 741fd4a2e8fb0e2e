/// <summary>
/// Integer 2D geometry helpers over LongVector points, mostly built on one cross product whose sign
/// gives the turn direction: positive means counterclockwise when Y points up. Orientation and
/// containment predicates feed the larger routines. ComputeSegmentIntersection records its findings
/// in a caller-owned IntersectionState and drives HasSelfIntersection. ClassifyPointInPolygon is
/// the crossing-count test that HasKernelPoint uses to probe candidate points. Other members
/// simplify polylines, build convex hulls, scale between float and integer coordinates, and pass
/// paths to ClipperLib for union, difference, Minkowski and offset operations. Reverse, Rotate,
/// Translate and ShiftLeft change the caller's array in place.
/// </summary>
static class PolygonGeometry {
	/// <summary>
	/// Cross product of (first − origin) and (second − origin). Example: origin (0,0), first (1,0),
	/// second (0,1) gives 1·1 − 0·0 = 1, a left turn. Zero means the three points are collinear.
	/// </summary>
	static public long Cross(ref LongVector origin, ref LongVector first, ref LongVector second) {
		long cross = (first.X - origin.X) * (second.Y - origin.Y) - (first.Y - origin.Y) * (second.X - origin.X);
		return cross;
	}

	/// <summary>
	/// Swaps from both ends toward the middle. With an odd length the middle element stays where it
	/// is, and an empty or single-element array is left unchanged.
	/// </summary>
	static public void Reverse(this LongVector[] points) {
		int front = 0, back = points.Length - 1;
		while(front < back) {
			long x = points[front].X, y = points[front].Y;
			points[front] = points[back];
			points[back].X = x;
			points[back].Y = y;
			front++;
			back--;
		}
	}

	/// <summary>
	/// Endpoints are excluded. The point must lie within tolerance of the infinite line and
	/// strictly between the ends along one axis. Example: segment (0,0)–(10,0) and point (5,1) give
	/// cross 10 and length 10, a distance of 1. With tolerance 1 the test passes, and X = 5 lies
	/// between 0 and 10, so the result is true.
	/// </summary>
	static public bool IsPointOnSegment(ref LongVector start, ref LongVector end, ref LongVector point, ref double tolerance) {
		long cross = Cross(ref start, ref end, ref point);
		// When start equals end the cross product is always zero, so a degenerate segment is
		// rejected here before its zero length is used as a divisor.
		if(cross == 0 && start.X == end.X && start.Y == end.Y) {
			return false;
		}
		// The cross product equals the segment length times the perpendicular distance, so
		// dividing by the length gives the point's distance from the line.
		double length = System.Math.Sqrt((double)(((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y))));
		if(System.Math.Abs(cross / length) > tolerance) {
			return false;
		}
		// Horizontal segments are range-checked on X, all others on Y. The checks are strict, so a
		// point at either end returns false.
		if(System.Math.Abs(end.Y - start.Y) == 0) {
			return (point.X < start.X && point.X > end.X) || (point.X > start.X && point.X < end.X);
		} else {
			return (point.Y < start.Y && point.Y > end.Y) || (point.Y > start.Y && point.Y < end.Y);
		}
	}

	/// <summary>
	/// Shoelace sum, giving twice the signed area. The square (0,0),(2,0),(2,2),(0,2) yields 0 + 4
	/// + 4 + 0 = 8, twice its area of 4. The result is positive for counterclockwise order, and an
	/// empty list yields 0.
	/// </summary>
	static public long SignedArea(System.Collections.Generic.List<LongVector> points) {
		long area = 0;
		for(int i = 0; i < points.Count; i++) {
			int next = (i + 1) % points.Count;
			area += points[i].X * points[next].Y - points[next].X * points[i].Y;
		}
		return area;
	}

	/// <summary>
	/// Array form of the same doubled shoelace sum.
	/// </summary>
	static public long SignedArea(LongVector[] points) {
		long area = 0;
		for(int i = 0; i < points.Length; i++) {
			int next = (i + 1) % points.Length;
			area += points[i].X * points[next].Y - points[next].X * points[i].Y;
		}
		return area;
	}

	/// <summary>
	/// A zero-area polygon is neither counterclockwise nor clockwise under these two tests.
	/// </summary>
	static public bool IsCounterClockwise(LongVector[] points) {
		return SignedArea(points) > 0;
	}

	static public bool IsClockwise(LongVector[] points) {
		return SignedArea(points) < 0;
	}

	static public bool IsLeftOf(ref LongVector start, ref LongVector end, ref LongVector point) {
		return Cross(ref start, ref end, ref point) > 0;
	}

	/// <summary>
	/// The point must lie strictly left of all three directed edges. A clockwise triangle, or a
	/// point on an edge or vertex, gives false.
	/// </summary>
	static public bool IsInsideTriangle(ref LongVector point, ref LongVector first, ref LongVector second, ref LongVector third) {
		if(!IsLeftOf(ref first, ref second, ref point)) {
			return false;
		}
		if(!IsLeftOf(ref second, ref third, ref point)) {
			return false;
		}
		if(!IsLeftOf(ref third, ref first, ref point)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Like IsInsideTriangle but accepts points on an edge or at a vertex; still expects
	/// counterclockwise vertex order.
	/// </summary>
	static public bool IsInsideTriangleInclusive(ref LongVector point, ref LongVector first, ref LongVector second, ref LongVector third) {
		if(!IsLeftOrOn(ref first, ref second, ref point)) {
			return false;
		}
		if(!IsLeftOrOn(ref second, ref third, ref point)) {
			return false;
		}
		if(!IsLeftOrOn(ref third, ref first, ref point)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the same non-strict test as IsInsideTriangleInclusive. On success, edgeIndex names the
	/// edge the point lies on: 1 for first→second, 2 for second→third, 3 for third→first. It stays
	/// −1 when the point is strictly inside or the test fails.
	/// </summary>
	static public bool ContainsWithEdgeIndex(ref LongVector point, ref LongVector first, ref LongVector second, ref LongVector third, out int edgeIndex) {
		edgeIndex = -1;
		if(!ComputeOrientationFlag(ref first, ref second, ref point, out bool onFirstEdge)) {
			return false;
		}
		if(!ComputeOrientationFlag(ref second, ref third, ref point, out bool onSecondEdge)) {
			return false;
		}
		bool onThirdEdge, inside = ComputeOrientationFlag(ref third, ref first, ref point, out onThirdEdge);
		if(!inside) {
			return false;
		}
		// A point at a vertex lies on two edges, and the later assignment wins. A point equal to
		// second is on edges 1 and 2, so the result is 2.
		if(onFirstEdge) {
			edgeIndex = 1;
		}
		if(onSecondEdge) {
			edgeIndex = 2;
		}
		if(onThirdEdge) {
			edgeIndex = 3;
		}
		return inside;
	}

	static public bool IsRightOf(ref LongVector start, ref LongVector end, ref LongVector point) {
		return Cross(ref start, ref end, ref point) < 0;
	}

	static public bool IsLeftOrOn(ref LongVector start, ref LongVector end, ref LongVector point) {
		return Cross(ref start, ref end, ref point) >= 0;
	}

	/// <summary>
	/// Computes the same value as Cross(start, end, point). It returns true for left-or-on and
	/// reports separately whether the point lay exactly on the line.
	/// </summary>
	static public bool ComputeOrientationFlag(ref LongVector start, ref LongVector end, ref LongVector point, out bool collinear) {
		long cross = (end.X - start.X) * (point.Y - start.Y) - (end.Y - start.Y) * (point.X - start.X);
		collinear = cross == 0;
		return cross >= 0;
	}

	/// <summary>
	/// Orientation.Any is returned for an exactly collinear point.
	/// </summary>
	static public Orientation GetOrientation(ref LongVector start, ref LongVector end, ref LongVector point) {
		long cross = (end.X - start.X) * (point.Y - start.Y) - (end.Y - start.Y) * (point.X - start.X);
		if(cross > 0) {
			return Orientation.Left;
		} else if(cross == 0) {
			return Orientation.Any;
		} else {
			return Orientation.Right;
		}
	}

	static public bool IsCollinear(ref LongVector start, ref LongVector end, ref LongVector point) {
		return Cross(ref start, ref end, ref point) == 0;
	}

	/// <summary>
	/// Detects only proper crossings. If any endpoint is collinear with the other segment's line,
	/// the result is false, so segments that touch, form a T, or overlap are not counted.
	/// </summary>
	static public bool SegmentsIntersect(ref LongVector firstStart, ref LongVector firstEnd, ref LongVector secondStart, ref LongVector secondEnd) {
		if(IsCollinear(ref firstStart, ref firstEnd, ref secondStart)) {
			return false;
		}
		if(IsCollinear(ref firstStart, ref firstEnd, ref secondEnd)) {
			return false;
		}
		if(IsCollinear(ref secondStart, ref secondEnd, ref firstStart)) {
			return false;
		}
		if(IsCollinear(ref secondStart, ref secondEnd, ref firstEnd)) {
			return false;
		}
		// Here ^ binds tighter than &&. Each segment's endpoints must lie on opposite sides of the
		// other segment's line. Collinear cases were excluded above, so "not left" means strictly
		// right.
		return IsLeftOf(ref firstStart, ref firstEnd, ref secondStart) ^ IsLeftOf(ref firstStart, ref firstEnd, ref secondEnd) && IsLeftOf(ref secondStart, ref secondEnd, ref firstStart) ^ IsLeftOf(ref secondStart, ref secondEnd, ref firstEnd);
	}

	/// <summary>
	/// Endpoints count. After the collinear check the point is range-tested on X, or on Y when the
	/// segment is vertical.
	/// </summary>
	static public bool IsPointOnSegmentInclusive(ref LongVector start, ref LongVector end, ref LongVector point) {
		if(!IsCollinear(ref start, ref end, ref point)) {
			return false;
		}
		// The second alternative covers start.X ≤ point.X ≤ end.X. The first covers the same range
		// when the segment runs right to left.
		if(start.X != end.X) {
			return (point.X <= start.X && point.X >= end.X) || (point.X >= start.X && !(point.X > end.X));
		}
		return (point.Y <= start.Y && point.Y >= end.Y) || (point.Y >= start.Y && !(point.Y > end.Y));
	}

	/// <summary>
	/// Same as IsPointOnSegmentInclusive but with strict comparisons, so a point equal to an
	/// endpoint returns false.
	/// </summary>
	static public bool IsPointStrictlyOnSegment(ref LongVector start, ref LongVector end, ref LongVector point) {
		if(!IsCollinear(ref start, ref end, ref point)) {
			return false;
		}
		if(start.X != end.X) {
			return (point.X < start.X && point.X > end.X) || (point.X > start.X && point.X < end.X);
		}
		return (point.Y < start.Y && point.Y > end.Y) || (point.Y > start.Y && point.Y < end.Y);
	}

	/// <summary>
	/// Only a range test, with no collinearity check. Callers must already know the point lies on
	/// the segment's line; ComputeSegmentIntersection checks for a zero cross product first.
	/// </summary>
	static public bool IsBetweenInclusive(ref LongVector start, ref LongVector end, ref LongVector point) {
		if(start.X == end.X) {
			return (point.Y <= start.Y && point.Y >= end.Y) || (point.Y >= start.Y && !(point.Y > end.Y));
		} else if(point.X <= start.X && point.X >= end.X) {
			return true;
		}
		return point.X >= start.X && point.X <= end.X;
	}

	static public bool IsBetweenStrict(ref LongVector start, ref LongVector end, ref LongVector point) {
		if(start.X == end.X) {
			return (point.Y < start.Y && point.Y > end.Y) || (point.Y > start.Y && point.Y < end.Y);
		} else if(point.X < start.X && point.X > end.X) {
			return true;
		}
		return point.X > start.X && point.X < end.X;
	}

	/// <summary>
	/// Broader than SegmentsIntersect. A proper crossing counts, and so does any endpoint lying on
	/// the other segment, which covers touching ends, T-junctions and collinear overlaps.
	/// </summary>
	static public bool SegmentsIntersectAny(ref LongVector firstStart, ref LongVector firstEnd, ref LongVector secondStart, ref LongVector secondEnd) {
		if(SegmentsIntersect(ref firstStart, ref firstEnd, ref secondStart, ref secondEnd)) {
			return true;
		}
		if(IsPointOnSegmentInclusive(ref firstStart, ref firstEnd, ref secondStart)) {
			return true;
		}
		if(IsPointOnSegmentInclusive(ref firstStart, ref firstEnd, ref secondEnd)) {
			return true;
		}
		if(IsPointOnSegmentInclusive(ref secondStart, ref secondEnd, ref firstStart)) {
			return true;
		}
		if(IsPointOnSegmentInclusive(ref secondStart, ref secondEnd, ref firstEnd)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Classifies how two segments meet and fills state, which is reset at the start. The cases are
	/// overlapping collinear segments, endpoint touches, and proper crossings. For a proper
	/// crossing the intersection point is computed in floating point and then snapped to a nearby
	/// endpoint. It returns state.Intersects.
	/// </summary>
	static public bool ComputeSegmentIntersection(ref IntersectionState state, ref LongVector firstStart, ref LongVector firstEnd, ref LongVector secondStart, ref LongVector secondEnd) {
		state.Reset();

		// If both ends of one segment lie strictly on the same side of the other's line, they
		// cannot meet. The test is run in both directions.
		long crossSecondStart = Cross(ref firstStart, ref firstEnd, ref secondStart), crossSecondEnd = Cross(ref firstStart, ref firstEnd, ref secondEnd);
		if(crossSecondStart > 0 && crossSecondEnd > 0 || crossSecondStart < 0 && crossSecondEnd < 0) {
			return false;
		}
		long crossFirstStart = Cross(ref secondStart, ref secondEnd, ref firstStart), crossFirstEnd = Cross(ref secondStart, ref secondEnd, ref firstEnd);
		if(crossFirstStart > 0 && crossFirstEnd > 0 || crossFirstStart < 0 && crossFirstEnd < 0) {
			return false;
		}

		// Both ends of the second segment are on the first's line, so the two segments share a
		// line.
		state.IsCollinear = crossSecondStart == 0 && crossSecondEnd == 0;
		if(state.IsCollinear) {
			long firstDeltaX = firstEnd.X - firstStart.X, firstDeltaY = firstEnd.Y - firstStart.Y, secondDeltaX = secondEnd.X - secondStart.X, secondDeltaY = secondEnd.Y - secondStart.Y;
			// Matching signs of both deltas means the segments point the same way along the shared
			// line.
			if(System.Math.Sign(firstDeltaX) == System.Math.Sign(secondDeltaX) && System.Math.Sign(firstDeltaY) == System.Math.Sign(secondDeltaY)) {
				state.SameDirection = true;
			}

			// Overlap requires an endpoint strictly inside the other segment, or identical
			// segments in either direction. Collinear segments that only share one endpoint are
			// not marked overlapping.
			if(IsBetweenStrict(ref firstStart, ref firstEnd, ref secondStart)) {
				state.IsOverlapping = true;
			}
			if(IsBetweenStrict(ref firstStart, ref firstEnd, ref secondEnd)) {
				state.IsOverlapping = true;
			}
			if(IsBetweenStrict(ref secondStart, ref secondEnd, ref firstStart)) {
				state.IsOverlapping = true;
			}
			if(IsBetweenStrict(ref secondStart, ref secondEnd, ref firstEnd)) {
				state.IsOverlapping = true;
			}
			// Identical segments have no endpoint strictly inside the other, so this case needs
			// its own check.
			if((firstStart.Equals(secondEnd) && firstEnd.Equals(secondStart)) || (firstStart.Equals(secondStart) && firstEnd.Equals(secondEnd))) {
				state.IsOverlapping = true;
			}
			if(state.IsOverlapping) {
				state.Kind = HitKind.Overlapping;
			}
		}
		// An endpoint with zero cross that falls within the other segment's range is a touch
		// point. The checks run in a fixed order (second start, second end, first start, first
		// end), and state.Point keeps the last one that matched.
		if(crossSecondStart == 0 && IsBetweenInclusive(ref firstStart, ref firstEnd, ref secondStart)) {
			state.SecondStartTouches = true;
			state.Intersects = true;
			state.Point = secondStart;
		}
		if(crossSecondEnd == 0 && IsBetweenInclusive(ref firstStart, ref firstEnd, ref secondEnd)) {
			state.SecondEndTouches = true;
			state.Intersects = true;
			state.Point = secondEnd;
		}
		if(crossFirstStart == 0 && IsBetweenInclusive(ref secondStart, ref secondEnd, ref firstStart)) {
			state.FirstStartTouches = true;
			state.Intersects = true;
			state.Point = firstStart;
		}
		if(crossFirstEnd == 0 && IsBetweenInclusive(ref secondStart, ref secondEnd, ref firstEnd)) {
			state.FirstEndTouches = true;
			state.Intersects = true;
			state.Point = firstEnd;
		}
		// Touch results: collinear segments become TouchingPointOnLine unless already marked
		// Overlapping, and non-collinear ones become TouchingPoint.
		if(state.Intersects) {
			if(state.IsCollinear) {
				if(state.Kind != HitKind.Overlapping) {
					state.Kind = HitKind.TouchingPointOnLine;
				}
			} else {
				state.Kind = HitKind.TouchingPoint;
			}
			return state.Intersects;
		}
		// An endpoint lay on the other line but outside its range, for example collinear disjoint
		// segments (0,0)–(1,0) and (3,0)–(4,0). No point is computed in this case.
		if(crossSecondStart == 0 || crossSecondEnd == 0 || crossFirstStart == 0 || crossFirstEnd == 0) {
			return state.Intersects;
		}

		// Reaching here, all four cross products are nonzero and of opposite signs in each pair,
		// so the segments are not parallel. Denominator is the negated cross product of their
		// directions and is therefore nonzero.
		state.NumeratorFirst = firstStart.X * (secondEnd.Y - secondStart.Y) + secondStart.X * (firstStart.Y - secondEnd.Y) + secondEnd.X * (secondStart.Y - firstStart.Y);
		state.NumeratorSecond = firstStart.X * (secondStart.Y - firstEnd.Y) + firstEnd.X * (firstStart.Y - secondStart.Y) + secondStart.X * (firstEnd.Y - firstStart.Y);
		state.Denominator = firstStart.X * (secondEnd.Y - secondStart.Y) + firstEnd.X * (secondStart.Y - secondEnd.Y) + secondEnd.X * (firstEnd.Y - firstStart.Y) + secondStart.X * (firstStart.Y - firstEnd.Y);

		double denominator = state.Denominator;
		// NumeratorFirst / Denominator is the fraction of the way along the first segment.
		// Example: first (0,0)–(10,0), second (5,−5)–(5,5) gives −50 / −100 = 0.5, offset (5,0),
		// point (5,0). Casting to long truncates toward zero.
		long offsetX = (long)((state.NumeratorFirst / denominator) * (firstEnd.X - firstStart.X)), offsetY = (long)((state.NumeratorFirst / denominator) * (firstEnd.Y - firstStart.Y));
		state.Point = firstStart + new LongVector(offsetX, offsetY);

		state.Intersects = true;
		state.IsCrossing = true;
		state.Kind = HitKind.IntersectingLine;
		int endpointHits = 0;
		// A computed point near an endpoint, as judged by IsNear, is replaced by that endpoint
		// exactly and the endpoint is flagged. If several match, the last one checked wins.
		if(state.Point.IsNear(ref firstStart)) {
			state.AtEndpoint = true;
			state.FirstStartTouches = true;
			state.Point = firstStart;
			endpointHits++;
		}
		if(state.Point.IsNear(ref firstEnd)) {
			state.FirstEndTouches = true;
			state.AtEndpoint = true;
			state.Point = firstEnd;
			endpointHits++;
		}
		if(state.Point.IsNear(ref secondStart)) {
			state.SecondStartTouches = true;
			state.AtEndpoint = true;
			state.Point = secondStart;
			endpointHits++;
		}
		if(state.Point.IsNear(ref secondEnd)) {
			state.AtEndpoint = true;
			state.SecondEndTouches = true;
			state.Point = secondEnd;
			endpointHits++;
		}
		// A crossing that was snapped to any endpoint is reported as IntersectingPointOnLine
		// rather than IntersectingLine.
		if(endpointHits > 0) {
			state.Kind = HitKind.IntersectingPointOnLine;
		}
		return state.Intersects;
	}

	/// <summary>
	/// Crossing-number test with the point moved to the origin. It casts a ray toward positive X
	/// and one toward negative X, each with its own half-open rule for edges that cross the X axis.
	/// An empty polygon fails at polygon[0].
	/// </summary>
	static public void ClassifyPointInPolygon(ref PointLocation location, LongVector[] polygon, ref LongVector point) {
		location = PointLocation.Unknown;
		// x and y hold the current vertex relative to the point; each iteration advances them to
		// the next vertex.
		long x = polygon[0].X - point.X, y = polygon[0].Y - point.Y;
		int positiveCrossings = 0, i, negativeCrossings = 0;
		for(i = 0; i < polygon.Length; i++) {
			int next = (i + 1) % polygon.Length;
			long previousX = x;
			x = polygon[next].X - point.X;
			long previousY = y;
			y = polygon[next].Y - point.Y;
			// Only an exact vertex match returns OnEdge here. A point inside an edge is found
			// through the parity check below.
			if(previousX == 0 && previousY == 0) {
				location = PointLocation.OnEdge;
				return;
			}
			// crossesPositive: exactly one end has y > 0. crossesNegative: exactly one end has y <
			// 0. An edge with a vertex on the axis can satisfy one flag but not the other.
			bool crossesPositive = !(previousY > 0 == y > 0), crossesNegative = !(previousY < 0 == y < 0);
			if(crossesNegative || crossesPositive) {
				// The edge meets the X axis at (previousX·y − x·previousY) / (y − previousY), so
				// side is the sign of that intercept. Positive means the crossing is right of the
				// point, negative means left.
				int side = System.Math.Sign(previousX * y - x * previousY) * System.Math.Sign(y - previousY);
				if(crossesPositive && side > 0) {
					positiveCrossings++;
				}
				if(crossesNegative && side < 0) {
					negativeCrossings++;
				}
			}
		}
		// For the square (0,0)–(4,4) and point (2,2), the right edge gives one positive crossing
		// and the left edge one negative crossing. The parities agree and are odd, so the result
		// is InsideRegion. Disagreeing parities place the point on the border.
		if(positiveCrossings % 2 != negativeCrossings % 2) {
			location = PointLocation.OnBorder;
		} else if(positiveCrossings % 2 == 1) {
			location = PointLocation.InsideRegion;
		} else {
			location = PointLocation.OutsideRegion;
		}
	}

	/// <summary>
	/// Tests every pair of non-adjacent edges with ComputeSegmentIntersection, so touching counts
	/// as well as crossing. Each pair is tested twice, in O(n²) time. A triangle has no
	/// non-adjacent pair and always returns false.
	/// </summary>
	static public bool HasSelfIntersection(LongVector[] points) {
		IntersectionState state = new IntersectionState();
		for(int i = 0; i < points.Length; i++) {
			int nextI = (i + 1) % points.Length;
			for(int j = 0; j < points.Length; j++) {
				int nextJ = (j + 1) % points.Length;
				// Skips the same edge and the two neighbouring edges that share a vertex with it.
				if(j != i && nextI != j && nextJ != i) {
					if(ComputeSegmentIntersection(ref state, ref points[i], ref points[nextI], ref points[j], ref points[nextJ])) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Douglas–Peucker simplification. Lists with fewer than 4 points are returned as the same
	/// instance. Otherwise a new list holds the kept points in their original order.
	/// </summary>
	static public System.Collections.Generic.List<LongVector> SimplifyPolyline(System.Collections.Generic.List<LongVector> points, float tolerance) {
		if(points.Count < 4) {
			return points;
		}
		bool[] keep;
		int last = points.Count - 1;
		keep = new bool[points.Count];
		keep[0] = true;
		keep[last] = true;
		int i;
		System.Collections.Generic.List<LongVector> result;
		int keptCount = 2;
		// For a closed ring whose last point repeats the first, the duplicate is dropped and the
		// point before it becomes the end anchor. keptCount stays 2 because one flag moves rather
		// than being added.
		if(points[0].Equals(points[points.Count - 1])) {
			keep[last] = false;
			last -= 1;
			keep[last] = true;
		}
		SimplifyRange(points, 0, last, tolerance, keep, ref keptCount);
		result = new System.Collections.Generic.List<LongVector>(keptCount);
		for(i = 0; i < keep.Length; i++) {
			if(keep[i]) {
				result.Add(points[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Finds the interior point farthest from the line through points[first] and points[last]. If
	/// it is farther than tolerance, the point is kept and both halves are recursed, sharing that
	/// point as an anchor.
	/// </summary>
	static void SimplifyRange(System.Collections.Generic.List<LongVector> points, int first, int last, float tolerance, bool[] keep, ref int keptCount) {
		if(points.Count < 2) {
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(1582453513));
		}
		LongVector start, end;
		int farthestIndex;
		double maxDistance = 0;
		farthestIndex = 0;
		start = points[first];
		end = points[last];
		for(int i = first + 1; i < last; ++i) {
			LongVector current = points[i];
			long deltaX = end.X - start.X, deltaY = end.Y - start.Y;
			double lengthSquared = deltaX * deltaX + deltaY * deltaY;
			// doubledArea is twice the triangle area of start, end and current. Squaring it and
			// dividing by the squared length gives the squared distance to the line. Example:
			// (0,0), (10,0) and (5,1) give 10² / 100 = 1.
			double doubledArea = System.Math.Abs(start.X * end.Y + end.X * current.Y + current.X * start.Y - end.X * start.Y - current.X * end.Y - start.X * current.Y);
			double distanceSquared = doubledArea * doubledArea / lengthSquared;
			if(distanceSquared > maxDistance) {
				farthestIndex = i;
				maxDistance = distanceSquared;
			}
		}
		// The squared distance is compared with tolerance squared. farthestIndex is nonzero only
		// if some interior point had a positive distance, so ranges without interior points stop
		// here.
		if(maxDistance > tolerance * tolerance && farthestIndex != 0) {
			keep[farthestIndex] = true;
			keptCount = keptCount + 1;
			SimplifyRange(points, first, farthestIndex, tolerance, keep, ref keptCount);
			SimplifyRange(points, farthestIndex, last, tolerance, keep, ref keptCount);
		}
	}

	/// <summary>
	/// Array form of the simplification. The result array is sized by keptCount and filled from the
	/// keep flags.
	/// </summary>
	static public LongVector[] SimplifyPolyline(LongVector[] points, float tolerance) {
		if(points.Length < 4) {
			return points;
		}
		bool[] keep;
		int last = points.Length - 1;
		keep = new bool[points.Length];
		keep[0] = true;
		keep[last] = true;
		int i, index;
		LongVector[] result;
		int keptCount = 2;
		if(points[0].Equals(points[points.Length - 1])) {
			keep[last] = false;
			last -= 1;
			keep[last] = true;
		}
		SimplifyRange(points, 0, last, tolerance, keep, ref keptCount);
		result = new LongVector[keptCount];
		index = 0;
		for(i = 0; i < keep.Length; i++) {
			if(keep[i]) {
				result[index] = points[i];
				index++;
			}
		}
		return result;
	}

	/// <summary>
	/// Array form of SimplifyRange; uses the same squared-distance test and recursion.
	/// </summary>
	static void SimplifyRange(LongVector[] points, int first, int last, float tolerance, bool[] keep, ref int keptCount) {
		if(points.Length < 2) {
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(1582453513));
		}
		LongVector start, end;
		int farthestIndex;
		double maxDistance = 0;
		farthestIndex = 0;
		start = points[first];
		end = points[last];
		for(int i = first + 1; i < last; ++i) {
			LongVector current = points[i];
			long deltaX = end.X - start.X, deltaY = end.Y - start.Y;
			double lengthSquared = deltaX * deltaX + deltaY * deltaY;
			double doubledArea = System.Math.Abs(start.X * end.Y + end.X * current.Y + current.X * start.Y - end.X * start.Y - current.X * end.Y - start.X * current.Y);
			double distanceSquared = doubledArea * doubledArea / lengthSquared;
			if(distanceSquared > maxDistance) {
				farthestIndex = i;
				maxDistance = distanceSquared;
			}
		}
		if(maxDistance > tolerance * tolerance && farthestIndex != 0) {
			keep[farthestIndex] = true;
			keptCount = keptCount + 1;
			SimplifyRange(points, first, farthestIndex, tolerance, keep, ref keptCount);
			SimplifyRange(points, farthestIndex, last, tolerance, keep, ref keptCount);
		}
	}

	/// <summary>
	/// An empty array leaves min at long.MaxValue and max at long.MinValue. Occupant is set to −1
	/// on both outputs.
	/// </summary>
	static public void GetBounds(LongVector[] points, out LongVector min, out LongVector max) {
		min.X = long.MaxValue;
		min.Y = long.MaxValue;
		max.X = long.MinValue;
		max.Y = long.MinValue;
		max.Occupant = -1;
		min.Occupant = -1;
		for(int i = 0; i < points.Length; i++) {
			min.X = System.Math.Min(min.X, points[i].X);
			min.Y = System.Math.Min(min.Y, points[i].Y);
			max.X = System.Math.Max(max.X, points[i].X);
			max.Y = System.Math.Max(max.Y, points[i].Y);
		}
	}

	/// <summary>
	/// Width and height of the bounding box; Occupant is set to −1.
	/// </summary>
	static public void GetBoundsSize(LongVector[] points, out LongVector size) {
		LongVector min, max;
		GetBounds(points, out min, out max);
		size.X = max.X - min.X;
		size.Y = max.Y - min.Y;
		size.Occupant = -1;
	}

	static public bool IsAxisAlignedRectangle(LongVector[] points) {
		LongVector size;
		long area = SignedArea(points);
		GetBoundsSize(points, out size);
		// SignedArea is twice the area, so it is matched against twice the box area. It holds when
		// the polygon covers its whole bounding box. Example: a 2×2 square gives |8| = 2·2·2.
		return System.Math.Abs(area) == size.X * size.Y * 2;
	}

	/// <summary>
	/// Convex when every nonzero turn at consecutive triples has the same sign as the first nonzero
	/// turn. Zero turns, from collinear triples, are ignored. Fewer than three points, including an
	/// empty array, return true.
	/// </summary>
	static public bool IsConvex(LongVector[] points) {
		int count;
		long turn;
		bool? firstSign = null;
		count = points.Length;
		for(int i = 0; i < count; i++) {
			turn = LongVector.Orientation(ref points[i], ref points[(i + 1) % count], ref points[(i + 2) % count]);
			if(turn != 0) {
				if(!firstSign.HasValue) {
					firstSign = turn > 0;
				} else if(firstSign.Value != (turn > 0)) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Rotates in place about the origin by angle degrees, counterclockwise when Y points up.
	/// </summary>
	static public void Rotate(LongVector[] points, double angle) {
		if(angle == 0) {
			return;
		}
		double radians = 3.141592653589793d * angle / 180d;
		double cos = System.Math.Cos(radians), sin = System.Math.Sin(radians);
		for(int i = 0; i < points.Length; i++) {
			long x = points[i].X, y = points[i].Y;
			// Results are truncated toward zero, not rounded. Example: 90° maps (10,0) to (0,10)
			// because cos·10 ≈ 6e−16 truncates to 0. A value just under a whole number drops by
			// one.
			points[i].X = (long)(cos * x - y * sin);
			points[i].Y = (long)(sin * x + y * cos);
		}
	}

	/// <summary>
	/// Each element is passed by reference so LongVector.Add can update the array slot itself.
	/// </summary>
	static public void Translate(LongVector[] points, ref LongVector offset) {
		for(int i = 0; i < points.Length; i++) {
			LongVector.Add(ref points[i], ref offset);
		}
	}

	/// <summary>
	/// Graham scan. Inputs with at most 3 points are returned unchanged. Otherwise the hull starts
	/// at the pivot and runs counterclockwise when Y points up.
	/// </summary>
	static public LongVector[] ComputeConvexHull(LongVector[] points) {
		if(points.Length <= 3) {
			return points;
		}
		System.Collections.Generic.List<LongVector> collinearPoints = new System.Collections.Generic.List<LongVector>();
		// Duplicates are removed using LongVector equality before the pivot is chosen.
		System.Collections.Generic.List<LongVector> remaining = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(points));
		// The pivot is the lowest point, with ties taken by largest X.
		LongVector pivot = remaining[FindPivotIndex(remaining.ToArray())];
		remaining.Remove(pivot);
		// Sorts counterclockwise around the pivot. For two points on the same ray from the pivot,
		// the comparer records the nearer one in collinearPoints, so only the farthest on each ray
		// survives the removal below.
		remaining.Sort((first, second) => {
			long cross = Cross(ref pivot, ref first, ref second);
			if(cross > 0) {
				return -1;
			}
			if(cross < 0) {
				return 1;
			}
			// If first is closer in either X or Y, first is treated as the nearer point; otherwise
			// second is.
			long deltaX = System.Math.Abs(first.X - pivot.X) - System.Math.Abs(second.X - pivot.X);
			long deltaY = System.Math.Abs(first.Y - pivot.Y) - System.Math.Abs(second.Y - pivot.Y);
			if(deltaX < 0 || deltaY < 0) {
				collinearPoints.Add(first);
				return -1;
			}
			collinearPoints.Add(second);
			return 1;
		});
		// A point can be recorded more than once; repeated Remove calls for it find nothing and
		// change nothing.
		foreach(LongVector collinear in collinearPoints) {
			remaining.Remove(collinear);
		}
		System.Collections.Generic.List<LongVector> hull = new System.Collections.Generic.List<LongVector>();
		hull.Add(pivot);
		hull.Add(remaining[0]);
		remaining.RemoveAt(0);
		// A candidate that turns clockwise from the last two hull points pops the last point, and
		// i-- retries the same candidate. Collinear candidates (cross 0) are kept.
		for(int i = 0; i < remaining.Count; i++) {
			LongVector previous = hull[hull.Count - 2], last = hull[hull.Count - 1], candidate = remaining[i];
			if(Cross(ref previous, ref last, ref candidate) < 0) {
				hull.RemoveAt(hull.Count - 1);
				i--;
			} else {
				hull.Add(remaining[i]);
			}
		}
		return hull.ToArray();
	}

	/// <summary>
	/// Lowest Y, ties broken by the largest X; returns −1 for an empty array.
	/// </summary>
	static public int FindPivotIndex(LongVector[] points) {
		LongVector best = new LongVector(long.MaxValue, long.MaxValue);
		int index = -1;
		for(int i = 0; i < points.Length; i++) {
			if((points[i].Y < best.Y) || (points[i].Y == best.Y && points[i].X > best.X)) {
				index = i;
				best = points[i];
			}
		}
		return index;
	}

	/// <summary>
	/// Lowest Y, ties broken by the smallest X; returns −1 for an empty array.
	/// </summary>
	static public int FindBottomLeftIndex(LongVector[] points) {
		LongVector best = new LongVector(long.MaxValue, long.MaxValue);
		int index = -1;
		for(int i = 0; i < points.Length; i++) {
			if((points[i].Y < best.Y) || (points[i].Y == best.Y && points[i].X < best.X)) {
				index = i;
				best = points[i];
			}
		}
		return index;
	}

	/// <summary>
	/// Highest Y, ties broken by the largest X; returns −1 for an empty array.
	/// </summary>
	static public int FindTopRightIndex(LongVector[] points) {
		LongVector best = new LongVector(long.MinValue, long.MinValue);
		int index = -1;
		for(int i = 0; i < points.Length; i++) {
			if((points[i].Y > best.Y) || (points[i].Y == best.Y && points[i].X > best.X)) {
				index = i;
				best = points[i];
			}
		}
		return index;
	}

	/// <summary>
	/// Largest X, ties broken by the smallest Y; returns −1 for an empty array.
	/// </summary>
	static public int FindRightBottomIndex(LongVector[] points) {
		LongVector best = new LongVector(long.MinValue, long.MinValue);
		int index = -1;
		for(int i = 0; i < points.Length; i++) {
			if((points[i].X > best.X) || (points[i].X == best.X && points[i].Y < best.Y)) {
				index = i;
				best = points[i];
			}
		}
		return index;
	}

	/// <summary>
	/// Points on the axes are assigned as follows. The origin and the positive axes go to 1. The
	/// negative X axis goes to 2. The negative Y axis goes to 4.
	/// </summary>
	static public int GetQuadrant(ref LongVector point) {
		if(point.X >= 0 && point.Y >= 0) {
			return 1;
		} else if(point.X < 0 && point.Y >= 0) {
			return 2;
		} else if(point.X < 0 && point.Y < 0) {
			return 3;
		} else {
			return 4;
		}
	}

	/// <summary>
	/// Sorts in place by angle around the origin, starting from quadrant 1 and running
	/// counterclockwise.
	/// </summary>
	static public void SortByAngle(System.Collections.Generic.List<LongVector> points) {
		LongVector origin = new LongVector(0, 0);
		points.Sort((first, second) => {
			int firstQuadrant = GetQuadrant(ref first), secondQuadrant = GetQuadrant(ref second);
			if(firstQuadrant < secondQuadrant) {
				return -1;
			}
			if(firstQuadrant > secondQuadrant) {
				return 1;
			}
			// Within a quadrant, first comes before second when second lies counterclockwise of
			// it.
			long cross = Cross(ref origin, ref first, ref second);
			if(cross > 0) {
				return -1;
			}
			return 1;
		});
	}

	/// <summary>
	/// Exclusive prefix sums: sums[0] is the default vector and sums[i] is vectors[0] + … +
	/// vectors[i−1]. The last vector is never added. Example: [a, b, c] gives [0, a, a+b]. An empty
	/// list gives an empty array.
	/// </summary>
	static public LongVector[] ComputeCumulativeSums(System.Collections.Generic.List<LongVector> vectors) {
		LongVector[] sums = new LongVector[vectors.Count];

		for(int i = 0; i < vectors.Count - 1; i++) {
			sums[i + 1] = sums[i] + vectors[i];
		}
		return sums;
	}

	/// <summary>
	/// Scales float coordinates to integers. When assignIndex is set, Occupant becomes i +
	/// indexOffset; otherwise it keeps its default.
	/// </summary>
	static public LongVector[] ToIntegerPoints(Vector2[] points, long scale, bool assignIndex, int indexOffset) {
		LongVector[] result = new LongVector[points.Length];
		for(int i = 0; i < points.Length; i++) {
			// The product is converted to decimal and rounded with midpoints away from zero.
			// Example: 0.125 × 100 = 12.5 becomes 13, and −12.5 becomes −13.
			result[i].X = (long)System.Math.Round((decimal)(points[i].X * scale), System.MidpointRounding.AwayFromZero);
			result[i].Y = (long)System.Math.Round((decimal)(points[i].Y * scale), System.MidpointRounding.AwayFromZero);
			if(assignIndex) {
				result[i].Occupant = i + indexOffset;
			}
		}
		return result;
	}

	/// <summary>
	/// Inverse of the scaling in ToIntegerPoints for a single point; precision beyond float is
	/// lost.
	/// </summary>
	static public Vector2 ToFloatPoint(LongVector point, int scale) {
		float x = (float)point.X / scale;
		Vector2 result = new Vector2(x, (float)point.Y / scale);
		return result;
	}

	/// <summary>
	/// Array form of ToFloatPoint; Occupant is not carried into the result.
	/// </summary>
	static public Vector2[] ToFloatPoints(LongVector[] points, long scale) {
		Vector2[] result = new Vector2[points.Length];
		for(int i = 0; i < points.Length; i++) {
			result[i].X = (float)points[i].X / scale;
			result[i].Y = (float)points[i].Y / scale;
		}
		return result;
	}

	/// <summary>
	/// Subject minus the union of all clips, using non-zero fill for both. The result is a flat
	/// list of paths, with holes returned as ordinary entries.
	/// </summary>
	static public System.Collections.Generic.List<LongVector[]> SubtractPolygons(LongVector[] subject, System.Collections.Generic.List<LongVector[]> clips) {
		ClipperLib.Clipper clipper = new ClipperLib.Clipper(0);
		clipper.AddPath(ToClipperPath(subject), ClipperLib.PolyType.ptSubject, true);
		foreach(LongVector[] clip in clips) {
			clipper.AddPath(ToClipperPath(clip), ClipperLib.PolyType.ptClip, true);
		}
		System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> solution = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
		// Non-zero fill treats overlapping clips as one region regardless of their orientation.
		clipper.Execute(ClipperLib.ClipType.ctDifference, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
		System.Collections.Generic.List<LongVector[]> result = new System.Collections.Generic.List<LongVector[]>();
		foreach(System.Collections.Generic.List<ClipperLib.IntPoint> path in solution) {
			result.Add(FromClipperPath(path));
		}
		return result;
	}

	/// <summary>
	/// Every polygon is added as a subject with no clip paths. A non-zero union merges all
	/// overlapping input into outlines.
	/// </summary>
	static public System.Collections.Generic.List<LongVector[]> UnionPolygons(System.Collections.Generic.List<LongVector[]> polygons) {
		ClipperLib.Clipper clipper = new ClipperLib.Clipper(0);
		foreach(LongVector[] polygon in polygons) {
			clipper.AddPath(ToClipperPath(polygon), ClipperLib.PolyType.ptSubject, true);
		}
		System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> solution = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
		clipper.Execute(ClipperLib.ClipType.ctUnion, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
		System.Collections.Generic.List<LongVector[]> result = new System.Collections.Generic.List<LongVector[]>();
		foreach(System.Collections.Generic.List<ClipperLib.IntPoint> path in solution) {
			result.Add(FromClipperPath(path));
		}
		return result;
	}

	/// <summary>
	/// Passes both polygons to ClipperLib's MinkowskiDiff and converts each returned path.
	/// </summary>
	static public System.Collections.Generic.List<LongVector[]> MinkowskiDifference(LongVector[] first, LongVector[] second) {
		System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> paths = ClipperLib.Clipper.MinkowskiDiff(ToClipperPath(first), ToClipperPath(second));
		System.Collections.Generic.List<LongVector[]> result = new System.Collections.Generic.List<LongVector[]>();
		foreach(System.Collections.Generic.List<ClipperLib.IntPoint> path in paths) {
			result.Add(FromClipperPath(path));
		}
		return result;
	}

	/// <summary>
	/// distance is in unscaled units and is multiplied by scale before offsetting. This matches
	/// coordinates produced by ToIntegerPoints with the same scale.
	/// </summary>
	static public System.Collections.Generic.List<LongVector[]> OffsetPolygons(System.Collections.Generic.List<LongVector[]> polygons, double distance, long scale) {
		double miterLimit = 2;
		ClipperLib.JoinType joinType = ClipperLib.JoinType.jtMiter;
		// Miter joins with a limit of 2 times the offset distance; corners sharper than that are
		// squared off by ClipperLib.
		ClipperLib.ClipperOffset offset = new ClipperLib.ClipperOffset(miterLimit, 0.25d);
		foreach(LongVector[] polygon in polygons) {
			offset.AddPath(ToClipperPath(polygon), joinType, ClipperLib.EndType.etClosedPolygon);
		}
		{
			System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> solution = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
			// Positive distances grow the polygons and negative distances shrink them.
			offset.Execute(ref solution, distance * scale);
			System.Collections.Generic.List<LongVector[]> result = new System.Collections.Generic.List<LongVector[]>();
			foreach(System.Collections.Generic.List<ClipperLib.IntPoint> path in solution) {
				result.Add(FromClipperPath(path));
			}
			return result;
		}
	}

	/// <summary>
	/// Copies only X and Y; Occupant does not pass through ClipperLib.
	/// </summary>
	static public System.Collections.Generic.List<ClipperLib.IntPoint> ToClipperPath(LongVector[] points) {
		System.Collections.Generic.List<ClipperLib.IntPoint> path = new System.Collections.Generic.List<ClipperLib.IntPoint>(points.Length);
		for(int i = 0; i < points.Length; i++) {
			path.Add(new ClipperLib.IntPoint(points[i].X, points[i].Y));
		}
		return path;
	}

	/// <summary>
	/// Occupant is left at its default in every returned point.
	/// </summary>
	static public LongVector[] FromClipperPath(System.Collections.Generic.List<ClipperLib.IntPoint> path) {
		LongVector[] points = new LongVector[path.Count];
		for(int i = 0; i < path.Count; i++) {
			points[i].X = path[i].X;
			points[i].Y = path[i].Y;
		}
		return points;
	}

	/// <summary>
	/// Rotates the array left by one in place, so [a, b, c] becomes [b, c, a].
	/// </summary>
	static public void ShiftLeft(LongVector[] points) {
		LongVector first = points[0];
		for(int i = 0; i < points.Length - 1; i++) {
			int next = i + 1;
			points[i].X = points[next].X;
			points[i].Y = points[next].Y;
		}
		points[points.Length - 1] = first;
	}

	/// <summary>
	/// Searches for a point strictly inside the polygon, just off the middle of an edge. If it
	/// finds one, it returns true with point holding it. If not, point keeps the last candidate
	/// tried.
	/// </summary>
	static public bool HasKernelPoint(LongVector[] points, out LongVector point) {
		int i, next;
		bool found = false;
		bool reversed = false;
		// Candidates are offset to the left of each edge, which is the interior only for
		// counterclockwise order. The polygon is therefore reversed here and restored before
		// returning.
		if(!IsCounterClockwise(points)) {
			reversed = true;
			Reverse(points);
		}
		point = new LongVector(0, 0);
		long step;
		PointLocation location;
		LongVector edge;
		LongVector normal = new LongVector(0, 0);
		location = PointLocation.Unknown;
		for(i = 0; i < points.Length; i++) {
			next = (i + 1) % points.Length;
			LongVector.Subtract(ref points[next], ref points[i], out edge);
			// The midpoint uses integer division, which truncates toward zero.
			LongVector middle = new LongVector((points[next].X + points[i].X) / 2, (points[next].Y + points[i].Y) / 2);
			step = 2;
			// The offset is 2 units along each axis, with signs from the left-hand normal.
			// Example: edge (0,0)→(10,0) has midpoint (5,0) and normal (0,2), so the candidate is
			// (5,2).
			normal = new LongVector(-step * System.Math.Sign(edge.Y), step * System.Math.Sign(edge.X));
			LongVector.Add(ref middle, ref normal, out point);
			// Only InsideRegion ends the search. Candidates that are on the border or outside move
			// on to the next edge.
			ClassifyPointInPolygon(ref location, points, ref point);
			if(location == PointLocation.InsideRegion) {
				found = true;
				break;
			}
		}
		// Restores the caller's original vertex order after the temporary reversal.
		if(reversed) {
			Reverse(points);
		}
		return found;
	}
}
