using SkiaSharp;

public partial class FaceMesh
{
    /// <summary>An empty mesh with the given first pick id and colour; faces and vertices are set afterwards.</summary>
    public FaceMesh(uint id, SKColor color)
        : base(id, color)
    {
    }
}
