/*
 * Finds where a support column hung from a model surface point can end, and also holds two small
 * setting types. PathPlanner.PlanSupportPath is the entry point. It first tries a short drop when
 * the point is near the height GetAngle() returns. Otherwise it fans candidate base points out
 * around and below the point and tests each one against the voxel grid with ProbeStep, then falls
 * back to a vertical prop. Every helper writes into one shared ProcessStateHandler (state,
 * primary, fallback, alternates), so a later call overwrites what an earlier one set. OptionFlags
 * is a bag of booleans, and EnumSetting reads and writes an enum-typed property from text.
 */
using FCore.objects;
using LibSlicer;
using LibSlicer.clipper;
using LibSlicer.model;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

internal sealed class OptionFlags : ObjectBase
{
	public bool Enabled;

	public bool Inverted;

	public bool Repeatable;

	public bool Visible;

	public bool Initialized;

	public bool Cached;

	/// <summary>
	/// Initialized becomes true only here; the parameterless constructor leaves it false, so the
	/// flag shows which constructor built the object.
	/// </summary>
	public OptionFlags(bool enabled, bool visible, bool repeatable = false, bool reserved = true, bool inverted = false, bool cached = true)
	{
		Enabled = enabled;
		Inverted = inverted;
		Repeatable = repeatable;
		Visible = visible;
		Cached = cached;
		Initialized = true;
	}

	public OptionFlags()
	{
		Enabled = true;
		Repeatable = false;
		Visible = false;
		Initialized = false;
		Inverted = false;
	}
}
internal sealed class PathPlanner
{
	/// <summary>
	/// Returns a handler whose state says how the support ends. primary is the landing point,
	/// fallback is the bend point, and alternates holds extra feet. A model landing
	/// (still_strong_supporter) is preferred over a short drop (good_downward_support); both need
	/// profile.InternalSupports.
	/// </summary>
	public static ProcessStateHandler PlanSupportPath(ref Vector33 point, ref Vector33 normal, ObjectGroup group, VoxelSdfGrid grid, FCore.pelleria.SupportProfile profile, float offset, float radius, float innerRadius)
	{
		ProcessStateHandler handler = new ProcessStateHandler();
		handler.fallback = GeometryHelpers.Integrate(ref normal, ref point, offset, false, 0f);
		if (TryBuildPlateSupport(handler, ref point, group, grid, profile, offset, innerRadius))
		{
			return handler;
		}
		// With offset 4, candidates sit at distances 4, 6 and 8 along the fallback axis. Each is
		// pushed sideways by tan 40° times that distance, about 3.4, 5.0 and 6.7.
		float maxAngle = 40f;
		float angleStep = 20f;
		float step = offset / 2f;
		float slope = MathUtil.TanDegrees(maxAngle);
		// The reference vector only has to be non-parallel to the normal, so the two cross
		// products below give two unit axes perpendicular to it.
		Vector33 reference = new Vector33(normal.X * 3f, normal.Y * -3f, normal.Z * -1f);
		if (normal.X == 0f || normal.Y == 0f)
		{
			reference = new Vector33(1f, 1f, 1f);
		}
		Vector33.CrossOf(ref normal, ref reference, out Vector33 axisU);
		Vector33.CrossOf(ref normal, ref axisU, out Vector33 axisV);
		axisU.MakeUnitLength();
		axisV.MakeUnitLength();
		List<Vector33> directions = new List<Vector33>();
		// Samples 18 directions at 20° steps around the normal and keeps only those not pointing
		// upward (Z at most 0.01).
		for (float angle = 0f; angle < 360f; angle += angleStep)
		{
			Vector33 sample = MathUtil.CosDeg(angle) * axisU + MathUtil.SinDegrees(angle) * axisV;
			if (!(sample.Z > 0.01f))
			{
				directions.Add(sample);
			}
		}
		// Directions are ordered by z, lowest first, and Zero is tried ahead of all
		// of them.
		directions = (from v in directions
			orderby v.Z
			select v).ToList();
		directions.Insert(0, Vector33.Zero);
		Vector33 candidate = handler.fallback;
		Vector33 offsetVector = handler.fallback - point;
		Vector33 axis = offsetVector.Normalized();
		bool done = false;
		Vector33? lowPoint = null;
		Vector33? lowBase = null;
		Vector33? modelPoint = null;
		Vector33? modelBase = null;
		foreach (Vector33 direction in directions)
		{
			if (done)
			{
				break;
			}
			// The bound offset * 2.1 lets the 2·offset step in despite float error. A zero or
			// negative offset would make this loop run without end or not at all.
			for (float distance = offset; distance < offset * 2.1f; distance += step)
			{
				candidate = point + distance * axis + slope * distance * direction;
				// ProbeStep overwrites handler.primary and state on every call, so the first
				// landing of each kind is copied out here and restored after the loop.
				PathStatus status = ProbeStep(handler, ref point, ref candidate, grid, profile, radius, innerRadius);
				if (status == PathStatus.downward_support_safe)
				{
					done = true;
					break;
				}
				if (status == PathStatus.cant_move_up_support_bottom_the_closest_split || status == PathStatus.force_support_to_model)
				{
					continue;
				}
				if (status == PathStatus.still_strong_supporter)
				{
					if (!modelPoint.HasValue)
					{
						modelPoint = handler.primary;
						modelBase = candidate;
					}
				}
				else if (status == PathStatus.good_downward_support && !lowPoint.HasValue)
				{
					lowPoint = handler.primary;
					lowBase = candidate;
				}
			}
		}
		// handler.state holds the last probe's result, so this is true only when the loop stopped
		// on a safe drop.
		if (handler.state == PathStatus.downward_support_safe)
		{
			return handler;
		}
		if (modelPoint.HasValue && modelBase.HasValue && profile.InternalSupports)
		{
			handler.primary = modelPoint.Value;
			handler.fallback = modelBase.Value;
			handler.state = PathStatus.still_strong_supporter;
			PlaceInternalFeet(handler, ref handler.primary, ref handler.fallback, grid, group, profile, radius, innerRadius);
			return handler;
		}
		if (lowPoint.HasValue && lowBase.HasValue && profile.InternalSupports)
		{
			handler.primary = lowPoint.Value;
			handler.fallback = lowBase.Value;
			handler.state = PathStatus.good_downward_support;
			TryLowerBorderSupport(handler, group, ref point, ref normal, grid, profile, innerRadius);
			return handler;
		}
		// Reached when no saved landing qualifies; TryLowerBorderSupport sets the final state
		// itself.
		TryLowerBorderSupport(handler, group, ref point, ref normal, grid, profile, innerRadius);
		return handler;
	}

