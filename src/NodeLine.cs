/*
 * Models one tapered beam between two lattice members, drawn as either a cone or a pyramid frustum
 * whose ends take their widths from StartSize and EndSize. Geometry queries such as volume, width,
 * height ratio and upper, lower or nearest end all read the two nodes' positions, so StartNode and
 * EndNode must be set before any of them run. OnAttach and OnDetach keep the lattice's selected
 * and active beam lists and the nodes' highlight state in step. Picking works on a range of ids
 * that starts at the pick mask and is as long as the mesh's triangle count. SplitAt breaks the
 * beam at a point and records the resulting changes in two batches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SkiaSharp;

[FileType(FCore.io.FTypes.FNodeLineV2)]

public sealed partial class NodeLine : ElementBase, ISerializableSettings, IPickable {
	public NodeLine() {

	}

	/// <summary>
	/// Sizes left null fall back to each node's own Size, and every new instance gets a fresh Guid.
	/// </summary>
	public NodeLine(ElementKind kind, BeamKind endKind, StructuralMember startNode, StructuralMember endNode, float ? startSize = null, float ? endSize = null) {
		Id = Guid.NewGuid();
		StartNode = startNode;
		EndNode = endNode;
		Kind = kind;
		EndKind = endKind;
		StartSize = startSize ?? startNode.Size;
		EndSize = endSize ?? endNode.Size;
	}

	/// <summary>A round (Cone) beam between two lattice members.</summary>
	public NodeLine(BeamKind endKind, StructuralMember startNode, StructuralMember endNode, float ? startSize = null, float ? endSize = null)
		: this(ElementKind.Cone, endKind, startNode, endNode, startSize, endSize) {
	}

	/// <summary>
	/// Base of this beam's pick id range; ClearPick renders with it and HasPick tests ids against
	/// it.
	/// </summary>
	uint pickMask;

	[SpecialName]
	public uint GetPickMask() {
		return this.pickMask;
	}

	[SpecialName]
	public void SetPickMask(uint mask) {
		this.pickMask = mask;
	}

	/// <summary>
	/// Compared with RenderTarget.generation in HasPick, so a pick only counts if this value
	/// matches the current generation.
	/// </summary>
	uint pickFlags;

	[SpecialName]
	public uint GetPickFlags() {
		return this.pickFlags;
	}

	[SpecialName]
	public void SetPickFlags(uint flags) {
		this.pickFlags = flags;
	}

	public System.Guid Id;
	public ElementKind Kind;
	public BeamKind EndKind;
	public float StartSize;
	public float EndSize;
	public StructuralMember StartNode;
	public StructuralMember EndNode;
	public List<BraceElement> Branches = new System.Collections.Generic.List<BraceElement>();
	List<int> groupIds;

	public List<int> GetGroupIds() {
		return this.groupIds;
	}

	public void SetGroupIds(List<int> ids) {
		this.groupIds = ids;
	}

	List<int> linkIds;

	public List<int> GetLinkIds() {
		return this.linkIds;
	}

	public void SetLinkIds(List<int> ids) {
		this.linkIds = ids;
	}

	public bool IsAttached;
	public bool IsInGraph;

	/// <summary>
	/// The copy gets a new Id and has no nodes, braces or attachment state, so it must be wired
	/// into a lattice before geometry or drawing calls. The group and link id lists are the same
	/// list objects as the source's, not copies.
	/// </summary>
	public NodeLine Clone() {
		var copy = (NodeLine) this.MemberwiseClone();
		copy.Id = System.Guid.NewGuid();
		copy.StartNode = null;
		copy.EndNode = null;
		copy.Branches = new System.Collections.Generic.List<BraceElement>();
		copy.SetGroupIds(this.GetGroupIds());
		copy.SetLinkIds(this.GetLinkIds());
		copy.IsAttached = false;
		copy.IsInGraph = false;
		return copy;
	}

	/// <summary>
	/// Must equal the number of values Serialize writes; nodes and braces are not stored, only the
	/// seven scalars and lists.
	/// </summary>
	public short PropertyCount {get {return 7;}}
	public void Serialize(SettingsWriter writer) {
		SerializationHelper.ApplyDepth(writer, this.PropertyCount);
		writer.Write(this.Id);
		writer.Write((int) this.Kind);
		writer.Write((int) this.EndKind);
		writer.Write(this.StartSize);
		writer.Write(this.EndSize);
		writer.Write(this.GetGroupIds());
		writer.Write(this.GetLinkIds());
	}

	/// <summary>
	/// Reads in exactly the order Serialize writes; changing one side without the other shifts
	/// every following value.
	/// </summary>
	public void Deserialize(IValueReader reader) {
		SerializationHelper.LoadDepth(reader);
		this.Id = reader.ReadGuid();
		this.Kind = (ElementKind) reader.ReadInt();
		this.EndKind = (BeamKind) reader.ReadInt();
		this.StartSize = reader.ReadFloat();
		this.EndSize = reader.ReadFloat();
		this.SetGroupIds(reader.ReadInts());
		this.SetLinkIds(reader.ReadInts());
	}

	[SpecialName]
	public System.Guid GetId() {
		return this.Id;
	}

	/// <summary>
	/// Lowers each coordinate of point to the minimum bounds of both ends, where X and Y reach half
	/// the end's width below the node and Z uses the node height alone. Example: start at X 5 with
	/// size 2 pulls a point at X 6 down to 4.
	/// </summary>
	public void ClampToStart(ref Vector33 point) {
		float half;
		half = 0.5f * this.StartSize;
		point.X = this.StartNode.Position.X - half < point.X ? this.StartNode.Position.X - half : point.X;
		point.Y = this.StartNode.Position.Y - half < point.Y ? this.StartNode.Position.Y - half : point.Y;
		point.Z = this.StartNode.Position.Z < point.Z ? this.StartNode.Position.Z : point.Z;
		half = 0.5f * this.EndSize;
		point.X = this.EndNode.Position.X - half < point.X ? this.EndNode.Position.X - half : point.X;
		point.Y = this.EndNode.Position.Y - half < point.Y ? this.EndNode.Position.Y - half : point.Y;
		point.Z = this.EndNode.Position.Z < point.Z ? this.EndNode.Position.Z : point.Z;
	}

	/// <summary>
	/// Mirror of ClampToStart: raises each coordinate to the upper bounds of both ends.
	/// </summary>
	public void ClampToEnd(ref Vector33 point) {
		float half;
		half = 0.5f * this.StartSize;
		point.X = this.StartNode.Position.X + half > point.X ? this.StartNode.Position.X + half : point.X;
		point.Y = this.StartNode.Position.Y + half > point.Y ? this.StartNode.Position.Y + half : point.Y;
		point.Z = this.StartNode.Position.Z > point.Z ? this.StartNode.Position.Z : point.Z;
		half = 0.5f * this.EndSize;
		point.X = this.EndNode.Position.X + half > point.X ? this.EndNode.Position.X + half : point.X;
		point.Y = this.EndNode.Position.Y + half > point.Y ? this.EndNode.Position.Y + half : point.Y;
		point.Z = this.EndNode.Position.Z > point.Z ? this.EndNode.Position.Z : point.Z;
	}

	/// <summary>
	/// Frustum volume from length h and end sizes a and b. The cone case uses radii a/2 and b/2,
	/// giving pi/3 * h * (a²+ab+b²)/4; with a = b = 2 and h = 3 that is about 9.42. The pyramid
	/// case treats the sizes as square sides.
	/// </summary>
	public float ComputeVolume() {
		Vector33 delta;

		if (this.Kind == ElementKind.Cone) {
			return MathUtil.Pi * 0.33333334f * 0.25f * (delta = this.StartNode.Position - this.EndNode.Position).Length() * (this.StartSize * this.StartSize + this.StartSize * this.EndSize + this.EndSize * this.EndSize);
		}

		if (this.Kind == ElementKind.Pyramid) {
			return 0.3333f * (delta = this.StartNode.Position - this.EndNode.Position).Length() * (this.StartSize * this.StartSize + this.StartSize * this.EndSize + this.EndSize * this.EndSize);
		}

		return 0.0f;
	}

	/// <summary>
	/// Fraction of the way from start to end at height z; 0 at the start node, 1 at the end node.
	/// Equal node heights make the divisor zero and the result non-finite.
	/// </summary>
	public float GetPositionRatio(float z) {
		return (z - this.StartNode.Position.Z) / (this.EndNode.Position.Z - this.StartNode.Position.Z);
	}

	/// <summary>
	/// True when z lies between the two node heights inclusive, in either order.
	/// </summary>
	public bool ContainsX(float z) {
		if (this.StartNode.Position.Z >= z && this.EndNode.Position.Z <= z) {
			return true;
		}

		if (this.EndNode.Position.Z >= z && this.StartNode.Position.Z <= z) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Compares by reference, so any node that is not StartNode, even one not on this beam, yields
	/// StartNode.
	/// </summary>
	public StructuralMember GetOtherNode(StructuralMember node) {
		if (object.ReferenceEquals(node,this.StartNode)) {
			return this.EndNode;
		}

		return this.StartNode;
	}

	public float GetWidthAt(StructuralMember node) {
		if (object.ReferenceEquals(node,this.StartNode)) {
			return this.StartSize;
		}

		return this.EndSize;
	}

	/// <summary>
	/// Equal heights return EndNode; GetLowerNode has the same tie rule.
	/// </summary>
	public StructuralMember GetUpperNode() {
		if (this.StartNode.Position.Z > this.EndNode.Position.Z) {
			return this.StartNode;
		}

		return this.EndNode;
	}

	/// <summary>
	/// A tie in distance returns EndNode.
	/// </summary>
	public StructuralMember GetNearestNode(float z) {
		if (Math.Abs(this.StartNode.Position.Z - z) < Math.Abs(this.EndNode.Position.Z - z)) {
			return this.StartNode;
		}

		return this.EndNode;
	}

	/// <summary>
	/// StartNode is checked first, so if both ends are Free only StartNode is returned; null when
	/// neither is.
	/// </summary>
	public StructuralMember GetUnconnectedNode() {
		if (this.StartNode.Orientation == AxisMode.Free) {
			return this.StartNode;
		}

		if (this.EndNode.Orientation == AxisMode.Free) {
			return this.EndNode;
		}

		return null;
	}

	public StructuralMember GetLowerNode() {
		if (this.StartNode.Position.Z < this.EndNode.Position.Z) {
			return this.StartNode;
		}

		return this.EndNode;
	}

	/// <summary>
	/// Collects the beams on the other side of each brace, skipping braces whose EndStyle is None.
	/// AddUnique prevents duplicates when several braces reach the same beam.
	/// </summary>
	public System.Collections.Generic.List<NodeLine> GetAdjacentLines() {
		BraceElement current;
		var lines = new System.Collections.Generic.List<NodeLine>();
		foreach (BraceElement brace in this.Branches) {
			if (brace.EndStyle == BraceEndStyle.None) {
				continue;
			}

			current = brace;
			if (!object.ReferenceEquals(current.StartBeam, this)) {
				ListUtil.AddUnique(lines, current.StartBeam);
			}

			if (!object.ReferenceEquals(current.EndBeam, this)) {
				ListUtil.AddUnique(lines, current.EndBeam);
			}
		}

		return lines;
	}

	public float GetWidthAtTop() {
		if (this.StartNode.Position.Z > this.EndNode.Position.Z) {
			return this.StartSize;
		}

		return this.EndSize;
	}

	public float GetWidthAtBottom() {
		if (this.StartNode.Position.Z < this.EndNode.Position.Z) {
			return this.StartSize;
		}

		return this.EndSize;
	}

	/// <summary>
	/// Interpolates linearly by distance from the start node. Example: StartSize 2, EndSize 1,
	/// length 10, point 4 away gives ratio 0.4 and width 0.4*1 + 0.6*2 = 1.6. Points off the
	/// segment or beyond the end give ratios outside 0 to 1.
	/// </summary>
	public float GetWidthAtPoint(ref Vector33 point) {
		var offset = this.StartNode.Position - point;
		float distance = offset.Length();
		float ratio;
		return (ratio = distance / (this.StartNode.Position - this.EndNode.Position).Length()) * this.EndSize + (1.0f - ratio) * this.StartSize;
	}

	public bool GetIsAttached() {
		return this.IsAttached;
	}

	/// <summary>
	/// Order: mark attached, add to the selected beams, join the active graph, then refresh both
	/// end nodes.
	/// </summary>
	public void OnAttach(SupportLattice lattice) {
		this.IsAttached = true;
		ListUtil.AddUnique<NodeLine>(lattice.GetSelectedBeams(), this);
		this.AddToGraph(lattice);
		this.ConnectNodes(lattice);
	}

	public void AddToGraph(SupportLattice lattice) {
		this.IsInGraph = true;
		ListUtil.AddUnique<NodeLine>(lattice.GetActiveBeams(), this);
		foreach (BraceElement brace in this.Branches) {
			brace.RegisterHover(lattice);
		}
	}

	public void ConnectNodes(SupportLattice lattice) {
		this.StartNode.Highlight(lattice);
		this.StartNode.UpdateConnections(lattice);
		this.EndNode.Highlight(lattice);
		this.EndNode.UpdateConnections(lattice);
	}

	public void OnDetach(SupportLattice lattice) {
		this.IsAttached = false;
		lattice.GetSelectedBeams().Remove(this);
		this.RemoveFromGraph(lattice);
		this.DisconnectNodes(lattice);
	}

	/// <summary>
	/// Leaves the beam in the active graph while either end node is still selected, so a selected
	/// node keeps its beams.
	/// </summary>
	public void RemoveFromGraph(SupportLattice lattice) {
		if (this.StartNode.GetIsSelected() || this.EndNode.GetIsSelected()) {
			return;
		}

		this.IsInGraph = false;
		lattice.GetActiveBeams().Remove(this);
		foreach (BraceElement brace in this.Branches) {
			brace.UnregisterHover(lattice);
		}
	}

	/// <summary>
	/// Only nodes that are not selected lose their highlight and connections.
	/// </summary>
	public void DisconnectNodes(SupportLattice lattice) {
		if (!this.StartNode.GetIsSelected()) {
			this.StartNode.Unhighlight(lattice);
			this.StartNode.RemoveConnections(lattice);
		}

		if (!this.EndNode.GetIsSelected()) {
			this.EndNode.Unhighlight(lattice);
			this.EndNode.RemoveConnections(lattice);
		}
	}

	/// <summary>
	/// The triangle count and, in GetStrokeWidth, the vertex count of the same mesh Draw uses for
	/// this kind; 0 for other kinds, for which Draw writes nothing.
	/// </summary>
	public int GetHandleSize() {
		if (this.Kind == ElementKind.Cone) {
			return Drawing2.ConeMesh.GetTriangleCount();
		}

		if (this.Kind == ElementKind.Pyramid) {
			return Drawing2.PyramidMesh.GetTriangleCount();
		}

		return 00000000;
	}

	public int GetStrokeWidth() {
		if (this.Kind == ElementKind.Cone) {
			return Drawing2.ConeMesh.MeshVertices.Length;
		}

		if (this.Kind == ElementKind.Pyramid) {
			return Drawing2.PyramidMesh.MeshVertices.Length;
		}

		return 00000000;
	}

	/// <summary>
	/// Appends this beam's mesh into the shared arrays at the given indices; the indices are passed
	/// by ref so that the next beam writes after this one.
	/// </summary>
	public void Draw(Triangle2[] triangles, Vector33[] vertices, ref int triangleIndex, ref int vertexIndex) {
		if (this.Kind == ElementKind.Cone) {
			Drawing2.ConeMesh.AppendFaceTriangles(triangles, vertices, ref triangleIndex, ref vertexIndex, ref this.StartNode.Position, this.StartSize, ref this.EndNode.Position, this.EndSize);
			return;
		}

		if (this.Kind == ElementKind.Pyramid) {
			Drawing2.PyramidMesh.AppendFaceTriangles(triangles, vertices, ref triangleIndex, ref vertexIndex, ref this.StartNode.Position, this.StartSize, ref this.EndNode.Position, this.EndSize);
		}
	}

	/// <summary>
	/// Hidden only when neither end is Anchored and the display mode is not All.
	/// </summary>
	public bool IsVisible() {
		if (this.StartNode.Orientation != AxisMode.Anchored) {
			if (this.EndNode.Orientation != AxisMode.Anchored && SupportLattice.GetDisplayMode() != DisplayState.All) {
				return false;
			}
		}

		return true;
	}

	public void Render(SkiaSharp.SKColor color) {
		Vector33 direction;
		if (!this.IsVisible()) {
			return;
		}

		// In ContactsOnly mode just a short stub is drawn at each Anchored end, pointing along the
		// beam with length 3 times that node's Size; a node of Size 0.5 gets a 1.5-long stub.
		if (SupportLattice.GetDisplayMode() == DisplayState.ContactsOnly) {
			if (this.StartNode.Orientation == AxisMode.Anchored) {
				ShapeRenderer.DrawSegment(this.StartNode.Position + (direction = this.EndNode.Position - this.StartNode.Position).Normalized() * 3.0f * this.StartNode.Size, this.StartNode.Position, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().NodeLineColor), 1.0f);
			}

			if (this.EndNode.Orientation == AxisMode.Anchored) {
				ShapeRenderer.DrawSegment(this.EndNode.Position + (direction = this.StartNode.Position - this.EndNode.Position).Normalized() * 3.0f * this.EndNode.Size, this.EndNode.Position, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().NodeLineColor), 1.0f);
			}

			return;
		}

		if (this.Kind == ElementKind.Cone) {
			Drawing2.ConeMesh.RenderLine(this.StartNode.Position, this.StartSize, this.EndNode.Position, this.EndSize, color);
			return;
		}

		if (this.Kind == ElementKind.Pyramid) {
			Drawing2.PyramidMesh.RenderLine(this.StartNode.Position, this.StartSize, this.EndNode.Position, this.EndSize, color);
		}
	}

	/// <summary>
	/// Draws the thick selection-colored mesh with the pick mask as its id base, after the SetPick
	/// call.
	/// </summary>
	public void ClearPick() {
		if (!this.IsVisible()) {
			return;
		}

		((IPickable) this).SetPick();
		if (this.Kind == ElementKind.Cone) {
			Drawing2.ConeMesh.RenderLineThick(this.StartNode.Position, this.StartSize, this.EndNode.Position, this.EndSize, SceneState.GetSettings().SelectionColor, this.GetPickMask());
			return;
		}

		if (this.Kind == ElementKind.Pyramid) {
			Drawing2.PyramidMesh.RenderLineThick(this.StartNode.Position, this.StartSize, this.EndNode.Position, this.EndSize, SceneState.GetSettings().SelectionColor, this.GetPickMask());
		}
	}

	public int GetPickId() {
		return this.GetHandleSize();
	}

	/// <summary>
	/// Accepts ids from the mask up to the mask plus the triangle count, exclusive; with mask 100
	/// and 64 triangles that is 100 to 163. The long cast keeps the upper bound from wrapping when
	/// the mask is near uint's maximum.
	/// </summary>
	public bool HasPick(uint id) {
		if (id >= this.GetPickMask() && id < (long) this.GetPickMask() + this.GetPickId()) {
			return RenderTarget.generation == this.GetPickFlags();
		}

		return false;
	}

	/// <summary>
	/// Projects point onto the beam. If the projection lies within half a node's Size of an end,
	/// that existing node is returned and the batches are left unchanged.
	/// </summary>
	public StructuralMember SplitAt(ref Vector33 point, ExportBatch added, ExportBatch removed) {
		CurveMath.ClosestPointOnSegment(ref point, ref this.StartNode.Position, ref this.EndNode.Position, out var closest);
		var offset = this.StartNode.Position - closest;
		if (offset.Length() < this.StartNode.Size / 2.0f) {
			return this.StartNode;
		}

		offset = this.EndNode.Position - closest;
		if (offset.Length() < this.EndNode.Size / 2.0f) {
			return this.EndNode;
		}

		float width = this.GetWidthAtPoint(ref closest);
		// The new Joint node takes the beam's interpolated width at the split point as its size.
		var node = new StructuralMember(AxisMode.Joint, ref closest, width);
		removed.Bases.AddRange(this.Branches);
		removed.Supports.Add(this);
		added.Parts.Add(node);
		// Each half is Tip if its outer node is Anchored, otherwise Root if this beam's EndKind is
		// Root, otherwise Middle; both halves test this beam's EndKind.
		var firstKind = BeamKind.Middle;
		if (this.StartNode.Orientation == AxisMode.Anchored) {
			firstKind = BeamKind.Tip;
		} else if (this.EndKind == BeamKind.Root) {
			firstKind = BeamKind.Root;
		}

		var first = new NodeLine(firstKind, this.StartNode, node, this.StartSize);
		added.Supports.Add(first);
		var secondKind = BeamKind.Middle;
		if (this.EndNode.Orientation == AxisMode.Anchored) {
			secondKind = BeamKind.Tip;
		} else if (this.EndKind == BeamKind.Root) {
			secondKind = BeamKind.Root;
		}

		// The second half runs from EndNode to the new node, so its height ratio is measured from
		// EndNode.
		var second = new NodeLine(secondKind, this.EndNode, node, this.EndSize);
		added.Supports.Add(second);
		BraceElement firstBrace;
		float secondRatio;
		BraceElement secondBrace;
		// Each brace is rebuilt against the other beam at the same ratio. It goes onto the first
		// half when its own attachment height falls within that half's 0 to 1 ratio range,
		// otherwise onto the second half.
		foreach (BraceElement brace in this.Branches) {
			var other = object.ReferenceEquals(brace.StartBeam, this) ? brace.EndBeam : brace.StartBeam;
			var otherPoint = object.ReferenceEquals(brace.StartBeam, this) ? brace.ComputeEndPoint() : brace.ComputeStartPoint();
			float otherRatio = other.GetPositionRatio(otherPoint.Z);
			var ownPoint = object.ReferenceEquals(brace.StartBeam, this) ? brace.ComputeStartPoint() : brace.ComputeEndPoint();
			float firstRatio = first.GetPositionRatio(ownPoint.Z);
			if (firstRatio <= 1.0f && firstRatio >= 0.0f) {
				firstBrace = new BraceElement(first, firstRatio, other, otherRatio, brace.StartStyle, brace.Scale, brace.EndStyle);
				added.Bases.Add(firstBrace);
			} else {
				secondRatio = second.GetPositionRatio(ownPoint.Z);
				secondBrace = new BraceElement(second, secondRatio, other, otherRatio, brace.StartStyle, brace.Scale, brace.EndStyle);
				added.Bases.Add(secondBrace);
			}
		}

		return node;
	}

	/// <summary>
	/// Always clears the secondary, third and fourth options. All primary options are cleared when
	/// either end is Anchored, and PrimarySecond is also cleared when either end is Free.
	/// </summary>
	public void ClearFlags(ref GumballOptions options) {
		options.SecondaryAll = false;
		options.SecondaryFirst = false;
		options.SecondarySecond = false;
		options.FourthFlag = false;
		options.ThirdFlag = false;
		if (this.StartNode.Orientation == AxisMode.Anchored || this.EndNode.Orientation == AxisMode.Anchored) {
			options.PrimaryAll = false;
			options.PrimaryFirst = false;
			options.PrimarySecond = false;
		}

		if (this.StartNode.Orientation == AxisMode.Free || this.EndNode.Orientation == AxisMode.Free) {
			options.PrimarySecond = false;
		}
	}
}
