/*
 * Builds one connector mesh that joins the feet of an object at plate level, as a solid from Z 0
 * up to the settings height. BuildGeometry gets footprint points from ComputeSupportPoints. For
 * the Sphere type it tries the triangulated connector first and falls back to strips if that gives
 * nothing; every other type uses strips. The strip path links points into spans, widens them into
 * outlines, merges them and extrudes them through TryBuildWalls. The constructor and
 * OnSettingsChanged call ResetDisplayOptions only after building, because it walks the meshes just
 * created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[FileType(FCore.io.FTypes.FSupportFeetConnector)]
internal sealed class SupportFeetConnector : AttachedObjectGroup, ISerializableSettings
{
	/// <summary>
	/// Geometry is built at once from the owner's current shape and supports.
	/// </summary>
	public SupportFeetConnector(ObjectGroup owner, FSupportFeetConnectorSettings settings)
		: base(owner, settings, settings.GetTitle())
	{
		BuildGeometry();
		ResetDisplayOptions();
	}

	/// <summary>
	/// Builds no geometry; nothing here calls BuildGeometry.
	/// </summary>
	public SupportFeetConnector()
	{
	}

	/// <summary>
	/// The class adds no properties of its own, so a depth count of zero is written and read.
	/// </summary>
	public short PropertyCount => 0;

	public void Serialize(SettingsWriter writer)
	{
		// Deserialize tests the same flag, so base data is read exactly when it was written.
		if (!SerializationHelper.SkipBaseProperties)
		{
			base.Serialize(writer);
		}
		SerializationHelper.ApplyDepth(writer, PropertyCount);
	}

	public void Deserialize(IValueReader reader)
	{
		if (!SerializationHelper.SkipBaseProperties)
		{
			base.Deserialize(reader);
		}
		SerializationHelper.LoadDepth(reader);
	}

	/// <summary>
	/// The copy is not rebuilt; it carries whatever state CopyState transfers.
	/// </summary>
	public SupportFeetConnector Duplicate()
	{
		return (SupportFeetConnector)CopyState();
	}

	protected override ObjectCopy CopyState()
	{
		SupportFeetConnector copy = (SupportFeetConnector)base.CopyState();
		// The copy receives the result of CreateInstance on this object's settings, not this
		// object's settings reference.
		copy.SetSettings(GetSettings().CreateInstance());
		return copy;
	}

	public override void ResetDisplayOptions()
	{
		foreach (MeshModel mesh in GetMeshes())
		{
			// Every flag is cleared before the three chosen flags are set, so no earlier flag
			// survives a reset.
			mesh.DisplayOptions.SetAll(false);
			mesh.DisplayOptions.PrimaryAll = true;
			mesh.DisplayOptions.PrimaryFirst = true;
			mesh.DisplayOptions.SecondarySecond = true;
		}
	}

	/// <summary>
	/// Returns footprint points for the connector. Base-oriented lattice nodes come first,
	/// flattened to Z 0, and slice or vertex-cluster points are added when the object sits low.
	/// Fewer than three points in the end are replaced by the four bounding-box corners.
	/// </summary>
	public static List<Vector33> ComputeSupportPoints(ObjectGroup group, float height)
	{
		Vector33 point = default(Vector33);
		List<Vector33> points = new List<Vector33>();
		SupportLattice lattice = group.FindAttachedObject(EdgeLayer.Default);
		if (lattice != null)
		{
			foreach (StructuralMember member in lattice.GetNodes().Where((StructuralMember node) => node.Orientation == AxisMode.Base))
			{
				point = member.Position;
				point.Z = 0f;
				points.Add(point);
			}
		}
		BoundingBox2 bounds = group.GetPrimaryBounds();
		// With no base nodes, the secondary bounds are used both for the height test and for the
		// corner fallback.
		if (points.Count == 0)
		{
			bounds = group.GetSecondaryBounds();
		}
		// Slicing runs only when the bounds' lowest Z minus GetAngle is below height; e.g. min Z
		// 0.5, GetAngle 0 and height 2 gives 0.5 < 2.
		if (bounds.GetMin().Z - group.GetAngle() < height)
		{
			try
			{
				List<Segment2> segments = new List<Segment2>();
				segments.Add(new Segment2(2f * height, height, 0));
				// One slice segment is built from height and twice height; the union correction
				// merges the sliced support curves, and the slice can never be cancelled.
				ModelSerializerHelper slicer = new ModelSerializerHelper(segments, SceneState.GetSettings().CPUSlicingMultiThreaded)
				{
					IsCancelled = () => false,
					Corrections = new List<CorrectionBase>
					{
						new SupportCurveOperationCommand(FCore.pelleria.FUnionSupportCurveOperation.Union)
					}
				};
				slicer.AddPart(group);
				slicer.ReduceCurves(SceneState.GetPrintProfile().CurveReductionEpsilon);
				List<Chunk> chunks = slicer.Layers[0].GetChunks();
				foreach (Chunk chunk in chunks)
				{
					// Each chunk of the first layer adds its centroid as a point.
					points.Add(new Vector33((Vector2F)GeometryUtil.Centroid(chunk.GetPoints())));
				}
				// Throwing when neither slicing nor the lattice produced anything sends control to
				// the vertex fallback, as any slicer exception does.
				if (chunks.Count == 0 && points.Count == 0)
				{
					throw new Exception();
				}
			}
			catch (Exception)
			{
				// Only the first mesh is used; vertices whose absolute Z is below height are kept.
				Vector33[] vertices = group.GetMeshes().First().GetTransformedVertices();
				List<Vector33> lowVertices = new List<Vector33>();
				foreach (Vector33 vertex in vertices)
				{
					if (Math.Abs(vertex.Z) < height)
					{
						lowVertices.Add(vertex);
					}
				}
				// Clustering needs more than four low vertices; cluster points within 0.5 are
				// merged and their results appended.
				if (lowVertices.Count > 4)
				{
					Tuple<List<Vector33>, int[]> clusters = PointClusterer.Cluster(lowVertices, 0.5);
					points.AddRange(clusters.Item1);
				}
			}
		}
		// E.g. two lattice nodes and no slice points give 2 < 3, so both are dropped and the four
		// corners are used.
		if (points.Count < 3)
		{
			points.Clear();
			points.Add(bounds.GetCorner1());
			points.Add(bounds.GetCorner2());
			points.Add(bounds.GetCorner3());
			points.Add(bounds.GetCorner4());
		}
		return points;
	}

	public void BuildGeometry()
	{
		ClearChildren();
		FSupportFeetConnectorSettings settings = (FSupportFeetConnectorSettings)GetSettings();
		List<Vector33> points = ComputeSupportPoints(GetOwner(), settings.Height);
		List<Triangle6> triangles = new List<Triangle6>();
		// An empty triangulated result, which its own exception handler also returns, falls back
		// to strips.
		if (settings.Type == FeetConnectorType.Sphere)
		{
			triangles = BuildTriangulatedConnector(settings, points);
			if (triangles.Count == 0)
			{
				triangles = BuildStripConnector(settings, points);
			}
		}
		else
		{
			triangles = BuildStripConnector(settings, points);
		}
		MeshModel mesh = new MeshModel(SceneState.GetSettings().NodeColor, triangles);
		GetMeshes().Add(mesh);
	}

	private List<Triangle6> BuildStripConnector(FSupportFeetConnectorSettings settings, List<Vector33> points)
	{
		List<Triangle6> triangles = new List<Triangle6>();
		List<Span2> spans = new List<Span2>();
		try
		{
			// With fewer than four points every type links them through PointLinker. Types matched
			// by no branch leave spans empty, so the method returns no triangles.
			if (points.Count < 4)
			{
				spans = PointLinker.LinkPoints(points);
			}
			else if (settings.Type == FeetConnectorType.Minimal || settings.Type == FeetConnectorType.Smoother || settings.Type == FeetConnectorType.Sphere)
			{
				spans = PointLinker.LinkPoints(points);
			}
			else if (settings.Type == FeetConnectorType.Spider)
			{
				// Spider joins every point to the average X/Y of all points.
				float centerX = points.Average((Vector33 p) => p.X);
				float centerY = points.Average((Vector33 p) => p.Y);
				foreach (Vector33 p in points)
				{
					spans.Add(new Span2(new Vector33(p.X, p.Y, 0f), new Vector33(centerX, centerY, 0f)));
				}
			}
			else if (settings.Type == FeetConnectorType.Grid)
			{
				BoundingBox2 bounds = GetOwner().GetPrimaryBounds();
				// Grid lines are spaced six widths apart over the owner's bounds; e.g. width 1 and
				// X from 0 to 10 gives lines at 0 and 6.
				float spacing = settings.Width * 6f;
				float x = bounds.GetMin().X;
				while (x < bounds.GetMax().X)
				{
					spans.Add(new Span2(new Vector33(x, bounds.GetMin().Y, 0f), new Vector33(x, bounds.GetMax().Y, 0f)));
					x += spacing;
				}
				float y = bounds.GetMin().Y;
				while (y < bounds.GetMax().Y)
				{
					spans.Add(new Span2(new Vector33(bounds.GetMin().X, y, 0f), new Vector33(bounds.GetMax().X, y, 0f)));
					y += spacing;
				}
			}
			else if (settings.Type == FeetConnectorType.GridBuildPlate)
			{
				Vector2F plateMin = SceneState.GetMachine().GetMinCorner();
				Vector2F plateMax = SceneState.GetMachine().GetMaxCorner();
				float gridSizeMm = SceneState.GetSettings().GridSizeMm;
				// Lines start half a cell in from the plate edge; e.g. plate X 0 to 100 and grid
				// 10 gives 5, 15 … 95.
				float x = plateMin.X + gridSizeMm / 2f;
				while (x < plateMax.X)
				{
					spans.Add(new Span2(new Vector33(x, plateMin.Y, 0f), new Vector33(x, plateMax.Y, 0f)));
					x += gridSizeMm;
				}
				float y = plateMin.Y + gridSizeMm / 2f;
				while (y < plateMax.Y)
				{
					spans.Add(new Span2(new Vector33(plateMin.X, y, 0f), new Vector33(plateMax.X, y, 0f)));
					y += gridSizeMm;
				}
			}
		}
		catch (Exception)
		{
			// Any failure in the branches above falls back to plain point linking.
			spans = PointLinker.LinkPoints(points);
		}
		if (spans.Count == 0)
		{
			return new List<Triangle6>();
		}
		List<Span2> uniqueSpans = new List<Span2>();
		foreach (Span2 span in spans)
		{
			Span2 current = span;
			// Spans whose ends match within 0.001 in either direction count as duplicates, so a
			// reversed copy is dropped too.
			if (!uniqueSpans.Any(other => (current.Start - other.Start).Length() < 0.001f && (current.End - other.End).Length() < 0.001f) && !uniqueSpans.Any(other => (current.Start - other.End).Length() < 0.001f && (current.End - other.Start).Length() < 0.001f))
			{
				uniqueSpans.Add(current);
			}
		}
		List<List<Vector2F>> outlines = new List<List<Vector2F>>();
		// Quads get half-width 0.5W − W/4 = W/4; the union is then offset by W/4. E.g. width 2
		// gives quads 1 wide and an offset of 0.5.
		float offset = settings.Width / 4f;
		foreach (Span2 span in uniqueSpans)
		{
			Vector2F direction = (span.End.ToVector2() - span.Start.ToVector2()).Normalized();
			Vector2F normal = new Vector2F(0f - direction.Y, direction.X);
			float halfWidth = 0.5f * settings.Width - offset;
			List<Vector2F> quad = new List<Vector2F>();
			quad.Add(span.Start.ToVector2() + -normal * halfWidth);
			quad.Add(span.End.ToVector2() + -normal * halfWidth);
			quad.Add(span.End.ToVector2() + normal * halfWidth);
			quad.Add(span.Start.ToVector2() + normal * halfWidth);
			outlines.Add(quad);
		}
		List<List<Vector2F>> merged = GeometryHelpers2.ToFloatPaths(GeometryHelpers2.OffsetPaths(GeometryHelpers2.UnionPaths(GeometryHelpers2.ToIntPathList(outlines)), offset, true));
		List<List<Vector2F>> contours = new List<List<Vector2F>>();
		foreach (List<Vector2F> path in merged)
		{
			// Contours are simplified with tolerance 0.01, then their edges are subdivided at
			// three widths.
			contours.Add(PolylineMath.SubdivideEdges(PolylineMath.SimplifyDouglasPeucker(path, 0.01f), settings.Width * 3f));
		}
		bool success = false;
		// Up to 50 attempts are made. Each failure shifts every contour point by one random jitter
		// of up to 0.05, and the shifts build up because contours are edited in place. After 50
		// failures the last attempt's triangles are still returned.
		for (int attempt = 0; attempt < 50 && !success; attempt++)
		{
			triangles.Clear();
			success = TryBuildWalls(contours, triangles, settings);
			if (success)
			{
				continue;
			}
			DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032605653) + attempt);
			Vector2F jitter = new Vector2F(RandomUtils.RandomOffset(0.05f));
			foreach (List<Vector2F> contour in contours)
			{
				for (int j = 0; j < contour.Count; j++)
				{
					contour[j] += jitter;
				}
			}
		}
		return triangles;
	}

	private List<Triangle6> BuildTriangulatedConnector(FSupportFeetConnectorSettings settings, List<Vector33> points)
	{
		// Taper is clamped to at least −W/4 and written back into the settings object; e.g. width
		// 2 gives a floor of −0.5.
		if (settings.Taper < (0f - settings.Width) / 4f)
		{
			settings.Taper = (0f - settings.Width) / 4f;
		}
		List<Triangle6> triangles = new List<Triangle6>();
		DebugDraw.FlushAll();
		try
		{
			float scale = 1000f;
			// Points are scaled by 1000 to integers and duplicates removed before triangulation.
			List<LongPoint> longPoints = Geometry.ToLongPoints(points.Select((Vector33 p) => p.ToVector2()).ToArray(), (int)scale, false, 0)
				.ToList()
				.Distinct()
				.ToList();
			foreach (Triangle3 triangle in Triangulator.Triangulate(new List<LongPoint[]>(), longPoints, false))
			{
				Vector2F cornerA = new Vector2F(triangle.A.X / scale, triangle.A.Y / scale);
				Vector2F cornerB = new Vector2F(triangle.B.X / scale, triangle.B.Y / scale);
				Vector2F cornerC = new Vector2F(triangle.C.X / scale, triangle.C.Y / scale);
				// A missing neighbour marks an outer edge; only those edges receive side walls
				// below.
				bool openAB = triangle.NeighborAB == null;
				bool openBC = triangle.NeighborBC == null;
				bool openCA = triangle.NeighborCA == null;
				Vector2F[] inner = new Vector2F[3] { cornerA, cornerB, cornerC };
				// The inner ring is inflated by W/2 and the outer by W/2 plus taper. The ring
				// geometry is used only if both inflations succeed.
				bool innerInflated = GeometryHelpers2.InflateTriangle(settings.Width / 2f, inner, openAB, openBC, openCA);
				Vector2F[] outer = new Vector2F[3] { cornerA, cornerB, cornerC };
				bool outerInflated = GeometryHelpers2.InflateTriangle(settings.Width / 2f + settings.Taper, outer, openAB, openBC, openCA);
				Vector33[] bottom = new Vector33[3]
				{
					new Vector33(cornerA),
					new Vector33(cornerB),
					new Vector33(cornerC)
				};
				Vector33[] top = new Vector33[3]
				{
					new Vector33(cornerA.X, cornerA.Y, settings.Height),
					new Vector33(cornerB.X, cornerB.Y, settings.Height),
					new Vector33(cornerC.X, cornerC.Y, settings.Height)
				};
				if (outerInflated && innerInflated)
				{
					Vector33[] inflatedBottom = new Vector33[3]
					{
						new Vector33(inner[0]),
						new Vector33(inner[1]),
						new Vector33(inner[2])
					};
					Vector33[] inflatedTop = new Vector33[3]
					{
						new Vector33(outer[0].X, outer[0].Y, settings.Height),
						new Vector33(outer[1].X, outer[1].Y, settings.Height),
						new Vector33(outer[2].X, outer[2].Y, settings.Height)
					};
					// These triangles form sloped walls from the inner ring at Z 0 to the outer
					// ring at height, then the bands that join each ring to the original triangle
					// at top and bottom.
					triangles.Add(new Triangle6(inflatedBottom[1], inflatedBottom[0], inflatedTop[1]));
					triangles.Add(new Triangle6(inflatedTop[1], inflatedBottom[0], inflatedTop[0]));
					triangles.Add(new Triangle6(inflatedBottom[2], inflatedBottom[1], inflatedTop[2]));
					triangles.Add(new Triangle6(inflatedTop[2], inflatedBottom[1], inflatedTop[1]));
					triangles.Add(new Triangle6(inflatedBottom[0], inflatedBottom[2], inflatedTop[0]));
					triangles.Add(new Triangle6(inflatedTop[0], inflatedBottom[2], inflatedTop[2]));
					triangles.Add(new Triangle6(top[0], top[1], inflatedTop[1]));
					triangles.Add(new Triangle6(top[0], inflatedTop[1], inflatedTop[0]));
					triangles.Add(new Triangle6(top[1], top[2], inflatedTop[2]));
					triangles.Add(new Triangle6(top[1], inflatedTop[2], inflatedTop[1]));
					triangles.Add(new Triangle6(top[2], top[0], inflatedTop[0]));
					triangles.Add(new Triangle6(top[2], inflatedTop[0], inflatedTop[2]));
					triangles.Add(new Triangle6(bottom[1], bottom[0], inflatedBottom[1]));
					triangles.Add(new Triangle6(inflatedBottom[1], bottom[0], inflatedBottom[0]));
					triangles.Add(new Triangle6(bottom[2], bottom[1], inflatedBottom[2]));
					triangles.Add(new Triangle6(inflatedBottom[2], bottom[1], inflatedBottom[1]));
					triangles.Add(new Triangle6(bottom[0], bottom[2], inflatedBottom[0]));
					triangles.Add(new Triangle6(inflatedBottom[0], bottom[2], inflatedBottom[2]));
				}
				else
				{
					// Without inflation the triangle gets just a flat top and an oppositely wound
					// bottom.
					triangles.Add(new Triangle6(new Vector33(cornerA, settings.Height), new Vector33(cornerB, settings.Height), new Vector33(cornerC, settings.Height)));
					triangles.Add(new Triangle6(new Vector33(cornerB, 0f), new Vector33(cornerA, 0f), new Vector33(cornerC, 0f)));
				}
				if (openAB)
				{
					triangles.Add(new Triangle6(bottom[0], bottom[1], top[1]));
					triangles.Add(new Triangle6(bottom[0], top[1], top[0]));
				}
				if (openBC)
				{
					triangles.Add(new Triangle6(bottom[1], bottom[2], top[2]));
					triangles.Add(new Triangle6(bottom[1], top[2], top[1]));
				}
				if (openCA)
				{
					triangles.Add(new Triangle6(bottom[2], bottom[0], top[0]));
					triangles.Add(new Triangle6(bottom[2], top[0], top[2]));
				}
			}
		}
		catch (Exception)
		{
			// Returning an empty list lets BuildGeometry fall back to strips.
			return new List<Triangle6>();
		}
		return triangles;
	}

	/// <summary>
	/// Adds caps at Z 0 and at height, then two wall triangles per contour edge, wrapping the last
	/// point to the first. Success needs at least as many cap triangles as edges; e.g. 40 edges
	/// give 80 walls and need 40 caps.
	/// </summary>
	private bool TryBuildWalls(List<List<Vector2F>> contours, List<Triangle6> triangles, FSupportFeetConnectorSettings settings)
	{
		List<Triangle6> bottomCaps = MeshBuilder2.BuildTriangles(contours, 0f, true, 5000f);
		List<Triangle6> topCaps = MeshBuilder2.BuildTriangles(contours, settings.Height, false, 5000f);
		triangles.AddRange(bottomCaps);
		triangles.AddRange(topCaps);
		int wallCount = 0;
		int capCount = triangles.Count;
		foreach (List<Vector2F> contour in contours)
		{
			for (int i = 0; i < contour.Count; i++)
			{
				Vector2F current = contour[i];
				Vector2F next = contour[(i == contour.Count - 1) ? 0 : (i + 1)];
				Triangle6 upper = new Triangle6(new Vector33(next.X, next.Y, settings.Height), new Vector33(current.X, current.Y, settings.Height), new Vector33(current.X, current.Y, 0f));
				Triangle6 lower = new Triangle6(new Vector33(next.X, next.Y, settings.Height), new Vector33(current.X, current.Y, 0f), new Vector33(next.X, next.Y, 0f));
				wallCount += 2;
				triangles.Add(upper);
				triangles.Add(lower);
			}
		}
		if (capCount < wallCount / 2)
		{
			return false;
		}
		return true;
	}

	public override void OnSettingsChanged(FAttachedObjectSettings settings)
	{
		// The cast requires connector settings. The mesh is rebuilt and display options reset
		// before selection.
		SetSettings((FSupportFeetConnectorSettings)settings);
		BuildGeometry();
		ResetDisplayOptions();
		Select(0u);
	}

	public override void Render()
	{
		// Nothing is drawn while the grid is shown.
		if (SceneState.showGrid)
		{
			return;
		}
		// With the camera below Z 0 the first mesh is scaled to 0.3, and drawing is skipped while
		// the busy flag is set. Otherwise the scale returns to 1.
		if (SceneState.cameraPosition.Z < 0f)
		{
			if (GetMeshes().Count > 0)
			{
				GetMeshes().First().SetScale(0.3f);
			}
			if (SceneState.isBusyFlag)
			{
				return;
			}
		}
		else if (GetMeshes().Count > 0)
		{
			GetMeshes().First().SetScale(1f);
		}
		base.Render();
	}

	public override void ScaleBy(float x, float y, float z, Vector33 pivot)
	{
		// Only pure Z scaling, with X and Y both zero, is applied; every other scale is ignored.
		if (z != 0f && x == 0f && y == 0f)
		{
			foreach (MeshModel mesh in GetMeshes())
			{
				mesh.ApplyTransform(x, y, z, pivot, false);
			}
		}
	}

	public override void MoveBy(float x, float y, float z)
	{
		// Only X/Y movement reaches the meshes, as an ApplyScale call with Z 0; a pure Z move
		// changes nothing.
		if (x != 0f || y != 0f)
		{
			foreach (MeshModel mesh in GetMeshes())
			{
				mesh.ApplyScale(x, y, 0f);
			}
		}
	}
}
