/*
 * Holds rotation, translation and alignment values exposed as attributed properties. It also holds
 * a layer handler that merges contours group by group with union and, in one mode, cuts one set of
 * contours out of another. The other types are a list item keeping a key and display name, a
 * canvas drawing three triangles around one shared edge, and a binding that pushes one of two
 * settings objects to an item. In the handler, HandleAction picks a branch from Mode, splits
 * contours by supportFlag and holeFlag, and hands each part to Shrink_Grow_All, which edits the
 * list it gets in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FClipper2;
using SkiaSharp;

/// <summary>
/// Translation and rotation settings
/// </summary>
internal sealed partial class TransformSettings : PartBase {

	/// <summary>
	/// The attributes give degrees for the rotation fields and millimetres for the translation
	/// fields; the properties below read and write them with no checks.
	/// </summary>
	private float rotationX;
	private float rotationY;
	private float rotationZ;
	private float translationX;
	private float translationY;
	private float translationZ;
	private bool isRotation;
	private bool isAbsoluteTranslation;
	private FCore.pelleria.BoundingBoxSideLocation absoluteTranslationOrigin;
	private bool rotateAroundCommonCenter;
	private bool automaticAlignToPixelGrid;

	/// <summary>
	/// The setter stores any float as is; the -360 to 360 range and 0.1 step appear only in the
	/// attribute, so code that sets the property directly can go past them.
	/// </summary>
	[FloatSetting("Rx", null, -360, 360, 0.1f, "deg")]
	public float RotationX {
		get { return this.rotationX; }
		set { this.rotationX = value; }
	}

	[FloatSetting("Ry", null, -360, 360, 0.1f, "deg")]
	public float RotationY {
		get { return this.rotationY; }
		set { this.rotationY = value; }
	}

	[FloatSetting("Rz", null, -360, 360, 0.1f, "deg")]
	public float RotationZ {
		get { return this.rotationZ; }
		set { this.rotationZ = value; }
	}

	[FloatSetting("Tx", null, -10000, 10000, 0.1f, "mm")]
	public float TranslationX {
		get { return this.translationX; }
		set { this.translationX = value; }
	}

	[FloatSetting("Ty", null, -10000, 10000, 0.1f, "mm")]
	public float TranslationY {
		get { return this.translationY; }
		set { this.translationY = value; }
	}

	[FloatSetting("Tz", null, -10000, 10000, 0.1f, "mm")]
	public float TranslationZ {
		get { return this.translationZ; }
		set { this.translationZ = value; }
	}

	/// <summary>
	/// These boolean flags carry a PartOnly attribute rather than a range, and their accessors have
	/// no side effects.
	/// </summary>
	[PartOnly("IsRotation", null)]
	public bool IsRotation {
		get { return this.isRotation; }
		set { this.isRotation = value; }
	}

	[PartOnly("IsAbsoluteTranslation", null)]
	public bool IsAbsoluteTranslation {
		get { return this.isAbsoluteTranslation; }
		set { this.isAbsoluteTranslation = value; }
	}

	/// <summary>
	/// The Choice attribute is given the enum type itself; until set, the field holds the enum's
	/// zero value.
	/// </summary>
	[Choice("AbsoluteTranslationOrigin", null, typeof(FCore.pelleria.BoundingBoxSideLocation), false)]
	public FCore.pelleria.BoundingBoxSideLocation AbsoluteTranslationOrigin {
		get { return this.absoluteTranslationOrigin; }
		set { this.absoluteTranslationOrigin = value; }
	}

	[PartOnly("RotateAroundCommonCenter", null)]
	public bool RotateAroundCommonCenter {
		get { return this.rotateAroundCommonCenter; }
		set { this.rotateAroundCommonCenter = value; }
	}

	[PartOnly("AutomaticAlignToPixelGrid", null)] 
	public bool AutomaticAlignToPixelGrid {
		get { return this.automaticAlignToPixelGrid; }
		set { this.automaticAlignToPixelGrid = value; }
	}

}

/// <summary>
/// Runs a merge pass over one layer's contours, with Mode choosing how contours with supportFlag
/// set and holeFlag clear are treated against the rest.
/// </summary>
internal sealed class DefaultModifier : ActionHandlerBase {

	public PolyFillType Mode;

	public override void HandleAction(Layer s) {
		// Every branch leaves its results in l itself: EvenOdd by passing l straight to
		// Shrink_Grow_All, the others by clearing and refilling it.
		List<Contour> l = s.GetItems();

		int layerIndex = s.LayerIndex;

		var stopwatch = StartTimer();

		// EvenOdd merges all contours by group, with no split by flags.
		if (Mode == PolyFillType.EvenOdd) Shrink_Grow_All(l, layerIndex, false);
		else if (Mode == PolyFillType.Positive) {
			// The two filters are exact complements, so each contour lands in one list; a support
			// contour that is also a hole goes with the non-support side.
			var zDeltaEqualSide = l.Where(ly => !ly.supportFlag || ly.holeFlag).ToList();
			var zDeltaNotEqualSide = l.Where(ly => ly.supportFlag && !ly.holeFlag).ToList();
			// Merging runs before the subtraction, so the clips passed to ZDeltaNotEqual are the
			// merged results, and hole-flagged single contours dropped by the merge are not
			// subtracted.
			Shrink_Grow_All(zDeltaEqualSide, layerIndex, false);
			ZDeltaNotEqual(zDeltaNotEqualSide, zDeltaEqualSide);
			// Rebuilt with the cut support contours first and the merged rest after.
			l.Clear();
			l.AddRange(zDeltaNotEqualSide);
			l.AddRange(zDeltaEqualSide);
		}
		else {
			// Support contours are merged apart from the rest, so the two kinds never join, and
			// closedS=true forces every merged support output closed.
			var boosted = l.Where(ly => ly.supportFlag && !ly.holeFlag).ToList();
			Shrink_Grow_All(boosted, layerIndex, true);
			var unboosted = l.Where(ly => !ly.supportFlag || ly.holeFlag).ToList();
			Shrink_Grow_All(unboosted, layerIndex, false);
			l.Clear();
			l.AddRange(boosted);
			l.AddRange(unboosted);
		}
		StopTimer(stopwatch);
	}

	/// <summary>
	/// Merges the shapes of each group by union
	/// </summary>
	/// <param name="selectedEntities">List (mutable) of shapes on which operation is done</param>
	/// <param name="paramEnum">Index of the layer</param>
	/// <param name="closedS">True - every merged shape is marked as closed</param>
	private void Shrink_Grow_All(List<Contour> selectedEntities, int paramEnum, bool closedS) {

		// Inkjet machines group through GroupByKey, others through GroupConnected; each dictionary
		// value is then merged on its own.
		Dictionary<int, List<Contour>> selectedGrouped = null;
		if (AppSettings.GetSelectedMachine().Type == FCore.pelleria.MachineType.Inkjet) {
			selectedGrouped = GroupByKey(selectedEntities);
		} else {
			selectedGrouped = GroupConnected(selectedEntities);
		}

		Clipper64 c64;
		List<Contour> toRemoveClosedShapes = new List<Contour>();

		foreach (var value in selectedGrouped) {
			// A group of one is not merged: it is removed later if holeFlag is set, otherwise left
			// untouched.
			if (value.Value.Count == 1) {
				if (!value.Value[0].holeFlag) continue;
				toRemoveClosedShapes.Add(value.Value[0]);
				continue;
			}

			if (value.Value.Count <= 1) continue;

			// A new clipper per group keeps groups from merging with each other; the Z value marks
			// each point's source as supportFlag or not.
			c64 = new Clipper64() { ZCallback = PointZHelper.AssignZ };
			foreach (var en in value.Value)
				c64.AddSubject(GeometryUtil.ToPath64(en.PointList, en.supportFlag ? PointZHelper.NegativeZ : PointZHelper.PositiveZ));

			var toSolution = new Paths64();
			// FillRule.Positive fills where the winding sum is above zero, so a path wound the
			// other way can cancel area instead of joining it.
			c64.Execute(ClipType.Union, FillRule.Positive, toSolution);

			// The merged output takes its attributes from the shape with the highest IsImportant(), with
			// ties broken by ink().
			var biggestShape = value.Value.OrderByDescending(shape => shape.IsImportant()).ThenByDescending(hdl => hdl.ink()).First();

			// An empty union adds nothing, yet the group's shapes are still removed below, so the
			// group vanishes. Example: three contours whose union is two disjoint paths add two
			// contours and remove three.
			if (toSolution.Count > 0) {
				for (int j = 0; j < toSolution.Count; j++) {
					bool isClosed = false;
					var points = GeometryUtil.FromPathClosed(toSolution[j], ref isClosed);
					// closedS overrides whatever closed state FromPathClosed reported for the
					// path.
					if (closedS) isClosed = true;
					// New contours are appended to the same list but are never in selectedGrouped,
					// so this pass does not visit them again; they pass false where ZDeltaNotEqual
					// passes holeFlag.
					selectedEntities.Add(new Contour(
						points,
						biggestShape.Z,
						biggestShape.homeLayer,
						false,
						biggestShape.layerId,
						isClosed,
						biggestShape.PartGuid,
						biggestShape.GetGroupId(),
						biggestShape.GetThickness()));
				}
			}
			//Remove shapes that are processed
			foreach (var remove in value.Value)
				selectedEntities.Remove(remove);
		}
		//Remove shapes that are the only shape of their group
		foreach (var remove in toRemoveClosedShapes) {
			// Hole-flagged single contours are removed only after all groups are done.
			selectedEntities.Remove(remove);
		}
	}

	private void ZDeltaNotEqual(List<Contour> selectedRefNoEqual, List<Contour> selectedRef) {

		// With nothing to cut or nothing to cut from, the subject list is left unchanged, unmerged
		// and with its flags intact.
		if (selectedRefNoEqual.Count == 0 || selectedRef.Count == 0) return;

		// Subjects are the support contours and clips the merged others; Difference keeps the
		// parts of subjects lying outside the clips.
		var c64 = new Clipper64() { ZCallback = PointZHelper.AssignZ };

		foreach (var shape in selectedRefNoEqual)
			c64.AddSubject(GeometryUtil.ToPath64(shape.PointList, shape.supportFlag ? PointZHelper.NegativeZ : PointZHelper.PositiveZ));

		foreach (var shape in selectedRef)
			c64.AddClip(GeometryUtil.ToPath64(shape.PointList, shape.supportFlag ? PointZHelper.NegativeZ : PointZHelper.PositiveZ));

		Paths64 toSolution = new Paths64();
		c64.Execute(ClipType.Difference, FillRule.Positive, toSolution);

		//Take the shape with the largest area
		var myShape = selectedRefNoEqual.OrderByDescending(s => s.ink()).First();

		// An empty difference leaves the subject list empty.
		selectedRefNoEqual.Clear();
		// Every output path copies one shape's Z, layer, hole flag, part, group and thickness, so
		// several cut support contours share one set of attributes.
		if (toSolution.Count > 0) {

			for (int j = 0; j < toSolution.Count; j++) {

				// FromPathClosed writes into myShape.supportFlag before that field is read as the sixth
				// argument, so each new contour takes the closed state of its own path, and
				// myShape itself is changed.
				selectedRefNoEqual.Add(new Contour(
					GeometryUtil.FromPathClosed(toSolution[j], ref myShape.supportFlag),
					myShape.Z,
					myShape.homeLayer,
					myShape.holeFlag,
					myShape.layerId,
					myShape.supportFlag,
					myShape.PartGuid,
					myShape.GetGroupId(),
					myShape.GetThickness()));
			}
		}

	}
}

/// <summary>
/// The key goes both to the base constructor and to its own Key property; the display name is kept
/// only here and the label only in the base.
/// </summary>
internal sealed class ChoiceAttribute2 : ListItemBase {
	private string key;
	private string displayName;

	public ChoiceAttribute2(string key, string displayName, string label, SettingOwner owner, SettingSection section) : base(key, label, owner, section) {
		this.DisplayName = displayName;
		this.Key = key;
	}

	public string Key {
		get { return this.key; }
		set { this.key = value; }
	}

	public string DisplayName {
		get { return this.displayName; }
		set { this.displayName = value; }
	}
}	//ChoiceAttribute2

internal sealed class NonManifoldRow : CanvasBase {

	#region Drawing
	/// <summary>
	/// Draws three triangles sharing the edge from (0.1, 0.9) to (0.9, 0.1), each with its own
	/// third corner, then that shared edge in red at width 2.
	/// </summary>
	protected override void DrawCanvas() {


		SKPoint[] trianlge1 = new SKPoint[3] { new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.1f), new SKPoint(1, 0.8f) };
		// The first triangle uses the accent fill color unchanged; the second and third shift it
		// by -60 and 30 through OffsetColor.
		var green = ThemeConfig.GetAccentFillColor();
		bool grow = true;
		// All three triangles take the same resource string and pass true and 1 as their last
		// arguments, so they differ only in corners and color.
		string left = ResourceStrings.GetString(1582529214);
		float scale = 1f;
		DrawPolygon(trianlge1, green, grow, left, scale);


		SKPoint[] trianlge2 = new SKPoint[3] { new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.1f), new SKPoint(0f, 0.3f) };
		var red = BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), -60);
		bool kerf = true;
		string rigth = ResourceStrings.GetString(1582529214);
		float thickness = 1f;
		DrawPolygon(trianlge2, red, kerf, rigth, thickness);


		SKPoint[] trianlge3 = new SKPoint[3] { new SKPoint(0.1f, 0.9f), new SKPoint(0.9f, 0.1f), new SKPoint(0.3f, 0f) };
		var blue = BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30);
		bool boost = true;
		string right2 = ResourceStrings.GetString(1582529214);
		float lineTh = 1f;
		DrawPolygon(trianlge3, blue, boost, right2, lineTh);


		// Drawn last so the shared edge sits over the filled triangles.
		DrawLine(0.1f, 0.9f, 0.9f, 0.1f, SKColors.Red, 2);
	}
	#endregion
}	//NonManifoldRow

/// <summary>
/// Sends a settings object to an item and, when it has a model, queues geometry, bounds and
/// collision updates for that model on the undo stack.
/// </summary>
internal sealed class SettingsTarget : BindingBase, IControlHandle {
	private FCore.objects.FAttachedObjectSettings settings;
	private FCore.objects.FAttachedObjectSettings stopSettings;
	private ChildItem item;

	public SettingsTarget(ChildItem item, FCore.objects.FAttachedObjectSettings settings, FCore.objects.FAttachedObjectSettings stopSettings, bool flag) {
		this.settings = settings;
		this.stopSettings = stopSettings;
		this.item = item;
	}

	/// <summary>
	/// The item is told first; the three updates are queued only when GetModel returns a model,
	/// since each takes that model.
	/// </summary>
	public void Apply() {
		this.item.OnSettingsChanged(this.settings);
		if (this.item.GetModel() != null) {
			AppSettings.UndoStack.QueueGeometryUpdate(this.item.GetModel());
			AppSettings.UndoStack.QueueBoundsUpdate(this.item.GetModel());
			AppSettings.UndoStack.QueueCollisionUpdate(this.item.GetModel());
		}
	}

	/// <summary>
	/// Same steps as Apply but with stopSettings, so Stop moves the item to the second settings
	/// object.
	/// </summary>
	public void Stop() {
		this.item.OnSettingsChanged(this.stopSettings);
		if (this.item.GetModel() != null) {
			AppSettings.UndoStack.QueueGeometryUpdate(this.item.GetModel());
			AppSettings.UndoStack.QueueBoundsUpdate(this.item.GetModel());
			AppSettings.UndoStack.QueueCollisionUpdate(this.item.GetModel());
		}
	}

	/// <summary>
	/// Pause and Start both run Apply, so pausing keeps the running settings rather than the stop
	/// ones.
	/// </summary>
	public void Pause() {
		Apply();
	}

	/// <summary>
	/// Three resource strings framing the item name and model name; a missing model yields a null
	/// name, which string.Concat treats as empty.
	/// </summary>
	public string GetTitle() {
		return string.Concat(new string[] {
			ResourceStrings.GetString(1582525035),
			this.item.Name,
			ResourceStrings.GetString(1582499350),
			this.item.GetModel()?.Name,
			ResourceStrings.GetString(1582499342)
		});
	}

	public void Start() => Apply();
	public string? Title() => GetTitle();
}	//SettingsTarget