	/// <summary>
	/// Tests a segment from start to end, and then a drop from end to z = 0, in three stages. First
	/// the far part of the segment is checked with the full radius. Then the part near start is
	/// checked with half the inner radius. Last comes the vertical drop from end. The first stage
	/// to fail decides the status, and handler is updated only by the drop stage.
	/// </summary>
	public static PathStatus ProbeStep(ProcessStateHandler handler, ref Vector33 start, ref Vector33 end, VoxelSdfGrid grid, FCore.pelleria.SupportProfile profile, float radius, float innerRadius)
	{
		Vector33 delta = end - start;
		Vector33 direction = delta.Normalized();
		float clearance = radius * 2f;
		delta = end - start;
		float length = delta.Length();
		// For short segments the skipped part near start shrinks to 90% of the length, so a probe
		// segment of some length is still tested.
		if (clearance > length)
		{
			clearance = length * 0.9f;
		}
		Vector33 probeStart = start + direction * clearance;
		if (grid.IntersectSegment(ref probeStart, ref end, radius, null))
		{
			return PathStatus.cant_move_up_support_bottom_the_closest_split;
		}
		float reach = 6f * innerRadius;
		if (reach > length)
		{
			reach = length * 0.9f;
		}
		Vector33 nearStart = start + direction * innerRadius;
		Vector33 nearEnd = start + direction * reach;
		if (grid.IntersectSegment(ref nearStart, ref nearEnd, 0.5f * innerRadius, null))
		{
			return PathStatus.cant_move_up_support_bottom_the_closest_split;
		}
		List<Vector4> hits = new List<Vector4>();
		Vector33 floor = new Vector33(end.Xy(), 0f);
		// A clear drop 1.5 radii wide means the column can reach the floor straight down.
		if (!grid.IntersectSegment(ref end, ref floor, radius * 1.5f, hits))
		{
			handler.fallback = end;
			handler.state = PathStatus.downward_support_safe;
			handler.primary = floor;
			return PathStatus.downward_support_safe;
		}
		hits.Clear();
		// Hits are collected again with zero radius, because only the exact surface points are
		// wanted for choosing the landing.
		grid.IntersectSegment(ref end, ref floor, 0f, hits);
		// The landing is the highest hit still below end; if none qualifies it stays
		// Zero.
		Vector33 landing = Vector33.Zero;
		foreach (Vector4 hit in hits)
		{
			if (hit.Z < end.Z && hit.Z > landing.Z)
			{
				landing = hit.Xyz();
			}
		}
		delta = landing - end;
		// Example: with end.Z 10, a hit at Z 7 and a lower border of 5, the drop is 3, so this is
		// a short drop onto the model.
		if (delta.Length() < profile.InternalSupportsLowerBorder)
		{
			handler.state = PathStatus.good_downward_support;
			handler.primary = landing;
			return PathStatus.good_downward_support;
		}
		// A longer drop onto a real hit lands on the model. Landing still at Zero means no hit
		// above z = 0 was found, and the support is forced onto the model.
		if (landing.Z > 0f)
		{
			handler.state = PathStatus.still_strong_supporter;
			handler.primary = landing;
			return PathStatus.still_strong_supporter;
		}
		handler.state = PathStatus.force_support_to_model;
		return PathStatus.force_support_to_model;
	}

