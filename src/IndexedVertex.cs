/// <summary>
/// Holds a position copied from a Vector33 together with an integer index.
/// </summary>
public struct IndexedVertex {
    public float X;
    public float Y;
    public float Z;
    public int Index;

    public IndexedVertex(ref Vector33 a, int d) {
        this.X = a.X;
        this.Y = a.Y;
        this.Z = a.Z;
        this.Index = d;
    }
}
