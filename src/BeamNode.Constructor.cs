/// <summary>The empty node <see cref="BeamNode.Clone"/> fills in (no mesh, no id yet), and the one a project file's reader reads in (GeometryBinaryReader.ReadList).</summary>
public sealed partial class BeamNode
{
    public BeamNode()
    {
    }
}
