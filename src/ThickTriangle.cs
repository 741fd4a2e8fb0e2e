/*
 * Builds a closed prism mesh from a triangle by offsetting one copy to each side along its unit
 * normal, each half the thickness away. BuildMesh allocates six vertices and eight triangles,
 * fills them, then recomputes normals; serialization adds no properties of its own, and the base
 * data is skipped when fast file I/O is on.
 */
using SkiaSharp;

[FileType(FCore.io.FTypes.FThickTriangle)]
internal sealed class ThickTriangle : MeshModel, ISerializableSettings
{
	public ThickTriangle(SKColor inColor, Vector33 Vert0, Vector33 Vert1, Vector33 Vert2, float thickness, bool outsideCubeX = false, bool outsideCubeY = false)
		: base(inColor)
	{
		BuildMesh(Vert0, Vert1, Vert2, thickness);
	}

	public short PropertyCount => 0;

	public void Serialize(SettingsWriter writer)
	{
		if (!SerializationHelper.FastFileIO)
		{
			base.Serialize(writer);
		}
		SerializationHelper.ApplyDepth(writer, PropertyCount);
	}

	public void Deserialize(IValueReader reader)
	{
		if (!SerializationHelper.FastFileIO)
		{
			base.Deserialize(reader);
		}
		SerializationHelper.LoadDepth(reader);
	}

	public ThickTriangle CloneTriangle()
	{
		// CloneCore returns the base clone cast to ThickTriangle.
		return (ThickTriangle)CloneCore();
	}

	protected override MeshModel CloneCore()
	{
		return (ThickTriangle)base.CloneCore();
	}

	public void BuildMesh(Vector33 Vert0, Vector33 Vert1, Vector33 Vert2, float thickness)
	{
		Vector33[] array = new Vector33[6];
		Triangle2[] array2 = new Triangle2[8];
		SetVertices(array);
		SetTriangles(array2);
		ResetTriangleIndices();
		// The cross product of two edges gives the face normal; with thickness 2 each face sits
		// one unit from the input plane, vertices 0 to 2 on the normal side and 3 to 5 opposite.
		Vector33 offset = Vector33.Cross(Vert1 - Vert0, Vert2 - Vert0).Normalized() * thickness / 2f;
		GetVertices()[0] = Vert0 + offset;
		GetVertices()[1] = Vert1 + offset;
		GetVertices()[2] = Vert2 + offset;
		GetVertices()[3] = Vert0 - offset;
		GetVertices()[4] = Vert1 - offset;
		GetVertices()[5] = Vert2 - offset;
		// One cap uses 0,1,2 and the other 3,5,4 in reversed order, so they face opposite ways;
		// the remaining six triangles close the three sides as two triangles each.
		GetTriangles()[0].Indices = new IntTriple(0, 1, 2);
		GetTriangles()[1].Indices = new IntTriple(3, 5, 4);
		GetTriangles()[2].Indices = new IntTriple(1, 4, 2);
		GetTriangles()[3].Indices = new IntTriple(2, 4, 5);
		GetTriangles()[4].Indices = new IntTriple(2, 5, 3);
		GetTriangles()[5].Indices = new IntTriple(0, 2, 3);
		GetTriangles()[6].Indices = new IntTriple(3, 4, 1);
		GetTriangles()[7].Indices = new IntTriple(3, 1, 0);
		RecalcTriangleNormals();
	}
}