	/// <summary>
	/// Applies when the point is less than 1.5·offset above GetAngle(). The landing is placed at
	/// that height unless a vertical ray, starting one inner radius below the point, hits the grid
	/// first. It always returns true in that case.
	/// </summary>
	private static bool TryBuildPlateSupport(ProcessStateHandler handler, ref Vector33 point, ObjectGroup group, VoxelSdfGrid grid, FCore.pelleria.SupportProfile profile, float offset, float innerRadius)
	{
		if (point.Z - group.GetAngle() < offset * 1.5f)
		{
			handler.state = PathStatus.good_downward_support;
			Vector33 below = point - new Vector33(0f, 0f, innerRadius);
			Vector33 floor = new Vector33(below.Xy(), 0f);
			handler.primary = new Vector33(point.X, point.Y, group.GetAngle());
			List<Vector4> hits = new List<Vector4>();
			if (grid.IntersectSegment(ref below, ref floor, 0f, hits) && hits.Count > 0)
			{
				// This takes hits[0] in the order the grid returned them, without sorting by
				// distance.
				handler.primary = hits[0].Xyz();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Drops a vertical prop from just off the surface to the nearest hit below it. It returns true
	/// only when that prop is clear, internal supports are on and IsRayAllowed accepts the ray.
	/// </summary>
	private static bool TryLowerBorderSupport(ProcessStateHandler handler, ObjectGroup group, ref Vector33 point, ref Vector33 normal, VoxelSdfGrid grid, FCore.pelleria.SupportProfile profile, float innerRadius)
	{
		bool result = false;
		if (!profile.InternalSupportsLowerBorderProps)
		{
			handler.state = PathStatus.cant_move_up_support_bottom_the_closest_split;
			return false;
		}
		List<Vector4> hits = new List<Vector4>();
		Vector33 anchor = point + normal * 0.1f;
		Vector33 floor = new Vector33(anchor.X, anchor.Y, 0f);
		grid.IntersectSegment(ref anchor, ref floor, 0f, hits);
		if (hits.Count > 0)
		{
			hits = (from h in hits
				orderby (h.Xyz() - anchor).LengthSquared()
				select h).ToList();
			bool blocked = false;
			// 1.2·innerRadius/2 gives a clearance of 0.6·innerRadius around the prop.
			float clearance = 1.2f * innerRadius / 2f;
			Vector33 segmentStart = anchor + new Vector33(0f, 0f, -innerRadius);
			Vector33 segmentEnd = hits[0].Xyz() + new Vector33(0f, 0f, innerRadius);
			// The body check trims one inner radius off each end. It runs only when the gap
			// exceeds about two inner radii, since otherwise the trimmed segment would be empty or
			// reversed.
			if (anchor.Z - hits[0].Z > 2.01f * innerRadius)
			{
				blocked = grid.IntersectSegment(ref segmentStart, ref segmentEnd, clearance, null);
			}
			if (!blocked && profile.InternalSupports)
			{
				handler.primary = hits[0].Xyz();
				handler.state = PathStatus.good_downward_support;
				result = true;
				// This returns early so that no_support_to_structure is not replaced by the
				// force_support_to_model set below.
				if (!IsRayAllowed(new InverseRay(anchor, floor - anchor), group))
				{
					handler.state = PathStatus.no_support_to_structure;
					return false;
				}
			}
			else
			{
				handler.state = PathStatus.cant_move_up_support_bottom_the_closest_split;
			}
		}
		// Any other false result ends as force_support_to_model, replacing whichever state was set
		// above.
		if (!result)
		{
			handler.state = PathStatus.force_support_to_model;
		}
		return result;
	}

	/// <summary>
	/// point is handler.primary passed by ref, so raising point.Z moves the stored landing itself.
	/// target is the bend point, and the found feet go to handler.alternates. When feet are found
	/// the state is left as it was.
	/// </summary>
	private static void PlaceInternalFeet(ProcessStateHandler handler, ref Vector33 point, ref Vector33 target, VoxelSdfGrid grid, ObjectGroup group, FCore.pelleria.SupportProfile profile, float radius, float innerRadius)
	{
		Vector33 surface = grid.NearestSurfacePoint(ref point);
		Vector33 start = point;
		float lift = radius * 3f;
		float reach = 2f * radius;
		// Example with radius 1: the lift starts at 3. A surface vector with XY length 2 and Z 1
		// raises it to 4. A gap of 2 to the target then caps it at 2.
		float slopeLift = reach * surface.Xy().Length() / surface.Z;
		if (slopeLift > lift)
		{
			lift = slopeLift;
		}
		float gap = Math.Max(target.Z - point.Z, radius * 2f);
		if (gap < lift)
		{
			lift = gap;
		}
		point.Z += lift;
		float spread = radius * 3f;
		int feetCount = profile.InternalSupportFeetCount;
		// The raised point must still connect to the target without touching the grid, or the feet
		// are abandoned.
		if (grid.IntersectSegment(ref target, ref point, radius, null))
		{
			handler.state = PathStatus.force_support_to_model;
			return;
		}
		List<Vector33> targets = new List<Vector33>();
		// All candidate feet lie one unit below the unraised point. The first candidate points
		// against the surface vector's XY, and the others sit at ±3 radii on X and Y. With one
		// foot, straight down is tried early; with more, it is tried last. A feetCount of zero or
		// less gives no candidates.
		if (feetCount == 1)
		{
			if (!Vector33.HasNaNOrInfinity(ref surface))
			{
				targets.Add(start + new Vector33(-2f * surface.Xy(), -1f));
			}
			targets.Add(start + new Vector33(0f, 0f, -1f));
			targets.Add(start + new Vector33(0f, spread, -1f));
			targets.Add(start + new Vector33(0f, 0f - spread, -1f));
			targets.Add(start + new Vector33(spread, 0f, -1f));
			targets.Add(start + new Vector33(0f - spread, 0f, -1f));
		}
		else if (feetCount > 1)
		{
			if (!Vector33.HasNaNOrInfinity(ref surface))
			{
				targets.Add(start + new Vector33(-2f * surface.Xy(), -1f));
			}
			targets.Add(start + new Vector33(0f, spread, -1f));
			targets.Add(start + new Vector33(0f, 0f - spread, -1f));
			targets.Add(start + new Vector33(spread, 0f, -1f));
			targets.Add(start + new Vector33(0f - spread, 0f, -1f));
			targets.Add(start + new Vector33(0f, 0f, -1f));
		}
		List<Vector33> feet = new List<Vector33>();
		List<Vector4> hits = new List<Vector4>();
		Vector33 probe = Vector33.Zero;
		Vector33 origin = point;
		int blockedCount = 0;
		foreach (Vector33 candidate in targets)
		{
			hits.Clear();
			probe = candidate;
			if (!grid.IntersectSegment(ref point, ref probe, 0f, hits) || hits.Count == 0)
			{
				continue;
			}
			hits = (from h in hits
				orderby (h.Xyz() - origin).LengthSquared()
				select h).ToList();
			Vector33 hit = hits[0].Xyz();
			// A hit more than 1.2 times the candidate's distance from the raised point is
			// rejected.
			if ((hit - origin).Length() / (candidate - origin).Length() > 1.2f)
			{
				continue;
			}
			Vector33 toHit = hit - point;
			// Feet farther than two inner radii also need the span between them, trimmed by one
			// inner radius at each end, to be clear at half the inner radius.
			if (toHit.Length() > 2f * innerRadius)
			{
				Vector33 direction = hit - point;
				direction.MakeUnitLength();
				Vector33 segmentStart = point + direction * innerRadius;
				Vector33 segmentEnd = hit - direction * innerRadius;
				if (grid.IntersectSegment(ref segmentStart, ref segmentEnd, 0.5f * innerRadius, null))
				{
					continue;
				}
			}
			if (!IsRayAllowed(new InverseRay(origin, candidate - origin), group))
			{
				blockedCount++;
				continue;
			}
			feet.Add(hit);
			if (feet.Count == feetCount)
			{
				break;
			}
		}
		handler.alternates = (from f in feet
			orderby (f - origin).LengthSquared()
			select f).ToList();
		// With no feet, the state is no_support_to_structure if any candidate was refused only by
		// IsRayAllowed; otherwise it is force_support_to_model.
		if (handler.alternates.Count == 0)
		{
			if (blockedCount > 0)
			{
				handler.state = PathStatus.no_support_to_structure;
			}
			else
			{
				handler.state = PathStatus.force_support_to_model;
			}
		}
	}

	/// <summary>
	/// Returns true when the group has no support settings or they are empty. Otherwise it casts
	/// the ray against the group's first mesh and asks the settings whether the triangle with the
	/// lowest GetTolerance() may be chosen. A missing mesh or no hit returns false.
	/// </summary>
	private static bool IsRayAllowed(InverseRay ray, ObjectGroup group)
	{
		SupportSurface surface = group.PartSupports.GetSupportSettings();
		if (surface == null || !surface.HasElements())
		{
			return true;
		}
		MeshModel mesh = group.GetAllMeshes().FirstOrDefault();
		if (mesh == null)
		{
			return false;
		}
		List<MeshTriangle> triangles = group.GetTriangulation().CastRay(ray, mesh);
		if (triangles.Count > 0)
		{
			MeshTriangle nearest = (from tri in triangles
				orderby tri.GetTolerance()
				select tri).First();
			return surface.CanSelectElement(nearest.HitTriangleIndex);
		}
		return false;
	}
}
internal sealed class EnumSetting : PropertyEditorBase
{
	private Type enumType;

	private bool isFlags;

	public Type EnumType
	{
		get
		{
			return enumType;
		}
		set
		{
			enumType = value;
		}
	}

	public bool IsFlags
	{
		get
		{
			return isFlags;
		}
		set
		{
			isFlags = value;
		}
	}

	public EnumSetting(string name, string description, Type type, bool flags = false)
		: base(name, description)
	{
		EnumType = type;
		IsFlags = flags;
	}

	/// <summary>
	/// Enum.Parse accepts a member name, a comma-separated list of names or a numeric string. It is
	/// case-sensitive, and a number outside the defined members still parses.
	/// </summary>
	public override bool ParseValue(object target, System.Reflection.PropertyInfo property, string text)
	{
		object value = null;
		// On failure the property is left unchanged and false is returned.
		// Enum.TryParse(Type, ...) is not in .NET Framework 4.8; Parse throws where it returns false.
		try { value = Enum.Parse(EnumType, text); } catch (Exception e) when (e is ArgumentException || e is OverflowException) { value = null; }
		if (value == null)
		{
			AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032524757), DisplayName, text));
			return false;
		}
		property.SetValue(target, value);
		return true;
	}

	/// <summary>
	/// The text lists every name of EnumType in Enum.GetValues order, not the property's current
	/// value. StringUtil.TrimEndChars is applied with 1 before the closing string is added.
	/// </summary>
	public override string FormatValue(object target, System.Reflection.PropertyInfo property)
	{
		if (property.GetValue(target) == null)
		{
			return EncodedStringTable.LookupString(-2032524322);
		}
		string text = DisplayName + EncodedStringTable.LookupString(-2032524703);
		foreach (object value in Enum.GetValues(EnumType))
		{
			text = text + value.ToString() + EncodedStringTable.LookupString(-2032524678);
		}
		text = StringUtil.TrimEndChars(text, 1) + EncodedStringTable.LookupString(-2032504274);
		return text;
	}
}
