using SkiaSharp;

public partial class FaceMesh
{
    /// <summary>The mesh a project file's reader makes before it reads the mesh in (GeometryBinaryReader.ReadList).</summary>
    public FaceMesh()
    {
    }

    /// <summary>An empty mesh with the given id and colour; faces are added afterwards.</summary>
    public FaceMesh(uint id, SKColor color) : base(id, color)
    {
    }
}
