/*
 * Builds a convex hull by a Graham-scan style pass: take the lowest point, sort the rest by angle
 * around it, then walk them while keeping a stack of hull points. A point that turns right of the
 * last hull edge pops the stack until the turn is no longer right. A list of exactly three points
 * is returned as given, without removing duplicates or reordering. A private helper plots the
 * input points and hull edges with the debug drawing calls.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class PointSetUtil
{
	public static List<Vector2> ConvexHull(List<Vector2> points)
	{
		AngleComparer comparer = new AngleComparer();
		List<Vector2> result;
		if (points.Count != 3)
		{
			// Duplicates are removed first so that Remove, which drops only the first match,
			// leaves no copy of the lowest point to be sorted against itself.
			points = points.Distinct().ToList();
			comparer.lowestPoint = FindLowestPoint(points);
			points.Remove(comparer.lowestPoint);
			points.Sort(comparer.CompareByAngle);
			List<Vector2> list = new List<Vector2>();
			list.Add(comparer.lowestPoint);
			list.Add(points[0]);
			points.RemoveAt(0);
			for (int i = 0; i < points.Count; i++)
			{
				// When the new point lies right of the edge formed by the last two hull points,
				// the last hull point is dropped and i-- retests the same point against the
				// shorter stack.
				if (GeometryUtil.IsRightOf(list[list.Count - 2], list[list.Count - 1], points[i]))
				{
					list.RemoveAt(list.Count - 1);
					i--;
				}
				else
				{
					list.Add(points[i]);
				}
			}
			result = list;
		}
		else
		{
			result = points;
		}
		return result;
	}

	/// <summary>
	/// Smallest Y wins; ties go to the larger X. An empty list
	/// returns the float.MaxValue seed.
	/// </summary>
	private static Vector2 FindLowestPoint(List<Vector2> points)
	{
		Vector2 lowest = new Vector2(float.MaxValue);
		foreach (Vector2 item in points)
		{
			if (item.Y < lowest.Y || (item.Y == lowest.Y && item.X > lowest.X))
			{
				lowest = item;
			}
		}
		return lowest;
	}

	/// <summary>
	/// Clears earlier debug output, marks the lowest point in red, numbers the input points from 1
	/// in list order, and draws each hull edge.
	/// </summary>
	private static void DrawDebug(List<Vector2> points, List<Vector2> hull, Vector2 lowestPoint)
	{
		DebugDrawing.FlushAll();
		DebugDrawing.DrawPoint(new Vector3(lowestPoint.X, lowestPoint.Y, 0.5f), false, SkiaSharp.SKColors.Red, 10f, ResourceStrings.GetString(1582389072));
		for (int i = 1; i <= points.Count; i++)
		{
			Vector2 point = points[i - 1];
			DebugDrawing.DrawPoint(new Vector3(point.X, point.Y, 0.5f), true, SkiaSharp.SKColors.DeepSkyBlue, 10f, i.ToString());
		}
		for (int j = 0; j < hull.Count; j++)
		{
			int index = j;
			Vector2 start;
			int nextIndex;
			Vector2 end;
			// The last hull point wraps to index 0, closing the polygon.
			if ((nextIndex = j + 1) == hull.Count)
			{
				nextIndex = 0;
			}
			start = hull[index];
			end = hull[nextIndex];
			DebugDrawing.AddLine(new Vector3(start.X, start.Y, 0.5f), new Vector3(end.X, end.Y, 0.5f));
		}
	}

	private sealed class AngleComparer
	{
		public Vector2 lowestPoint;

		/// <summary>
		/// Never returns 0; first sorts before second whenever IsLeftOf holds for the lowest point,
		/// first and second.
		/// </summary>
		internal int CompareByAngle(Vector2 first, Vector2 second)
		{
			if (GeometryUtil.IsLeftOf(lowestPoint, first, second))
			{
				return -1;
			}
			return 1;
		}
	}
}
