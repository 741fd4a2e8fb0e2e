/*
 * Models one triangle as three public corner vectors plus a cached normal, a colour, two
 * identifiers, a layer, a label, six index slots and several flags. ComputeNormal derives the
 * normal from the corners, and the main constructor, Scale, Rotate, Flip and Transform call it
 * after changing corners. Translate does not call it, since a shift leaves the normal unchanged.
 * Writing the corner fields directly, or using the parameterless constructor, leaves the normal
 * stale or unset until ComputeNormal runs. The corner order fixes the winding and so the direction
 * the normal points.
 */
using System;
using SkiaSharp;

public sealed class Triangle6 {
	private Vector33 normal;

	public Vector33 VertexA;

	public Vector33 VertexB;

	public Vector33 VertexC;

	private SKColor color;

	private Guid id;

	private bool selected;

	public bool IsEnabled = true;

	/// <summary>
	/// Each of the six index slots starts at -1 for "not assigned"; Flip exchanges the first and
	/// third, and ToString prints all six.
	/// </summary>
	public int FirstIndex = -1;

	public int SecondIndex = -1;

	public int ThirdIndex = -1;

	public int FourthIndex = -1;

	public int FifthIndex = -1;

	public int SixthIndex = -1;

	private string label;

	private int layer;

	public bool IsMarked;

	public bool IsLocked;

	public bool IsFlipped;

	public bool IsSwapped;

	/// <summary>
	/// This is kept apart from the id field: the corners-only constructor leaves id as Guid.Empty,
	/// but each instance still gets a fresh UniqueId here.
	/// </summary>
	public Guid UniqueId = Guid.NewGuid();

	public Triangle6() {
		SetColor(SKColors.Gray);
	}

	/// <summary>
	/// Corners only: the colour, id and layer the parameterless constructor leaves (Gray, empty id, layer 0).
	/// </summary>
	public Triangle6(Vector33 vertexA, Vector33 vertexB, Vector33 vertexC) : this(vertexA, vertexB, vertexC, SKColors.Gray, Guid.Empty, 0) {
	}

	/// <summary>
	/// Corners are stored before ComputeNormal runs because the normal is computed from them.
	/// </summary>
	public Triangle6(Vector33 vertexA, Vector33 vertexB, Vector33 vertexC, SKColor fillColor, Guid triangleId, int layerIndex) {
		VertexA = vertexA;
		VertexB = vertexB;
		VertexC = vertexC;
		SetColor(fillColor);
		SetId(triangleId);
		GetCentroid();
		ComputeNormal();
		SetLayer(layerIndex);
		SetSelected(value: false);
	}

	public Vector33 GetNormal() {
		Triangle6 self = this;
		return self.normal;
	}

	public void SetNormal(Vector33 value) {
		normal = value;
	}

	public SKColor GetColor() {
		Triangle6 self = this;
		return self.color;
	}

	public void SetColor(SKColor value) {
		color = value;
	}

	public Guid GetId() {
		Triangle6 self = this;
		return self.id;
	}

	public void SetId(Guid value) {
		id = value;
	}

	public bool IsSelected() {
		Triangle6 self = this;
		return self.selected;
	}

	public void SetSelected(bool value) {
		selected = value;
	}

	public string GetLabel() {
		Triangle6 self = this;
		return self.label;
	}

	public void SetLabel(string value) {
		label = value;
	}

	public int GetLayer() {
		Triangle6 self = this;
		return self.layer;
	}

	public void SetLayer(int value) {
		layer = value;
	}

	public string BuildKey() {
		Guid triangleId = GetId();
		// The key is the id text, a separator from the string table and the layer number.
		// Triangles built with the corners-only constructor all have an empty id, so two of them
		// on the same layer produce the same key.
		return triangleId.ToString() + EncodedStringTable.LookupString(-2032505036) + GetLayer().ToString();
	}

	public override string ToString() {
		return string.Format(EncodedStringTable.LookupString(-2032477118), GetLayer(), FirstIndex, SecondIndex, ThirdIndex, FourthIndex, FifthIndex, SixthIndex);
	}

	public void ConnectEdges() {
		DebugDraw.AddSegment(VertexA, VertexB);
		DebugDraw.AddSegment(VertexB, VertexC);
		DebugDraw.AddSegment(VertexC, VertexA);
		Vector33 centroid = GetCentroid();
		// The normal segment starts at the centroid and is as long as the stored normal, which is
		// one unit after ComputeNormal.
		DebugDraw.AddSegment(centroid, centroid + GetNormal());
	}

	public Triangle6 Clone() {
		// MemberwiseClone copies every field, including selection, flags, label and indices; only
		// the two identifiers are then replaced, so the copy does not share its identity with the
		// source.
		Triangle6 copy = (Triangle6)MemberwiseClone();
		copy.SetId(Guid.NewGuid());
		copy.UniqueId = Guid.NewGuid();
		return copy;
	}

