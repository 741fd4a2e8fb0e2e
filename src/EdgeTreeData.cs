/*
 * Holds chains of mesh edges for one RenderContext, saves and loads them as a single property, and
 * places items at even spacing along each chain. Emit resolves every edge against the mesh and
 * gets a starting offset from AddStartPoint. It then steps along the edges, carrying the leftover
 * distance across each joint, and can store that remainder in a shared startDistances array so a
 * later chain starting at the same vertex continues the spacing. When adjust is set,
 * AdjustToSurface may move a sample off a sharp edge onto the adjoining face whose normal has the
 * smaller height. GatherVertices separately flattens the chains into start/end vertex pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[CriticalFeature(FCore.io.FTypes.FEdgeTree)]
internal sealed class EdgeTreeData : IModelProvider
{
	/// <summary>
	/// Each inner list is a chain of edges processed in order; Emit overwrites its entries with
	/// their mesh-resolved form.
	/// </summary>
	public List<List<Bounds>> EdgeGroups;

	public RenderContext owner;

	/// <summary>
	/// The list reference is stored as given, so later changes by the caller are seen here.
	/// </summary>
	public EdgeTreeData(RenderContext context, List<List<Bounds>> groups)
	{
		EdgeGroups = groups;
		owner = context;
	}

	public EdgeTreeData(RenderContext context)
	{
		EdgeGroups = new List<List<Bounds>>();
		owner = context;
	}

	public short PropertyCount => 1;

	public void LoadModel(IValueSetter setter)
	{
		// The depth marker is written before the value, matching the order in which ReadModel
		// reads them back.
		SerializationHelper.WriteDepthMarker(setter, PropertyCount);
		setter.Assign(EdgeGroups);
	}

	public void ReadModel(IValueReader reader)
	{
		SerializationHelper.ReadDepthMarker(reader);
		EdgeGroups = reader.ReadPointLists();
	}

	/// <summary>
	/// Each inner list is copied with ToList, so adding to or removing from a clone's chain leaves
	/// the source untouched.
	/// </summary>
	public EdgeTreeData CloneFor(RenderContext context)
	{
		EdgeTreeData clone = new EdgeTreeData(context);
		foreach (List<Bounds> group in EdgeGroups)
		{
			clone.EdgeGroups.Add(group.ToList());
		}
		return clone;
	}

	public Vector3[] GatherVertices(Vector3[] vertices)
	{
		// Null or empty groups give an empty array rather than an exception.
		if (EdgeGroups == null || EdgeGroups.Count == 0)
		{
			return new Vector3[0];
		}
		int pointsPerEdge = 2;
		// Two entries per edge: chains of 3 and 2 edges give a 10-element array, and a vertex
		// shared by adjacent edges appears twice.
		Vector3[] array = new Vector3[pointsPerEdge * EdgeGroups.Sum((List<Bounds> group) => group.Count)];
		int index = 0;
		foreach (List<Bounds> group in EdgeGroups)
		{
			foreach (Bounds edge in group)
			{
				array[index] = vertices[edge.StartVertex];
				array[index + 1] = vertices[edge.EndVertex];
				index += 2;
			}
		}
		return array;
	}

	public void Emit(Mesh mesh, Orientation2 orientation, List<IIdentifiedItem> items, float spacing, Guid groupId, bool adjust, float surfaceOffset, float minSpread, float[] startDistances)
	{
		int initialCount = items.Count;
		int index = 0;
		StrandKind kind = StrandKind.Edge;
		// The Default orientation selects EdgeAlternate; every other orientation gives Edge.
		if (orientation == Orientation2.Default)
		{
			kind = StrandKind.EdgeAlternate;
		}
		foreach (List<Bounds> group in EdgeGroups)
		{
			if (group.Count == 0)
			{
				continue;
			}
			for (int i = 0; i < group.Count; i++)
			{
				// Edges are resolved before any sampling, so StartPoint, EdgeNormal and the faces
				// below come from the mesh.
				group[i] = group[i].ResolveValues(mesh);
			}
			float distance = AddStartPoint(mesh, items, group[0], groupId, kind, startDistances);
			// The check compares against the count at call entry, not the count at the start of
			// this chain.
			if (items.Count > initialCount)
			{
				index++;
			}
			for (int j = 0; j < group.Count; j++)
			{
				Bounds edge = group[j];
				float length = edge.ComputeDeltaMagnitude();
				Vector3 direction = edge.ComputeDeltaNegated();
				// Points are placed every spacing along the edge. For length 2.5, spacing 1 and
				// distance 0, points land at 1 and 2, and distance becomes 2 - 2.5 = -0.5, so the
				// next edge's first point is 0.5 from its start.
				while (distance + spacing < length)
				{
					distance += spacing;
					Vector3 position = edge.StartPoint + distance * direction;
					Vector3 localPosition = mesh.ToLocalPoint(position);
					IIdentifiedItem item = new IIdentifiedItem(owner, localPosition, edge.EdgeNormal, kind, groupId, items.Count, new List<int> { edge.FirstFace, edge.SecondFace });
					// If AdjustToSurface throws NullReferenceException, the unadjusted item is
					// rebuilt and used instead.
					try
					{
						if (adjust)
						{
							item = AdjustToSurface(mesh, surfaceOffset, minSpread, edge, position, item);
						}
					}
					catch (NullReferenceException)
					{
						item = new IIdentifiedItem(owner, localPosition, edge.EdgeNormal, kind, groupId, items.Count, new List<int> { edge.FirstFace, edge.SecondFace });
					}
					item.SampleIndex = index;
					index++;
					items.Add(item);
				}
				distance -= length;
			}
			if (startDistances != null)
			{
				// The remainder is kept at the chain's last end vertex so that a chain starting
				// there reuses it rather than adding a new start item.
				startDistances[group[group.Count - 1].EndVertex] = distance;
			}
		}
	}

	/// <summary>
	/// Returns the offset to start sampling from. An entry above negative infinity means the vertex
	/// was already reached and its stored offset is reused; otherwise an item is placed at the
	/// vertex and the entry is set to 0. Callers must therefore fill unvisited entries with
	/// negative infinity.
	/// </summary>
	private float AddStartPoint(Mesh mesh, List<IIdentifiedItem> items, Bounds edge, Guid groupId, StrandKind kind, float[] startDistances)
	{
		float result = 0f;
		if (startDistances != null && startDistances[edge.StartVertex] > float.NegativeInfinity)
		{
			result = startDistances[edge.StartVertex];
		}
		else
		{
			Vector3 position = mesh.GetVertices()[edge.StartVertex];
			IIdentifiedItem item = new IIdentifiedItem(owner, position, edge.EdgeNormal, kind, groupId, items.Count, new List<int> { edge.FirstFace, edge.SecondFace });
			item.SampleIndex = 0;
			items.Add(item);
			if (startDistances != null)
			{
				startDistances[edge.StartVertex] = 0f;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the item unchanged unless mesh, item and owner are all set, the face normals differ
	/// by more than 80, and the edge or either normal has height above 0.1.
	/// </summary>
	private IIdentifiedItem AdjustToSurface(Mesh mesh, float distance, float minSpread, Bounds edge, Vector3 position, IIdentifiedItem item)
	{
		if (mesh == null || item == null)
		{
			return item;
		}
		if (owner == null)
		{
			return item;
		}
		Vector3 firstNormal = mesh.GetWorldFaceNormal(edge.FirstFace);
		Vector3 secondNormal = mesh.GetWorldFaceNormal(edge.SecondFace);
		Vector3 delta = edge.EndPoint - edge.StartPoint;
		Vector3 edgeDirection = delta.Normalized();
		if (MathUtil.AngleBetween(firstNormal, secondNormal) > 80f)
		{
			if (Math.Abs(edgeDirection.Height) > 0.1f || firstNormal.Height > 0.1f || secondNormal.Height > 0.1f)
			{
				Vector3 lowerNormal = firstNormal;
				int face = edge.FirstFace;
				if (secondNormal.Height < firstNormal.Height)
				{
					lowerNormal = secondNormal;
					face = edge.SecondFace;
				}
				// The cross product of the edge with the lower face's normal lies in that face; it
				// is flipped to point toward the face's vertex opposite the edge, so it points
				// into the face.
				Vector3 side = Vector3.Cross(edgeDirection, lowerNormal);
				int vertex = mesh.GetTriangles()[face].GetOppositeVertex(edge.StartVertex, edge.EndVertex);
				delta = mesh.GetWorldVertex(vertex) - position;
				if (Vector3.Dot(delta.Normalized(), side) < 0f)
				{
					side = -1f * side;
				}
				Vector3 target = position + side * distance;
				delta = GeometryIntersection.ClosestPointOnTriangle(mesh.src(face), lowerNormal, target) - target;
				// The target counts as lying on the face if it is within a tenth of the offset: an
				// offset of 2 allows 0.2. It is accepted only if its horizontal move exceeds half
				// of minSpread.
				if (delta.Length() < distance / 10f)
				{
					delta = target - position;
					if (delta.Xy().Length() > minSpread / 2f)
					{
						item = new IIdentifiedItem(owner, mesh.ToLocalPoint(target), mesh.GetTriangles()[face].NormalVector, item.Kind, item.GroupId, item.Index, new List<int> { face });
					}
				}
				else
				{
					// Otherwise the walk crosses neighbouring triangles for at most 20 steps,
					// following side projected onto XY.
					int steps = 0;
					Vector3 corner0 = mesh.GetWorldVertex(mesh.GetTriangles()[face].CornerIndices.Index0);
					Vector3 corner1 = mesh.GetWorldVertex(mesh.GetTriangles()[face].CornerIndices.Index1);
					Vector3 corner2 = mesh.GetWorldVertex(mesh.GetTriangles()[face].CornerIndices.Index2);
					Vector3 start = position;
					Tile tile = default(Tile);
					float walked = 0f;
					float spread = 0f;
					int entryEdge = mesh.GetTriangles()[face].FindEdgeIndex(edge.StartVertex, edge.EndVertex);
					int current = face;
					while (steps < 20)
					{
						tile = mesh.GetTriangles()[current].ComputeEdgeCrossing(start, entryEdge, side.Xy(), corner0, corner1, corner2, mesh.GetVertexFaces());
						if (!tile.IsVisible)
						{
							break;
						}
						delta = tile.Min - tile.Max;
						// walked accumulates 3D segment length and spread the XY length, and the
						// two are checked separately below.
						walked += delta.Length();
						delta = tile.Min - tile.Max;
						spread += delta.Xy().Length();
						steps++;
						if (walked >= distance)
						{
							// This steps back along the last segment. With an offset of 2 and
							// walked 2.3, the point moves 0.3 from tile.Max toward tile.Min.
							float overshoot = walked - distance;
							Vector3 point = tile.Max;
							if (overshoot > 0.001f)
							{
								delta = tile.Min - tile.Max;
								point += overshoot * delta.Normalized();
							}
							// A walk that moved less than half the offset horizontally keeps the
							// original item.
							if (spread < 0.5 * distance)
							{
								break;
							}
							item = new IIdentifiedItem(owner, mesh.ToLocalPoint(point), mesh.GetTriangles()[current].NormalVector, item.Kind, item.GroupId, item.Index, new List<int> { current });
							break;
						}
						// The walk stops unless the crossing leads to exactly one valid
						// neighbouring triangle.
						if (tile.Indices.Length != 1 || tile.Indices[0] < 0)
						{
							break;
						}
						start = tile.Max;
						int previous = current;
						current = tile.Indices[0];
						entryEdge = mesh.GetTriangles()[current].FindNeighborSlot(previous);
						// The walk stops before entering a face whose normal turns more than 30
						// from the previous one.
						if (MathUtil.AngleBetween(mesh.GetWorldFaceNormal(current), mesh.GetWorldFaceNormal(previous)) > 30f)
						{
							break;
						}
						corner0 = mesh.GetWorldVertex(mesh.GetTriangles()[current].CornerIndices.Index0);
						corner1 = mesh.GetWorldVertex(mesh.GetTriangles()[current].CornerIndices.Index1);
						corner2 = mesh.GetWorldVertex(mesh.GetTriangles()[current].CornerIndices.Index2);
					}
				}
			}
		}
		return item;
	}
}
