/*
 * Holds three separate pieces: an axis-aligned 2D box that can be moved, inflated, tested against
 * other boxes and drawn as a debug outline; a wrapper around a WinForms save dialog that builds
 * its filter from template entries and accepts a chosen file only when its extension matches one
 * of them; and a growable list of colored points uploaded to two GPU buffers and drawn as points.
 * The box keeps Min, Max, Center, Size, Corners and Midpoints in step, so setting one of its
 * public fields directly leaves the others stale. The mesh's ConfirmChange and Draw use handles
 * that Begin creates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SkiaSharp;

public sealed class BoundingBox3 {
	public List<Vector22> Corners;
	public List<Vector22> Midpoints;
	public Vector22 Size;
	public Vector22 Center;
	public Vector22 Min;
	public Vector22 Max;
	public Guid Id;
	/// <summary>
	/// Derives Size and Center from the two corners, then builds Corners and Midpoints. For min
	/// (0,0) and max (4,2) that gives Size (4,2) and Center (2,1). Nothing here swaps the
	/// arguments, so min is expected to be no greater than max on each axis.
	/// </summary>
	public BoundingBox3(Vector22 min, Vector22 max) {
		Min = min;
		Max = max;
		Size = max - min;
		Center = (max + min) / 2f;
		BuildCorners();
	}
	public BoundingBox3(Vector22 min, Vector22 max, Guid id) : this(min, max) {
		Id = id;
	}
	// corners run clockwise, starting at Min
	private void BuildCorners() {
		Corners = new List<Vector22>();
		Corners.Add(new Vector22(Min.X, Min.Y));
		Corners.Add(new Vector22(Max.X, Min.Y));
		Corners.Add(new Vector22(Max.X, Max.Y));
		Corners.Add(new Vector22(Min.X, Max.Y));
		BuildMidpoints();
	}
	/// <summary>
	/// The order is the Min.Y edge, the Max.Y edge, the Min.X edge, then the Max.X edge. Each
	/// midpoint reads Center, so Center must be current before this runs.
	/// </summary>
	private void BuildMidpoints() {
		Midpoints = new List<Vector22>();
		Midpoints.Add(new Vector22(Center.X, Min.Y));
		Midpoints.Add(new Vector22(Center.X, Max.Y));
		Midpoints.Add(new Vector22(Min.X, Center.Y));
		Midpoints.Add(new Vector22(Max.X, Center.Y));
	}
	/// <summary>
	/// Shifts the stored corners and bounds rather than rebuilding them, and leaves Size unchanged.
	/// Midpoints are rebuilt last because they read the updated Center, Min and Max.
	/// </summary>
	public void Translate(Vector22 offset) {
		List<Vector22> moved = new List<Vector22>();
		foreach (Vector22 corner in Corners) {
			moved.Add(corner + offset);
		}
		Corners = moved;
		Center += offset;
		Min += offset;
		Max += offset;
		BuildMidpoints();
	}
	/// <summary>
	/// Returns the offset that was applied; for Center (2,1) and position (5,5) it is (3,4).
	/// </summary>
	public Vector22 MoveCenterTo(Vector22 position) {
		Vector22 offset = position - Center;
		Translate(offset);
		return offset;
	}
	/// <summary>
	/// Places the box so that one of its corners sits on position, and returns the shift used.
	/// Quadrant 0 puts the box on the +X,+Y side, 1 on -X,+Y, 2 on -X,-Y, and any other value on
	/// +X,-Y. With Size (4,2), position (0,0) and quadrant 1, the new Center is (-2,1).
	/// </summary>
	public Vector22 GetQuadrantCenter(Vector22 position, int quadrant) {
		if (quadrant == 0) {
			return MoveCenterTo(position + new Vector22(Size.X / 2f, Size.Y / 2f));
		}
		if (quadrant == 1) {
			return MoveCenterTo(position + new Vector22(-Size.X / 2f, Size.Y / 2f));
		}
		if (quadrant == 2) {
			return MoveCenterTo(position + new Vector22(-Size.X / 2f, -Size.Y / 2f));
		}
		return MoveCenterTo(position + new Vector22(Size.X / 2f, -Size.Y / 2f));
	}
	/// <summary>
	/// Containment in either direction counts as overlap before margin is applied. Otherwise margin
	/// moves this box's edges inward, so boxes that only touch or barely overlap count as apart.
	/// With this Max.X at 10 and a margin of 1, a box starting at X 9.5 does not intersect.
	/// </summary>
	public bool Intersects(BoundingBox3 other, float margin) {
		if (Contains(other)) {
			return true;
		}
		if (other.Contains(this)) {
			return true;
		}
		if (other.Min.X >= Max.X - margin || other.Max.X <= Min.X + margin) {
			return false;
		}
		if (other.Min.Y >= Max.Y - margin || other.Max.Y <= Min.Y + margin) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// True when this box lies entirely inside other; shared edges are allowed.
	/// </summary>
	public bool Contains(BoundingBox3 other) {
		return Min.X >= other.Min.X && Min.Y >= other.Min.Y && Max.Y <= other.Max.Y && Max.X <= other.Max.X;
	}
	/// <summary>
	/// Grows Size by amount on each axis and moves each side out by half, so Center stays put: a
	/// box from 0 to 4 inflated by 2 spans -1 to 5.
	/// </summary>
	public void Inflate(float amount) {
		Size += new Vector22(amount);
		Min -= new Vector22(amount / 2f);
		Max += new Vector22(amount / 2f);
		BuildCorners();
	}
	public void DrawOutline(SKColor color) {
		// Draws the four edges in corner order, wrapping from the last corner back to the first,
		// at z 0.1.
		for (int i = 0; i < 4; i++) {
			int next = i + 1;
			if (i == 3) {
				next = 0;
			}
			Vector33 start = new Vector33(Corners[i].X, Corners[i].Y, 0.1f);
			Vector33 end = new Vector33(Corners[next].X, Corners[next].Y, 0.1f);
			DebugDraw.AddSegment(new ArrowSegment(start, end, color, null, 2f, false, false));
		}
	}
}
/// <summary>
/// The count, name and tag accessors read and write the dialog's FilterIndex, FileName and Title.
/// </summary>
internal sealed class SaveFileService : IReportWriter, IDisposable {
	private SaveFileDialog dialog;
	private IEnumerable<TemplateEntry> entries;
	private string defaultExtension;
	public SaveFileService() {
		SetDialog(new SaveFileDialog());
	}
	private SaveFileDialog GetDialog() {
		return dialog;
	}
	private void SetDialog(SaveFileDialog value) {
		dialog = value;
	}
	private IEnumerable<TemplateEntry> GetEntries() {
		return entries;
	}
	private void SetEntries(IEnumerable<TemplateEntry> value) {
		entries = value;
	}
	public int GetCount() {
		return GetDialog().FilterIndex;
	}
	public void SetCount(int value) {
		GetDialog().FilterIndex = value;
	}
	public string GetName() {
		return GetDialog().FileName;
	}
	public void SetName(string value) {
		GetDialog().FileName = value;
	}
	public string GetTag() {
		return GetDialog().Title;
	}
	public void SetTag(string value) {
		GetDialog().Title = value;
	}
	public string GetDefaultExtension() {
		return defaultExtension;
	}
	public void SetDefaultExtension(string value) {
		defaultExtension = value;
	}
	/// <summary>
	/// Shows the dialog modally, and any result other than OK returns false without logging. After
	/// OK, the file is accepted only if IsClosed finds its extension among the entries; otherwise
	/// an error naming the file is logged.
	/// </summary>
	public bool IsOpen() {
		if (GetDialog().ShowDialog() != DialogResult.OK) {
			return false;
		}
		if (IsClosed()) {
			return true;
		}
		ErrorLogger logger = AppStartup.GetErrorLogger();
		logger.LogError(LocalizedStrings.ResourceText0582() + EncodedStringTable.LookupString(-2032513939) + GetDialog().FileName);
		return false;
	}
	public void Dispose() {
		GetDialog().Dispose();
	}
	/// <summary>
	/// Replaces the whole filter. When includeAll is set, the joined form of every entry comes
	/// first. Each entry's qualified name is then appended, and every part after the first text in
	/// the filter gets a separator string in front. The list is kept for the extension check.
	/// </summary>
	public void WriteEntries(List<TemplateEntry> list, bool includeAll) {
		GetDialog().Filter = string.Empty;
		SetEntries(list);
		if (includeAll) {
			SaveFileDialog target = GetDialog();
			target.Filter = target.Filter + TemplateEntry.JoinEntries(list);
		}
		for (int i = 0; i < list.Count; i++) {
			string part = list[i].BuildQualifiedName();
			if (GetDialog().Filter.Length > 0) {
				part = EncodedStringTable.LookupString(-2032524678) + part;
			}
			SaveFileDialog target = GetDialog();
			target.Filter = target.Filter + part;
		}
	}
	public void Append(string name, string pattern) {
		List<TemplateEntry> list = new List<TemplateEntry>();
		list.Add(new TemplateEntry(name, pattern));
		WriteEntries(list, false);
	}
	/// <summary>
	/// False while no file name is set or before any entries are written. Otherwise it is true when
	/// at least one entry's slug equals the lowercased extension from GetSource.
	/// </summary>
	public bool IsClosed() {
		if (string.IsNullOrEmpty(GetDialog().FileName) || GetEntries() == null) {
			return false;
		}
		string extension = GetSource();
		return GetEntries().Count(entry => entry.GetSlug().Equals(extension)) > 0;
	}
	/// <summary>
	/// Takes the extension of the chosen file name, removes a fixed string from it and lowercases
	/// it. It returns an empty string when there is no file name or no entries.
	/// </summary>
	public string GetSource() {
		if (string.IsNullOrEmpty(GetDialog().FileName) || GetEntries() == null) {
			return string.Empty;
		}
		return Path.GetExtension(GetName()).Replace(EncodedStringTable.LookupString(-2032509585), string.Empty).ToLower();
	}
}
/// <summary>
/// Parallel position and color arrays, with StepCount marking how many leading slots are in use.
/// </summary>
internal sealed class ColorMesh : ProcessTaskBase {
	private int capacity;
	private Vector33[] positions;
	private Vector33[] colors;
	public ColorMesh(int initialCapacity, string name) : base(name, 1) {
		capacity = initialCapacity;
		positions = new Vector33[initialCapacity];
		colors = new Vector33[initialCapacity];
	}
	public void Clear() {
		StepCount = 0;
		for (int i = 0; i < positions.Length; i++) {
			positions[i] = Vector33.Zero;
			colors[i] = Vector33.Zero;
		}
	}
	public void Add(Vector33 position, SKColor color) {
		EnsureCapacity(1);
		positions[StepCount] = position;
		colors[StepCount] = DrawingHelpers.ToNormalizedRgb(color);
		StepCount++;
		Process();
	}
	/// <summary>
	/// pointColors needs at least as many items as points, because colors are read by the same
	/// index. Capacity is checked once for the whole batch.
	/// </summary>
	public void Add(List<Vector33> points, List<SKColor> pointColors) {
		EnsureCapacity(points.Count);
		int index = 0;
		foreach (Vector33 point in points) {
			positions[StepCount] = point;
			colors[StepCount] = DrawingHelpers.ToNormalizedRgb(pointColors[index]);
			StepCount++;
			index++;
		}
		Process();
	}
	/// <summary>
	/// Grows both arrays only when they are too small, adding 90 spare slots. With 10 slots, 8 used
	/// and 5 more needed, required is 13, so both arrays become 103 long and keep their old
	/// contents.
	/// </summary>
	private void EnsureCapacity(int extra) {
		int required = extra + StepCount;
		if (required <= positions.Length) {
			return;
		}
		required += 90;
		capacity = required;
		int count = StepCount;
		Vector33[] grownPositions = new Vector33[capacity];
		Array.Copy(positions, grownPositions, positions.Length);
		positions = grownPositions;
		Vector33[] grownColors = new Vector33[capacity];
		Array.Copy(colors, grownColors, colors.Length);
		colors = grownColors;
		StepCount = count;
	}
	/// <summary>
	/// Positions go to attribute 0 and colors to attribute 1, with three floats per vertex. Both
	/// are unbound at the end so that later binding calls cannot alter this vertex array.
	/// </summary>
	public override void Begin() {
		AppStartup.GetThemeManager().GenVertexArrays(1, out MainHandle);
		AppStartup.GetThemeManager().BindVertexArray(MainHandle);
		FirstHandle = AppStartup.GetThemeManager().GenBuffer();
		SecondHandle = AppStartup.GetThemeManager().GenBuffer();
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, FirstHandle);
		AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(positions.Length * Vector33.SizeInBytes), positions, BufferUsage.StreamDraw);
		AppStartup.GetThemeManager().VertexAttribPointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
		AppStartup.GetThemeManager().EnableVertexAttribArray(0);
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, SecondHandle);
		AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(colors.Length * Vector33.SizeInBytes), colors, BufferUsage.StaticDraw);
		AppStartup.GetThemeManager().VertexAttribPointer(1, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
		AppStartup.GetThemeManager().EnableVertexAttribArray(1);
		AppStartup.GetThemeManager().BindVertexArray(0);
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
	}
	/// <summary>
	/// Uploads the full arrays, unused slots included; Draw then limits itself to StepCount points.
	/// </summary>
	protected override void ConfirmChange() {
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, FirstHandle);
		AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(positions.Length * Vector33.SizeInBytes), positions, BufferUsage.StreamDraw);
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, SecondHandle);
		AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(colors.Length * Vector33.SizeInBytes), colors, BufferUsage.StaticDraw);
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
	}
	/// <summary>
	/// Does nothing when TryRefresh returns false. Otherwise it sets up the selection panel with
	/// the matrix and scale, draws the first StepCount vertices as points, then calls EndPanel.
	/// </summary>
	public void Draw(Matrix42 matrix, Vector4 tint, float scale) {
		if (!TryRefresh()) {
			return;
		}
		AntiAliasPanel panel = ServiceRegistry.GetSelection();
		panel.DrawPanel(matrix, scale);
		AppStartup.GetThemeManager().BindVertexArray(MainHandle);
		AppStartup.GetThemeManager().DrawArrays(DrawMode.Points, 0, StepCount);
		AppStartup.GetThemeManager().BindVertexArray(0);
		ServiceRegistry.GetSelection().EndPanel();
	}
}
