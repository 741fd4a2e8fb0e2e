/// <summary>
/// Stores a box as Min and Max corners plus a position, scale and index list, and derives size and
/// center from the corners.
/// </summary>
public sealed class BoundingBox
{
    public Vector33 Position;

    public float Scale;
    private List<int> indices = [];
    /// <summary>
    /// Min and Max start inverted, so before they are set GetSize gives negative infinity on each
    /// axis and GetCenter gives zero.
    /// </summary>
    public Vector33 Min = new(float.MaxValue, float.MaxValue, float.MaxValue);

    public Vector33 Max = new(float.MinValue, float.MinValue, float.MinValue);

    public List<int> GetIndices() => indices;

    public void SetIndices(List<int> a) => indices = a;

    public Vector33 GetSize() => Max - Min;

    public Vector33 GetCenter() => (Max + Min) / 2f;
}