	public Vector33[] GetVertices() {
		return new Vector33[3] { VertexA, VertexB, VertexC };
	}

	public void ComputeNormal() {
		// The cross product of edges A→B and A→C follows the winding. For example, A=(0,0,0),
		// B=(1,0,0) and C=(0,1,0) give (0,0,1).
		Vector33 cross = Vector33.Cross(VertexB - VertexA, VertexC - VertexA);
		Vector33 unitNormal = cross.Normalized();
		SetNormal(unitNormal);
	}

	public Vector33 GetCentroid() {
		Triangle6 self = this;
		return new Vector33((self.VertexA + self.VertexB + self.VertexC) / 3f);
	}

	public void Translate(Vector33 offset) {
		VertexA += offset;
		VertexB += offset;
		VertexC += offset;
	}

	public void Scale(float scaleX, float scaleY, float scaleZ) {
		VertexA = new Vector33(VertexA.X * scaleX, VertexA.Y * scaleY, VertexA.Z * scaleZ);
		VertexB = new Vector33(VertexB.X * scaleX, VertexB.Y * scaleY, VertexB.Z * scaleZ);
		VertexC = new Vector33(VertexC.X * scaleX, VertexC.Y * scaleY, VertexC.Z * scaleZ);
		// A negative product of the factors mirrors the shape and reverses the winding, so
		// swapping A and B restores it. Scaling by (-1,1,1) swaps the corners, while (-1,-1,1)
		// gives a positive product and does not.
		if (scaleX * scaleY * scaleZ < 0f) {
			Vector33 swap = VertexA;
			VertexA = VertexB;
			VertexB = swap;
		}
		ComputeNormal();
	}

	public void Rotate(float angle) {
		// Only X and Y go through RotatePoint; each corner keeps its own Z.
		Vector22 rotatedA = ListUtil.RotatePoint(VertexA.ToVector2(), angle);
		VertexA = new Vector33(rotatedA.X, rotatedA.Y, VertexA.Z);
		Vector22 rotatedB = ListUtil.RotatePoint(VertexB.ToVector2(), angle);
		VertexB = new Vector33(rotatedB.X, rotatedB.Y, VertexB.Z);
		Vector22 rotatedC = ListUtil.RotatePoint(VertexC.ToVector2(), angle);
		VertexC = new Vector33(rotatedC.X, rotatedC.Y, VertexC.Z);
		ComputeNormal();
	}

	public void Flip() {
		// Swapping B and C reverses the winding, so the recomputed normal points the other way.
		Vector33 swap = VertexB;
		VertexB = VertexC;
		VertexC = swap;
		int index = ThirdIndex;
		ThirdIndex = FirstIndex;
		FirstIndex = index;
		bool flag = IsFlipped;
		IsFlipped = IsSwapped;
		IsSwapped = flag;
		ComputeNormal();
	}

	public Vector33 GetClosestVertex(Vector33 point) {
		Vector33 offset = VertexA - point;
		float distanceA = offset.Length();
		offset = VertexB - point;
		float distanceB = offset.Length();
		offset = VertexC - point;
		float distanceC = offset.Length();
		// The comparisons are strict, so ties pass to later corners. With distances A=1, B=1, C=2,
		// the first test fails because A is not less than B, and B is returned.
		if (distanceA < distanceC && distanceA < distanceB)
		{
			return VertexA;
		}
		if (distanceB < distanceC)
		{
			return VertexB;
		}
		return VertexC;
	}

	public void Transform(Matrix42 matrix) {
		VertexA = Vector33.Transform(VertexA, matrix);
		VertexB = Vector33.Transform(VertexB, matrix);
		VertexC = Vector33.Transform(VertexC, matrix);
		ComputeNormal();
	}

	public bool IsBoundary() {
		Triangle6 self = this;
		// The result is true when any of IsLocked, IsFlipped or IsSwapped is set.
		if (self.IsLocked || self.IsFlipped || self.IsSwapped)
		{
			return true;
		}
		return self.IsSwapped;
	}

	public bool IsWithinDistance(Vector33 point, float distance) {
		// The result is true as soon as any corner lies strictly closer than distance.
		if (!((VertexA - point).Length() < distance) && !((VertexB - point).Length() < distance))
		{
			return (VertexC - point).Length() < distance;
		}
		return true;
	}

	/// <summary>
	/// A corner qualifies only when it is farther than distance from both points. A and B are
	/// tested in that order, and C is returned untested when neither qualifies.
	/// </summary>
	public Vector33 GetFarthestVertex(Vector33 first, Vector33 second, float distance) {
		if ((VertexA - first).Length() > distance && (VertexA - second).Length() > distance)
		{
			return VertexA;
		}
		if ((VertexB - first).Length() > distance && (VertexB - second).Length() > distance)
		{
			return VertexB;
		}
		return VertexC;
	}
}
