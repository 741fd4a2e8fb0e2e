/*
 * Groups several independent types: a holder for one numeric setting with its bounds, alarm limits
 * and display text; a timed stage that computes vertex arrays per render context and replays them
 * from a cache keyed by context id; a list of point pairs that can measure and bridge the nearest
 * endpoints of another list; a struct that lays out the corner rings of one grid cell; and a
 * canvas that draws a fixed figure. The timed stage only replays vertices for a context after
 * ApplyTo has stored them for that context's Id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using FCore.objects;

/// <summary>
/// Plain mutable field bag with no checks, so nothing keeps minvalue, maxvalue, the alarm limits,
/// stepvalue or currentvalue consistent with one another.
/// </summary>
internal sealed class ValueDescriptor2 {
	private string typeName;
	private double currentValue;
	private double defaultValue;
	private double maxValue;
	private double minValue;
	private double maxAlarmValue;
	private double minAlarmValue;
	private double stepValue;
	private int decimals;
	private string tooltipText;
	private string displayName;
	private string unitName;
	private bool isVisible;
	private bool isEnabled;

	public string TypeName { get => typeName; set => typeName = value; }
	public double currentvalue { get => currentValue; set => currentValue = value; }
	public double defaultvalue { get => defaultValue; set => defaultValue = value; }
	public double maxvalue { get => maxValue; set => maxValue = value; }
	public double minvalue { get => minValue; set => minValue = value; }
	public double maxalarmvalue { get => maxAlarmValue; set => maxAlarmValue = value; }
	public double minalarmvalue { get => minAlarmValue; set => minAlarmValue = value; }
	public double stepvalue { get => stepValue; set => stepValue = value; }
	public int @decimal { get => decimals; set => decimals = value; }
	public string tooltip { get => tooltipText; set => tooltipText = value; }
	public string showname { get => displayName; set => displayName = value; }
	public string Unit { get => unitName; set => unitName = value; }
	public bool visible { get => isVisible; set => isVisible = value; }
	public bool enable { get => isEnabled; set => isEnabled = value; }
}
internal sealed class TimedSurfaceRenderer : ElapsedTracker {
	private float offset;
	private bool useOption;
	private float defaultOffset;
	/// <summary>
	/// Keyed by RenderContext.Id; ApplyTo fills one entry per context and LoadFrom reads it back.
	/// </summary>
	Dictionary<Guid, Vector3[]> cache = new Dictionary<Guid, Vector3[]>();

	public TimedSurfaceRenderer(float offsetValue, bool option, float defaultValue) : base(ResourceStrings.GetString(1582509769)) {
		offset = offsetValue;
		useOption = option;
		defaultOffset = defaultValue;
	}
	public override void LoadFrom(RenderContext context) {
		// A zero or negative offset turns off both replay and calculation.
		if (offset <= 0) {
			return;
		}
		System.Diagnostics.Stopwatch timer = BeginTiming();
		// A context whose Id was never passed through ApplyTo is left unchanged.
		if (cache.ContainsKey(context.Id)) {
			context.ApplyPoints(cache[context.Id]);
		}
		timer.Stop();
	}
	public override void ApplyTo(RenderContext context) {
		if (offset <= 0) {
			return;
		}
		System.Diagnostics.Stopwatch timer = BeginTiming();
		// The offset, option flag and default offset are handed to the context unchanged, and the
		// returned vertices are kept for later replay.
		Vector3[] vertices = context.ResolveCollisions(offset, useOption, defaultOffset);
		// Dictionary.Add throws if the Id is already present, so each context may go through
		// ApplyTo at most once per instance.
		cache.Add(context.Id, vertices);
		timer.Stop();
	}
}
internal sealed class PathSet {

	public List<PointPair> Points = new();

	/// <summary>
	/// Compares the two endpoints of every pair in other against both endpoints of every pair here,
	/// four distances per combination. Example: pair (0,0,0)-(1,0,0) against other pair
	/// (3,0,0)-(5,0,0) gives 3, 2, 5 and 4, so 2 is returned. If either list is empty the result
	/// stays float.MaxValue.
	/// </summary>
	public float FindMinimumDistance(PathSet other) {
		float minDistance = float.MaxValue;
		foreach (PointPair otherSegment in other.Points) {
			foreach (PointPair segment in Points) {
				Vector3 delta = (otherSegment.From - segment.From);
				float distance = delta.Length();
				if (distance < minDistance) {
					minDistance = distance;
				}
				delta = (otherSegment.From - segment.To);
				distance = delta.Length();
				if (distance < minDistance) {
					minDistance = distance;
				}
				delta = (otherSegment.To - segment.From);
				distance = delta.Length();
				if (distance < minDistance) {
					minDistance = distance;
				}
				delta = (otherSegment.To - segment.To);
				distance = delta.Length();
				if (distance < minDistance) {
					minDistance = distance;
				}
			}
		}
		return minDistance;
	}
	/// <summary>
	/// Runs the same four-way endpoint search but remembers the closest endpoints. It then adds a
	/// bridging pair from other's endpoint to this list's endpoint and appends all of other's
	/// pairs. The strict less-than keeps the first of several equal distances. With an empty list
	/// on either side the bridge runs from Zero2 to Zero2.
	/// </summary>
	public void MergeClosestPair(PathSet other) {
		float minDistance = float.MaxValue;
		Vector3 start = Vector3.Zero2;
		Vector3 end = Vector3.Zero2;
		foreach (PointPair otherSegment in other.Points) {
			foreach (PointPair segment in Points) {
				Vector3 delta = (otherSegment.From - segment.From);
				float distance = delta.Length();
				if (distance < minDistance) {
					minDistance = distance;
					start = otherSegment.From;
					end = segment.From;
				}
				delta = (otherSegment.From - segment.To);
				distance = delta.Length();
				if (distance < minDistance) {
					minDistance = distance;
					start = otherSegment.From;
					end = segment.To;
				}
				delta = (otherSegment.To - segment.From);
				distance = delta.Length();
				if (distance < minDistance) {
					minDistance = distance;
					start = otherSegment.To;
					end = segment.From;
				}
				delta = (otherSegment.To - segment.To);
				distance = delta.Length();
				if (distance < minDistance) {
					minDistance = distance;
					start = otherSegment.To;
					end = segment.To;
				}
			}
		}
		Points.Add(new PointPair(start, end));
		Points.AddRange(other.Points);
	}
}
internal struct BoxVertices {
	public Vector3 FrontCorner1;
	public Vector3 FrontCorner2;
	public Vector3 FrontCorner3;
	public Vector3 FrontCorner4;
	public Vector3 MidCorner1;
	public Vector3 MidCorner2;
	public Vector3 MidCorner3;
	public Vector3 MidCorner4;
	public Vector3 GapCorner1;
	public Vector3 GapCorner2;
	public Vector3 GapCorner3;
	public Vector3 GapCorner4;
	public Vector3 BackCorner1;
	public Vector3 BackCorner2;
	public Vector3 BackCorner3;
	public Vector3 BackCorner4;

	int index;
	/// <summary>
	/// Set to 12 for most cells and to 16 on layer 0, where the front and back rings are also
	/// filled.
	/// </summary>
	public int cornerCount;
	public int Depth;

	public BoxVertices() {
		FrontCorner1 = Vector3.Zero2;
		FrontCorner2 = Vector3.Zero2;
		FrontCorner3 = Vector3.Zero2;
		FrontCorner4 = Vector3.Zero2;
		MidCorner1 = Vector3.Zero2;
		MidCorner2 = Vector3.Zero2;
		MidCorner3 = Vector3.Zero2;
		MidCorner4 = Vector3.Zero2;
		GapCorner1 = Vector3.Zero2;
		GapCorner2 = Vector3.Zero2;
		GapCorner3 = Vector3.Zero2;
		GapCorner4 = Vector3.Zero2;
		BackCorner1 = Vector3.Zero2;
		BackCorner2 = Vector3.Zero2;
		BackCorner3 = Vector3.Zero2;
		BackCorner4 = Vector3.Zero2;
		index = -1;
		cornerCount = 12;
		Depth = 0;

		index = -1;

	}
	/// <summary>
	/// The square footprint is centred on origin plus pitch times column and row. Example: origin X
	/// 0, pitch 10, column 2 and size 4 give halfSize 2, minX 18 and maxX 22.
	/// </summary>
	public void SetGeometry(int cellIndex, int depth, int column, int row, int layer, float pitch, float layerHeight, float size, float gapSize, float baseExpand, float topExpand, ref Vector3 origin) {
		index = cellIndex;
		Depth = depth;
		cornerCount = 12;
		float minX;
		float minY;
		float maxX;
		float maxY;

		float halfSize = size / 2;
		minX = origin.X + pitch * column - halfSize;
		maxX = minX + size;
		minY = origin.Y + pitch * row - halfSize;
		maxY = minY + size;

		float z, baseHalf, topHalf, lowerZ, upperZ;

		z = origin.Z + layerHeight * layer;
		// Lower and upper rings sit size plus gapSize below and above the layer height z.
		lowerZ = z - size - gapSize;
		upperZ = z + size + gapSize;

		baseHalf = baseExpand / 2;
		topHalf = topExpand / 2;

		// On layer 0 the front ring lies at absolute Z 0 and is widened by half of baseExpand. The
		// back ring lies at z and is widened by half of topExpand.
		if (layer == 0) {
			cornerCount = 16;
			FrontCorner1 = new Vector3(minX - baseHalf, minY - baseHalf, 0);
			FrontCorner2 = new Vector3(maxX + baseHalf, minY - baseHalf, 0);
			FrontCorner3 = new Vector3(maxX + baseHalf, maxY + baseHalf, 0);
			FrontCorner4 = new Vector3(minX - baseHalf, maxY + baseHalf, 0);

			BackCorner1 = new Vector3(minX - topHalf, minY - topHalf, z);
			BackCorner2 = new Vector3(maxX + topHalf, minY - topHalf, z);
			BackCorner3 = new Vector3(maxX + topHalf, maxY + topHalf, z);
			BackCorner4 = new Vector3(minX - topHalf, maxY + topHalf, z);
		} else {
			// On other layers the front ring uses the cell footprint at lowerZ; cornerCount stays
			// 12 and the back corners are not rewritten.
			FrontCorner1 = new Vector3(minX, minY, lowerZ);
			FrontCorner2 = new Vector3(maxX, minY, lowerZ);
			FrontCorner3 = new Vector3(maxX, maxY, lowerZ);
			FrontCorner4 = new Vector3(minX, maxY, lowerZ);
		}
		// The mid ring at z and the gap ring at upperZ are filled on every layer.
		MidCorner1 = new Vector3(minX, minY, z);
		MidCorner2 = new Vector3(maxX, minY, z);
		MidCorner3 = new Vector3(maxX, maxY, z);
		MidCorner4 = new Vector3(minX, maxY, z);

		GapCorner1 = new Vector3(minX, minY, upperZ);
		GapCorner2 = new Vector3(maxX, minY, upperZ);
		GapCorner3 = new Vector3(maxX, maxY, upperZ);
		GapCorner4 = new Vector3(minX, maxY, upperZ);
	}
}
internal sealed class SampleCanvas : CanvasBase {
	/// <summary>
	/// Uses the theme accent colour to draw three strokes of width 3, then two dots centred at
	/// (0.3, 0.3): an outer one with radius 0.55 and an inner one with radius 0.25 in transparent
	/// colour.
	/// </summary>
	protected override void DrawCanvas() {
		SkiaSharp.SKColor color = ThemeConfig.GetAccentColor();
		DrawLine(0.4f, 0.4f, 0.9f, 0.9f, color, 3f);
		DrawLine(0.6f, 0.6f, 0.4f, 0.8f, color, 3f);
		DrawLine(0.8f, 0.8f, 0.65f, 0.95f, color, 3f);

		DrawDot(new SkiaSharp.SKPoint(0.3f, 0.3f), 0.55f, color, false);
		DrawDot(new SkiaSharp.SKPoint(0.3f, 0.3f), 0.25f, SkiaSharp.SKColors.Transparent, false);
	}

}
