/*
 * Places parts on one sheet one at a time. SetActive fixes the sheet, QueueInitial and AddFinished
 * fill Pending and Finished, and ProcessNext or RunAll move each pending part to Finished or
 * Failed. For each candidate angle, TryPlace builds NfpBuilder loops of the part against the sheet
 * and against every finished part. It subtracts the union of the finished-part loops from the
 * sheet's first loop and picks a vertex of what remains by nestOrigin. PickBest then chooses among
 * the angles, and since Finished is also the obstacle set, each placement constrains the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

internal sealed partial class Profiler2 {
	/// <summary>
	/// The sheet, set by SetActive and read by TryPlace, SelectPosition, PickBest and
	/// ComputeCoverage, so it must be set before ProcessNext runs.
	/// </summary>
	public PathShape ActiveTrack;

	/// <summary>
	/// ProcessNext always takes index 0 and removes it whether or not it was placed.
	/// </summary>
	public List<PathShape> Pending = new List<PathShape>();

	/// <summary>
	/// Every later TryPlace builds loops against each part here; AddFinished can seed it with parts
	/// that are already positioned.
	/// </summary>
	public List<PathShape> Finished = new List<PathShape>();

	/// <summary>
	/// Parts for which no angle produced a position; nothing here retries them.
	/// </summary>
	public List<PathShape> Failed = new List<PathShape>();

	public NfpBuilder Solver;

	public List<LongVector[]> SegmentCache;

	public List<LongVector[]> Segments = new List<LongVector[]>();

	private NestOrigin2 nestOrigin;

	private float halfGap;

	private long scale;

	public List<string> Warnings = new List<string>();

	/// <summary>
	/// Set on the first ProcessNext; parts queued after that call are appended to Pending unsorted.
	/// </summary>
	private bool sorted;

	/// <summary>
	/// Set on the first ProcessNext when UseRelaxation is on; parts queued later are not
	/// hole-filtered.
	/// </summary>
	private bool holesFiltered;

	public bool UseParallel = true;

	public bool UseRelaxation = true;

	public bool allowReverse;

	/// <summary>
	/// Static and shared by every instance; a section has no entry until ResetTimers has run.
	/// </summary>
	public static Dictionary<ProfileSection, Stopwatch> PhaseTimers = new Dictionary<ProfileSection, Stopwatch>();

	/// <summary>
	/// Static lock shared by all instances; it guards results and Warnings, which the parallel
	/// angle loop writes from several threads.
	/// </summary>
	public static object SyncRoot = new object();

	/// <summary>
	/// None is mapped to BottomLeft, so nestOrigin is never None afterwards; a gap of 3 stores
	/// halfGap 1.5.
	/// </summary>
	public Profiler2(long scale, float gap, NestOrigin2 origin, bool useRelaxation, bool allowReverse) {
		nestOrigin = origin;
		halfGap = gap / 2f;
		this.scale = scale;
		if (origin == NestOrigin2.None) {
			nestOrigin = NestOrigin2.BottomLeft;
		}
		UseRelaxation = useRelaxation;
		this.allowReverse = allowReverse;
	}

	/// <summary>
	/// Rebuilds the table with one fresh Stopwatch per ProfileSection value, discarding any earlier
	/// timings.
	/// </summary>
	public static void ResetTimers() {
		PhaseTimers.Clear();
		foreach (ProfileSection section in Enum.GetValues(typeof(ProfileSection))) {
			PhaseTimers.Add(section, new Stopwatch());
		}
	}

	public static void StartPhase(ProfileSection a) { }

	public static void EndPhase(ProfileSection a) { }

	/// <summary>
	/// A part with no candidate angles gets 0.0, so ProcessNext always tries at least one rotation.
	/// </summary>
	public void QueueInitial(PathShape a) {
		a.ShapeKind = PolygonKind.Part;
		a.Rebuild(scale, halfGap, UseRelaxation, allowReverse);
		StartPhase(ProfileSection.Offset);
		EndPhase(ProfileSection.Offset);
		if (a.CandidateAngles.Count == 0) {
			a.CandidateAngles.Add(0.0);
		}
		Pending.Add(a);
	}

	/// <summary>
	/// Unlike QueueInitial, this adds no default angle and does not move the part; it becomes an
	/// obstacle where it already stands.
	/// </summary>
	public void AddFinished(PathShape a) {
		a.ShapeKind = PolygonKind.Part;
		a.Rebuild(scale, halfGap, UseRelaxation, allowReverse);
		Finished.Add(a);
	}

	public void SetActive(PathShape a) {
		a.ShapeKind = PolygonKind.Sheet;
		// The sheet is rebuilt with zero gap and with relaxation and reversal off, unlike parts,
		// which get halfGap.
		a.Rebuild(scale, 0.0, false, false);
		// ReversePoints is called only when the sheet's CurrentPoints winds counter-clockwise.
		if (PolygonGeometry.IsCounterClockwise(a.CurrentPoints)) {
			a.ReversePoints();
		}
		ActiveTrack = a;
	}

	public void ProcessNext() {
		if (Pending.Count == 0) {
			return;
		}
		// Filtering needs Pending and Finished as they stand on the first call, because it derives
		// minArea from both.
		if (!holesFiltered && UseRelaxation) {
			FilterSmallHoles();
			holesFiltered = true;
		}
		// Sorted once, by Priority descending then IsLinkedCopy ascending. Parts queued later are appended
		// unsorted.
		if (!sorted) {
			Pending = Pending.OrderByDescending((PathShape a) => a.Priority).ThenBy((PathShape a) => a.IsLinkedCopy).ToList();
			sorted = true;
		}
		PathShape current = Pending[0];
		if (current.CandidateAngles.Count == 0) {
			current.CandidateAngles.Add(0.0);
		}
		List<HandlePair> results = new List<HandlePair>();
		// Each angle rotates its own new PathShape built from current, so threads never rotate
		// current itself; results is a plain List and is filled under SyncRoot.
		if (UseParallel) {
			Parallel.ForEach(current.CandidateAngles, (double angle) => {
				PathShape candidate = new PathShape(current);
				candidate.RotatePoints(angle);
				LongVector position;
				if (TryPlace(candidate, out position)) {
					lock (SyncRoot)
					{
						results.Add(new HandlePair(candidate, position, angle));
					}
				}
			});
		} else {
			// Here current is rotated in place and restored after each angle, so every HandlePair
			// holds the same object and only the stored angle tells them apart.
			foreach (double t in current.CandidateAngles) {
				current.RotatePoints(t);
				if (TryPlace(current, out var position)) {
					results.Add(new HandlePair(current, position, t));
				}
				current.RestoreBasePoints();
			}
		}
		// Because candidates were discarded or current was restored, the winning angle in
		// best.weight is applied to current again before it is moved.
		HandlePair best = PickBest(results);
		if (best != null) {
			current.RotatePoints(best.weight);
			current.Rotation = best.weight;
			// PlacementOffset moves CurrentPoints[0] onto best.origin, e.g. origin (100,50) and CurrentPoints[0] (20,10) give
			// (80,40).
			current.PlacementOffset = best.origin - current.CurrentPoints[0];
			current.Move(ref current.PlacementOffset);
			Finished.Add(current);
		} else {
			Failed.Add(current);
		}
		// Removal happens on both outcomes, which is what lets RunAll terminate.
		Pending.RemoveAt(0);
	}

	public bool TryPlace(PathShape a, out LongVector d) {
		// d starts at the InitialPoint sentinel, so a false return from the inner check leaves d
		// at the sentinel.
		d = InitialPoint();
		StartPhase(ProfileSection.InnerFit);
		NfpBuilder inner = new NfpBuilder(ActiveTrack, a);
		inner.RunStep();
		EndPhase(ProfileSection.InnerFit);
		if (!inner.IsDone) {
			return false;
		}
		StartPhase(ProfileSection.OuterFit);
		List<LongVector[]> list = new List<LongVector[]>();
		foreach (PathShape t in Finished) {
			NfpBuilder outer = new NfpBuilder(t, a);
			outer.RunStep();
			// A failed build for a finished part only logs a warning, and that part contributes no
			// loops to the blocked set.
			if (!outer.IsDone) {
				lock (SyncRoot)
				{
					Warnings.Add(ResourceStrings.GetString(1582506182) + t.Label + ResourceStrings.GetString(1582503020) + a.Label);
				}
			} else {
				list.AddRange(outer.Loops);
			}
		}
		EndPhase(ProfileSection.OuterFit);
		StartPhase(ProfileSection.Union);
		List<LongVector[]> blocked = PolygonGeometry.UnionPolygons(list);
		EndPhase(ProfileSection.Union);
		StartPhase(ProfileSection.Difference);
		// Only the first polygon of inner.Loops bounds the free region.
		List<LongVector[]> free = PolygonGeometry.SubtractPolygons(inner.Loops[0], blocked);
		EndPhase(ProfileSection.Difference);
		// Every InitialPoint sentinel has XRef long.MaxValue or long.MinValue, e.g. TopLeft starts
		// at (MaxValue, MinValue), and the check below relies on this.
		d = SelectPosition(free);
		// An extreme XRef means no vertex was selected.
		if (d.XRef == long.MaxValue || d.XRef == long.MinValue) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each ProcessNext call removes exactly one pending part, so the loop runs once per queued
	/// part.
	/// </summary>
	public void RunAll() {
		while (Pending.Count > 0) {
			ProcessNext();
		}
	}

	/// <summary>
	/// minArea is the smallest Outline signed area over pending and finished parts. Pending parts with
	/// SmallestHoleArea below it drop Holes loops whose absolute area is not above minArea, then rerun Rebuild.
	/// </summary>
	private void FilterSmallHoles() {
		float minArea = float.MaxValue;
		foreach (PathShape item in Pending) {
			float area = GeometryUtil.SignedArea(item.Outline);
			if (area < minArea) {
				minArea = area;
			}
		}
		foreach (PathShape item in Finished) {
			float area = GeometryUtil.SignedArea(item.Outline);
			if (area < minArea) {
				minArea = area;
			}
		}
		foreach (PathShape item in Pending) {
			// Parts whose smallest hole is at least minArea keep all their holes and skip the
			// Rebuild.
			if (!(item.SmallestHoleArea < minArea)) {
				continue;
			}
			List<Vector2[]> list = new List<Vector2[]>();
			foreach (Vector2[] array in item.Holes) {
				// The absolute value makes the test independent of the hole's winding. With
				// minArea 50, holes of area 30 and 80 leave only the 80 one; a hole of exactly 50
				// is also dropped.
				if (Math.Abs(GeometryUtil.SignedArea(array)) > minArea) {
					list.Add(array);
				}
			}
			item.Holes = list;
			item.Rebuild(scale, halfGap, UseRelaxation, allowReverse);
		}
	}

	/// <summary>
	/// Corner modes take the extreme vertex of all free polygons, other axis on ties, e.g.
	/// BottomLeft: least XRef, then least Y. The sentinel lies beyond every real point, so the
	/// first vertex replaces it.
	/// </summary>
	private LongVector SelectPosition(List<LongVector[]> a) {
		LongVector point = default(LongVector);
		LongVector d = InitialPoint();
		if (nestOrigin != NestOrigin2.Center) {
			foreach (LongVector[] array in a) {
				for (int i = 0; i < array.Length; i++) {
					point = array[i];
					if (nestOrigin == NestOrigin2.BottomLeft || nestOrigin == NestOrigin2.None) {
						if (point.XRef < d.XRef) {
							d = point;
						} else if (point.XRef == d.XRef && point.Y < d.Y) {
							d = point;
						}
					} else if (nestOrigin == NestOrigin2.TopRight) {
						if (point.XRef > d.XRef) {
							d = point;
						} else if (point.XRef == d.XRef && point.Y > d.Y) {
							d = point;
						}
					} else if (nestOrigin == NestOrigin2.TopLeft) {
						if (point.Y > d.Y) {
							d = point;
						} else if (point.Y == d.Y && point.XRef < d.XRef) {
							d = point;
						}
					} else if (nestOrigin == NestOrigin2.BottomRight) {
						if (point.Y < d.Y) {
							d = point;
						} else if (point.Y == d.Y && point.XRef > d.XRef) {
							d = point;
						}
					}
				}
			}
		} else {
			// With nothing placed, GetCenter is used unless a counter-clockwise free polygon reports it
			// Outside.
			if (Finished.Count == 0) {
				LongVector center = ActiveTrack.GetCenter();
				PointLocation location = PointLocation.Unknown;
				bool useCenter = true;
				foreach (LongVector[] array2 in a) {
					bool counterClockwise = PolygonGeometry.IsCounterClockwise(array2);
					// Clockwise free polygons are reversed in place, which changes the arrays the
					// caller passed in; location is not reset between polygons.
					if (!counterClockwise) {
						PolygonGeometry.Reverse(array2);
					}
					PolygonGeometry.ClassifyPointInPolygon(ref location, array2, ref center);
					// counterClockwise is captured before reversal, so only a polygon that was
					// already counter-clockwise can veto the center.
					if (location == PointLocation.Outside && counterClockwise) {
						useCenter = false;
						break;
					}
				}
				if (useCenter) {
					d = ActiveTrack.GetCenter();
					return d;
				}
			}
			foreach (LongVector[] array3 in a) {
				for (int i = 0; i < array3.Length; i++) {
					// Afterwards the vertex nearest GetCenter by squared distance wins.
					if (d.XRef == long.MaxValue) {
						d = array3[i];
						continue;
					}
					// Both distances are measured against a fresh GetCenter call for every vertex.
					LongVector offset = d - ActiveTrack.GetCenter();
					long bestDistance = offset.LengthSquared();
					offset = array3[i] - ActiveTrack.GetCenter();
					if (offset.LengthSquared() < bestDistance) {
						d = array3[i];
					}
				}
			}
		}
		return d;
	}

	/// <summary>
	/// Replaces best only on a strict improvement, so ties keep the earlier candidate, and a single
	/// result is returned unchanged. Corner modes compare rightHandle or leftHandle, while Center
	/// compares each origin's squared distance to the sheet center.
	/// </summary>
	private HandlePair PickBest(List<HandlePair> a) {
		if (a == null || a.Count == 0) {
			return null;
		}
		HandlePair best = a[0];
		for (int i = 1; i < a.Count; i++) {
			if (nestOrigin == NestOrigin2.BottomLeft) {
				// BottomLeft prefers the least rightHandle XRef and then the least Y, mirroring
				// the vertex rule in SelectPosition.
				LongVector right = a[i].rightHandle;
				LongVector bestRight = best.rightHandle;
				if (right.XRef < bestRight.XRef || (right.XRef == bestRight.XRef && right.Y < bestRight.Y)) {
					best = a[i];
				}
			}
			else if (nestOrigin == NestOrigin2.TopRight) {
				LongVector left = a[i].leftHandle;
				LongVector bestLeft = best.leftHandle;
				if (left.XRef > bestLeft.XRef || (left.XRef == bestLeft.XRef && left.Y > bestLeft.Y)) {
					best = a[i];
				}
			}
			else if (nestOrigin == NestOrigin2.TopLeft) {
				LongVector left2 = a[i].leftHandle;
				LongVector bestLeft2 = best.leftHandle;
				if (left2.Y > bestLeft2.Y || (left2.Y == bestLeft2.Y && left2.XRef < bestLeft2.XRef)) {
					best = a[i];
				}
			}
			else if (nestOrigin == NestOrigin2.BottomRight) {
				LongVector right2 = a[i].rightHandle;
				LongVector bestRight2 = best.rightHandle;
				if (right2.Y < bestRight2.Y || (right2.Y == bestRight2.Y && right2.XRef > bestRight2.XRef)) {
					best = a[i];
				}
			}
			else if (nestOrigin == NestOrigin2.Center) {
				LongVector offset = best.origin - ActiveTrack.GetCenter();
				long bestDistance = offset.LengthSquared();
				offset = a[i].origin - ActiveTrack.GetCenter();
				if (offset.LengthSquared() < bestDistance) {
					best = a[i];
				}
			}
		}
		return best;
	}

	private LongVector InitialPoint() {
		// Each mode starts at the worst value on both of its axes, so any real vertex beats it.
		// TopRight starts at (MinValue, MinValue), while BottomLeft and Center start at (MaxValue,
		// MaxValue), which the Center branch of SelectPosition detects through XRef.
		LongVector result = new LongVector(long.MaxValue, long.MaxValue);
		if (nestOrigin == NestOrigin2.TopRight) {
			result = new LongVector(long.MinValue, long.MinValue);
		}
		if (nestOrigin == NestOrigin2.TopLeft) {
			result = new LongVector(long.MaxValue, long.MinValue);
		}
		if (nestOrigin == NestOrigin2.BottomRight) {
			result = new LongVector(long.MinValue, long.MaxValue);
		}
		if (nestOrigin == NestOrigin2.Center) {
			result = new LongVector(long.MaxValue, long.MaxValue);
		}
		return result;
	}

	/// <summary>
	/// Percent of placed area over the used strip: the X extent times num2, or the
	/// Y extent times num; Center uses num2 * num. Area 50, extent 10, num2 20
	/// gives 25.
	/// </summary>
	public float ComputeCoverage() {
		// Sheet width and height are divided by scale. They are read before the empty check, so
		// ActiveTrack must be set even when nothing is placed.
		float num = (float)ActiveTrack.GetSize().XRef / (float)scale;
		float num2 = (float)ActiveTrack.GetSize().Y / (float)scale;
		// With nothing placed, this returns 0 before any division.
		if (Finished.Count == 0) {
			return 0f;
		}
		Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
		Vector2 max = new Vector2(float.MinValue, float.MinValue);
		float num3 = 0f;
		foreach (PathShape shape in Finished) {
			foreach (Vector2[] item in shape.GetPlacedPolygons()) {
				// num3 adds the signed area of every polygon GetPlacedPolygons returns for each
				// finished part.
				num3 += GeometryUtil.SignedArea(item);
				foreach (Vector2 point in item) {
					min.X = Math.Min(point.X, min.X);
					min.Y = Math.Min(point.Y, min.Y);
					max.X = Math.Max(point.X, max.X);
					max.Y = Math.Max(point.Y, max.Y);
				}
			}
		}
		// This whole-sheet area stays the denominator only for Center, since every corner mode
		// overwrites it below.
		float num4 = num2 * num;
		if (nestOrigin == NestOrigin2.BottomLeft || nestOrigin == NestOrigin2.TopRight) {
			num4 = (max.X - min.X) * num2;
		}
		else if (nestOrigin == NestOrigin2.BottomRight || nestOrigin == NestOrigin2.TopLeft) {
			num4 = (max.Y - min.Y) * num;
		}
		return 100f * num3 / num4;
	}
} 
