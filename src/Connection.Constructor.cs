/// <summary>The empty connection Clone fills in, and the one a project file's reader reads in (GeometryBinaryReader.ReadList).</summary>
public sealed partial class Connection
{
    public Connection()
    {
    }
}
