/*
 * Holds sliced contour curves as a mesh: polylines keyed by layer height, drawn through a lazily
 * built contour renderer and picked by consecutive ids, one per point, taken from a reserved
 * range. Layers set through SetLayers feed ComputeBounds, which recounts the points into the
 * vertex offset, and Begin, which uploads them; Render calls Begin whenever the renderer is
 * missing or an upload is pending. SplitIntoGroups breaks one such object into separate
 * CurveGroups, one per stack of contours that overlap from slice to slice. LoadModel and ReadModel
 * write and read the offset, both group maps and the layers in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Windows.Forms;
using FCore.fext;
using FCore.fsupport;
using FCore.io;
using FCore.objects;
using FCore.ui;
using FCore.ui.customControls;
using FCore.ui.viewBase;
using FwSdk;
using SkiaSharp;
using System.Linq;

[CriticalFeatureAttribute(FTypes.FGeometryCurvesDisplay)]
internal sealed partial class CurveGroup : Mesh, IModelProvider
{
	/// <summary>
	/// Size of the id range that starts at the base index; ComputeBounds resets it to the total
	/// point count of all curves.
	/// </summary>
	private int vertexOffset;

	private Dictionary<float, List<List<PointPair>>> primaryGroups;

	private Dictionary<float, List<List<PointPair>>> secondaryGroups;

	/// <summary>
	/// Curves per height; SortedDictionary keeps heights ascending, which FindSegment's numbering
	/// and the first-layer checks in Begin and ComputeBounds rely on.
	/// </summary>
	private SortedDictionary<float, List<Vector2[]>> layers;

	/// <summary>
	/// Built on first Begin and dropped on clone, so each copy uploads its own geometry.
	/// </summary>
	private ContourRenderer renderer;

	/// <summary>
	/// Stays 0 until Begin sees a first layer at 0 or at one layer thickness.
	/// </summary>
	private float sliceHalfThickness;

	/// <summary>
	/// Reserves vertexCount ids, whose first becomes the base index, and starts with empty layers
	/// and no vertices or triangles.
	/// </summary>
	public CurveGroup(int vertexCount)
		: base(AppSettings.ReserveNextId(vertexCount), SKColors.Black)
	{
		SetLayers(new SortedDictionary<float, List<Vector2[]>>());
		SetVertices(new Vector3[0]);
		SetTriangles(new Triangle2[0]);
		Style = new GumballFlags(true, false, false, false)
		{
			SnapAngle = true,
			Locked = false
		};
		SetVertexOffset(vertexCount);
	}

	public int GetVertexOffset()
	{
		return vertexOffset;
	}

	public void SetVertexOffset(int value)
	{
		vertexOffset = value;
	}

	public Dictionary<float, List<List<PointPair>>> GetPrimaryGroups()
	{
		return primaryGroups;
	}

	public void SetPrimaryGroups(Dictionary<float, List<List<PointPair>>> value)
	{
		primaryGroups = value;
	}

	public Dictionary<float, List<List<PointPair>>> GetSecondaryGroups()
	{
		return secondaryGroups;
	}

	public void SetSecondaryGroups(Dictionary<float, List<List<PointPair>>> value)
	{
		secondaryGroups = value;
	}

	public SortedDictionary<float, List<Vector2[]>> GetLayers()
	{
		return layers;
	}

	public void SetLayers(SortedDictionary<float, List<Vector2[]>> value)
	{
		layers = value;
	}

	public override short PropertyCount => 4;

	public override void LoadModel(IValueSetter writer)
	{
		if (!SerializationHelper.SkipBaseMembers)
		{
			base.LoadModel(writer);
		}
		// Members must be written in the same order ReadModel reads them.
		SerializationHelper.ApplyDepth(writer, PropertyCount);
		writer.Assign(GetVertexOffset());
		writer.Assign(GetPrimaryGroups());
		writer.Assign(GetSecondaryGroups());
		writer.Assign(GetLayers());
	}

	public override void ReadModel(IValueReader reader)
	{
		if (!SerializationHelper.SkipBaseMembers)
		{
			base.ReadModel(reader);
		}
		SerializationHelper.CaptureDepth(reader);
		SetVertexOffset(reader.ReadInt());
		SetPrimaryGroups(reader.ReadLayerMap());
		SetSecondaryGroups(reader.ReadLayerMap());
		// Layers are read only when the captured depth is non-zero; otherwise the empty map from
		// the constructor stays.
		if (SerializationHelper.depth != 0)
		{
			SetLayers(reader.ReadHeightMap());
		}
	}

	public CurveGroup Clone()
	{
		return (CurveGroup)CloneInternal();
	}

	protected override Mesh CloneInternal()
	{
		CurveGroup clone = (CurveGroup)base.CloneInternal();
		clone.renderer = null;
		// A fresh id range keeps the clone's picks apart from the original's; the layer map is
		// copied, but its curve lists are the same objects.
		clone.SetBaseIndex(AppSettings.ReserveNextId(GetVertexOffset()));
		clone.SetLayers(new SortedDictionary<float, List<Vector2[]>>(GetLayers()));
		return clone;
	}

	public override bool ContainsIndex(uint index)
	{
		if (index >= GetBaseIndex())
		{
			return index < GetBaseIndex() + GetVertexOffset();
		}
		return false;
	}

	/// <summary>
	/// Numbers points from the base index across layers in ascending height, then curves in order;
	/// with base 100 and curves of 4 and 3 points, index 105 lands in the second curve (104 to
	/// 106). Returns null and height -1 when the index is past every curve.
	/// </summary>
	public Vector2[] FindSegment(uint index, out float height)
	{
		uint num = GetBaseIndex();
		foreach (KeyValuePair<float, List<Vector2[]>> layer in GetLayers())
		{
			foreach (Vector2[] curve in layer.Value)
			{
				if (index >= num && index < num + curve.Length)
				{
					height = layer.Key;
					return curve;
				}
				num += (uint)curve.Length;
			}
		}
		height = -1f;
		return null;
	}

	public override int CountTriangles()
	{
		return GetVertexOffset();
	}

	public override void Begin()
	{
		if (renderer == null)
		{
			renderer = new ContourRenderer(ResourceStrings.GetString(1582530543));
		}
		// Renderer creation is skipped when one exists, but the vertices are always re-uploaded.
		renderer.SetVertices(GetLayers(), GetVertexOffset());
		renderer.Finish();
		if (GetLayers().Count > 0)
		{
			KeyValuePair<float, List<Vector2[]>> keyValuePair = GetLayers().First();
			float key = keyValuePair.Key;
			// LayerThickness is scaled by 1/1000; with 50 this gives 0.05, so a first layer at
			// 0.05 gives a ratio of 1 and a half thickness of 0.025. Any other first height leaves
			// the previous value.
			float num = AppSettings.GetPrintProfile().LayerThickness / 1000f;
			if (key == 0f || System.Math.Abs(key / num - 1f) < 0.001f)
			{
				sliceHalfThickness = num / 2f;
			}
		}
		needsUpload = false;
	}

	public override void Render(SliceHeader? header = default(SliceHeader?), GlTexture texture = null)
	{
		if (renderer == null || needsUpload)
		{
			Begin();
		}
		if (AppSettings.isSliceActive)
		{
			DrawSelection();
			return;
		}
		// With a pending transform the curves are drawn twice: at the combined transform in the
		// normal or highlight colour, then in gray at the current transform.
		if (AppSettings.ViewOptions.ShowTransformPreview && pendingTransform != Matrix4.None2 && !AppSettings.IsSliceUpdating)
		{
			Graphics2.GetFlatShader().Apply(GetCombinedTransform(), IsHighlighted() ? BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().SelectionColor) : BitmapHelpers.ToNormalizedColor(GetColor()), false);
			renderer?.Render();
			Graphics2.GetFlatShader().Apply(GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(SKColors.Gray), false);
			renderer?.Render();
		}
		else
		{
			Graphics2.GetFlatShader().Apply(GetActiveTransform(false), IsHighlighted() ? BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().SelectionColor) : BitmapHelpers.ToNormalizedColor(GetColor()), true);
			renderer?.Render();
		}
		Graphics2.ResetShader();
	}

	public override void RenderPicks()
	{
		// Passes the base index, the start of the id range that ContainsIndex and FindSegment
		// decode.
		Graphics2.GetPickContext().DrawPicks(GetActiveTransform(false), RenderOption.CheckGLError, GetBaseIndex(), true);
		renderer.Render();
		Graphics2.GetPickContext().ResetScale();
	}

	public void DrawSelection()
	{
		Graphics2.GetScaleSettings().ApplyScaleSettings(GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(GetColor()), 1f, sliceHalfThickness);
		renderer.Render();
		Graphics2.GetScaleSettings().ResetScale();
	}

	public override void Suspend()
	{
		// Frees the renderer before the base class suspends.
		renderer?.Suspend();
		base.Suspend();
	}

	/// <summary>
	/// Groups contours into stacks that touch from one slice to the next. Each contour on slice 0
	/// starts its own group; a later contour joins every group whose bounds it overlaps and that
	/// holds a non-disjoint contour on the slice just before. Returns an empty list if cancelled,
	/// since results are built only after every layer.
	/// </summary>
	public static List<CurveGroup> SplitIntoGroups(CurveGroup displayGeoCurvesObject, Func<bool> cancelCallback)
	{
		List<CurveGroup> result = new List<CurveGroup>();
		Stopwatch stopwatch = new Stopwatch();
		List<BoundedItemList> groups = new List<BoundedItemList>();
		float offset = 0f;
		int slice = 0;
		List<BoundedItemList> touchedGroups = new List<BoundedItemList>();
		foreach (KeyValuePair<float, List<Vector2[]>> layer in displayGeoCurvesObject.GetLayers())
		{
			if (cancelCallback != null && cancelCallback())
			{
				return result;
			}
			List<Contour> previousSliceContours;
			if (slice == 0)
			{
				foreach (Vector2[] curve in layer.Value)
				{
					List<Point2D> segments = (from p in curve
											  select new Point2D(p.X, p.Y)).ToList();
					Contour contour = new Contour(segments, layer.Key, 0, false, slice, false, Guid.Empty, Guid.Empty, offset);
					BoundedItemList group = new BoundedItemList();
					group.AddItem(contour);
					groups.Add(group);
				}
			}
			else
			{
				foreach (Vector2[] curve in layer.Value)
				{
					touchedGroups.Clear();
					Contour newCurvesContour = new Contour((from p in curve
															select new Point2D(p.X, p.Y)).ToList(), layer.Key, 0, false, slice, false, Guid.Empty, Guid.Empty, offset);
					foreach (BoundedItemList group in groups)
					{
						if (!newCurvesContour.Overlaps(group.MinExtent, group.MaxExtent))
						{
							continue;
						}
						// Only the previous slice counts, so a slice with no matching contour ends
						// a stack, and a later overlap starts a new group.
						previousSliceContours = group.GetItems().Where((Contour c) => c.SliceIndex == slice - 1).ToList();
						foreach (Contour previous in previousSliceContours)
						{
							if (previous.Overlaps(newCurvesContour) && GeometryUtil.ClassifyShapeRelation(newCurvesContour, previous, false) != ShapeRelation.Disjoint)
							{
								touchedGroups.Add(group);
								break;
							}
						}
					}
					if (touchedGroups.Count == 0)
					{
						BoundedItemList newGroup = new BoundedItemList();
						newGroup.AddItem(newCurvesContour);
						groups.Add(newGroup);
					}
					else if (touchedGroups.Count == 1)
					{
						touchedGroups[0].AddItem(newCurvesContour);
					}
					else
					{
						// A contour touching several groups fuses them: all their items move into
						// one new group, and the old groups are removed.
						BoundedItemList mergedGroup = new BoundedItemList();
						mergedGroup.AddItem(newCurvesContour);
						foreach (BoundedItemList touched in touchedGroups)
						{
							mergedGroup.AddItems(touched.GetItems());
							groups.Remove(touched);
						}
						groups.Add(mergedGroup);
					}
				}
			}
			ProgressReporter.Log(slice, displayGeoCurvesObject.GetLayers().Count, ResourceStrings2.GroupingCurvesProgress());
			slice++;
		}
		foreach (BoundedItemList group in groups)
		{
			CurveGroup curveGroup = new CurveGroup(group.TotalCount());
			curveGroup.SetLayers(new SortedDictionary<float, List<Vector2[]>>());
			// Every split group keeps the source's base transform, so the pieces stay where the
			// whole was.
			curveGroup.BaseTransform = displayGeoCurvesObject.BaseTransform;
			foreach (Contour contour in group.GetItems())
			{
				float key = (float)contour.Height;
				Vector2[] array = new Vector2[contour.Points.Count];
				for (int i = 0; i < contour.Points.Count; i++)
				{
					array[i].X = (float)contour.Points[i].X;
					array[i].Y = (float)contour.Points[i].Y;
				}
				if (curveGroup.GetLayers().ContainsKey(key))
				{
					curveGroup.GetLayers()[key].Add(array);
				}
				else
				{
					curveGroup.GetLayers().Add(key, new List<Vector2[]> { array });
				}
			}
			// ComputeBounds also recounts the vertex offset from the points actually stored.
			if (curveGroup.GetLayers().Count > 0)
			{
				curveGroup.ComputeBounds();
				result.Add(curveGroup);
			}
		}
		DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582530457), stopwatch);
		return result;
	}

	/// <summary>
	/// If no layer is empty, returns an empty map with hadEmptyLayers false. Otherwise each
	/// non-empty layer's curves are copied and moved down to the oldest queued height: with 0.1
	/// empty, 0.2 and 0.3 full, 0.2's curves go to 0.1 and 0.3's to 0.2.
	/// </summary>
	public static SortedDictionary<float, List<Vector2[]>> FilterNonEmpty(SortedDictionary<float, List<Vector2[]>> layers, out bool hadEmptyLayers)
	{
		SortedDictionary<float, List<Vector2[]>> sortedDictionary = new SortedDictionary<float, List<Vector2[]>>();
		bool flag = false;
		foreach (KeyValuePair<float, List<Vector2[]>> layer in layers)
		{
			if (layer.Value.Count == 0)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			hadEmptyLayers = false;
			return sortedDictionary;
		}
		Queue<float> queue = new Queue<float>();
		foreach (KeyValuePair<float, List<Vector2[]>> layer in layers)
		{
			queue.Enqueue(layer.Key);
			if (layer.Value.Count <= 0)
			{
				continue;
			}
			float z = queue.Dequeue();
			List<Vector2[]> list = new List<Vector2[]>();
			foreach (Vector2[] curve in layer.Value)
			{
				list.Add(curve.ToArray());
			}
			sortedDictionary.Add(z, list);
		}
		hadEmptyLayers = true;
		return sortedDictionary;
	}

	public void ComputeBounds()
	{
		// Starts at the float extremes; with no points the box keeps them, leaving min above max.
		Vector3 max = new Vector3(-3.4028235E+38f);
		Vector3 min = new Vector3(3.4028235E+38f);
		SetVertexOffset(0);
		foreach (KeyValuePair<float, List<Vector2[]>> layer in GetLayers())
		{
			foreach (Vector2[] curve in layer.Value)
			{
				foreach (Vector2 point in curve)
				{
					max.X = System.Math.Max(point.X, max.X);
					max.Y = System.Math.Max(point.Y, max.Y);
					max.Z = System.Math.Max(layer.Key, max.Z);
					min.X = System.Math.Min(point.X, min.X);
					min.Y = System.Math.Min(point.Y, min.Y);
					min.Z = System.Math.Min(layer.Key, min.Z);
				}
				SetVertexOffset(GetVertexOffset() + curve.Length);
			}
		}
		// Z always starts at 0; the top grows by a full layer height when the first layer sits at
		// 0, otherwise by half. With layer height 0.05 and layers from 0.05 to 1.0, max Z is
		// 1.025.
		if (GetLayers().Keys.Count > 0)
		{
			if (GetLayers().Keys.First() == 0f)
			{
				min.Z = 0f;
				max.Z += AppSettings.GetPrintProfile().GetLayerHeight();
			}
			else
			{
				min.Z = 0f;
				max.Z += 0.5f * AppSettings.GetPrintProfile().GetLayerHeight();
			}
		}
		SetBounds(new BoundingBox(min, max));
	}

	/// <summary>
	/// Caches the sum of each curve's signed area times the layer height until volumeDirty is set
	/// again; curves wound in opposite directions subtract.
	/// </summary>
	public override float ComputeVolume()
	{
		if (volumeDirty)
		{
			float num = 0f;
			volumeDirty = false;
			float num2 = AppSettings.GetPrintProfile().GetLayerHeight();
			foreach (KeyValuePair<float, List<Vector2[]>> layer in GetLayers())
			{
				foreach (Vector2[] curve in layer.Value)
				{
					num += GeometryUtil.SignedArea(curve) * num2;
				}
			}
			SetVolume(num);
		}
		return GetVolume();
	}

	public override float ComputeSurfaceArea()
	{
		return base.ComputeSurfaceArea();
	}
}
