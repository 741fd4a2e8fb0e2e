using SkiaSharp;

public partial class FaceMesh
{
    /// <summary>An empty mesh with the given id and colour; faces are added afterwards.</summary>
    public FaceMesh(uint id, SKColor color) : base(id, color)
    {
    }
}
