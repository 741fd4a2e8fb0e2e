/// <summary>
/// Bundles a vertex index with its position, normal and visibility flag; the constructor only
/// assigns the fields.
/// </summary>
public struct VertexRecord {
	public int Index;

	public Vector33 Position;

	public Vector33 Normal;

	public bool IsVisible;

	public VertexRecord(int index, Vector33 position, Vector33 normal, bool isVisible) {
		Index = index;
		Normal = normal;
		Position = position;
		IsVisible = isVisible;
	}
}
